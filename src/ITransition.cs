/*
 * Contract stepping out and in transitions by elapsed time, each returning bool.
 */
using UnityEngine;

public interface ITransition
{
  bool TransitionOut(float dt);
  bool TransitionIn(float dt);
}
