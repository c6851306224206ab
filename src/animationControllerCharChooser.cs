/*
 * Caches the Animator on its own object at Awake in the animator field; the other methods are
 * empty.
 */
using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public class animationControllerCharChooser : MonoBehaviour
{
  internal Animator animator;
  public animationControllerCharChooser()
  {
  }

  public virtual void Awake()
  {
    animator = GetComponent(typeof(Animator)) as Animator;
  }

  public virtual void Start()
  {
  }

  public virtual void Main()
  {
  }
}
