/*
 * Turns a single arrow object on or off through showArrow; the other methods have empty bodies.
 */
using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public class TutorialSelectCharacter : MonoBehaviour
{
  public GameObject arrows;
  public TutorialSelectCharacter()
  {
  }

  public virtual void Awake()
  {
  }

  public virtual void showArrow(bool show)
  {
    arrows.SetActive(show);
  }

  public virtual void Main()
  {
  }
}
