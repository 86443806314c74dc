/*
 * Base MonoBehaviour for selectable items, holding a display name, an item category and an active
 * flag. Subclasses override SetActive and DoUpdate, whose base versions only record the flag or do
 * nothing.
 */
using UnityEngine;

public class MeScriptBase : MonoBehaviour
{
  public string m_nameDisplay;
  public meObjectType m_objType;
  protected bool isActive = false;

  public enum meObjectType
  {
    TYPE_MEDITATION, // actual meditation selections (part 1, bonus 2, etc)
    TYPE_VISUAL, // visual selections 
    TYPE_MUSIC,
    TYPE_SCREEN,
    TYPE_VOICE_TRACK,
    TYPE_CHAPTER_ANIM, // animations that are played on top of the chapter animations 
  }

  public string nameDisplay
  {
    get
    {
      // A null or empty field falls back to the GameObject's name.
      if( m_nameDisplay != null && m_nameDisplay != string.Empty )
      {
        return m_nameDisplay; 
      }
      else
      {
        return this.name;   
      }
    }
    set
    {
      this.m_nameDisplay = value; 
    }
  }

  public meObjectType objType
  {
    get
    {
      return m_objType; 
    }
    set
    {
      this.m_objType = value; 
    }
  }

  public virtual void SetActive( bool newValue, float timeOffset)
  {
    this.isActive = newValue;
  }

  public virtual void DoUpdate( float timeDelta)
  {

  }

}
