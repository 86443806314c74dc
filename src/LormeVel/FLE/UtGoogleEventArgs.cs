/*
 * Callback delegate types: one takes no arguments, one receives a CEvent.
 */
using UnityEngine;
using LormeVel.FLE;

namespace LormeVel.FLE
{
	public delegate void EventHandlerFunction ();
	public delegate void DataEventHandlerFunction (CEvent e);

}
