/*
 * Drives a character's Animator from flags that other code sets. Each frame, Update counts up an
 * idle timer; when the timer passes its goal, it picks a random bored animation (boredID 0, 1 or
 * 2) and restarts the timer. OnAnimatorMove runs only while charCon is set: it sets speed to 1 in
 * the Move state and 0 otherwise, and turns each raised trigger flag into one Animator trigger.
 */
using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public class animationController : MonoBehaviour
{
  internal Animator animator;
  public bool attackTrigger;
  public bool hitTrigger;
  public bool spawnTrigger;
  public bool jumpTrigger;
  public bool dodgeTrigger;
  public characterController charCon;
  public string myName;
  private float boredTimer;
  /// <summary>
  /// Awake replaces the constructor's 3 seconds through resetBoredTimer.
  /// </summary>
  private float boredTimerGoal;

  public animationController()
  {
    myName = string.Empty;
    boredTimerGoal = 3.0f;
  }

  public virtual void Awake()
  {
    animator = GetComponent(typeof(Animator)) as Animator;
    resetBoredTimer();
  }

  public virtual void Update()
  {
    boredTimer = (boredTimer) + Time.deltaTime;
    if (!(boredTimer <= boredTimerGoal))
    {
      animator.SetInteger("boredID", Random.Range(0, 3));
      animator.SetTrigger("boredTrigger");
      resetBoredTimer();
    }
  }

  public virtual void OnAnimatorMove()
  {
    if (charCon != null)
    {
      var speed = 0f;
      if (charCon.playerState == playerStateEnum.Move)
        speed = 1;
      animator.SetFloat("speed", speed);
      // Each flag is a one-shot request that is cleared once used, and any action restarts the
      // idle timer.
      if (attackTrigger)
      {
        animator.SetTrigger("attackTrigger");
        attackTrigger = false;
        resetBoredTimer();
      }
      if (hitTrigger)
      {
        animator.SetTrigger("hitTrigger");
        hitTrigger = false;
        resetBoredTimer();
      }
      if (spawnTrigger)
      {
        animator.SetTrigger("spawnTrigger");
        spawnTrigger = false;
        resetBoredTimer();
      }
      if (jumpTrigger)
      {
        animator.SetTrigger("jumpTrigger");
        jumpTrigger = false;
        resetBoredTimer();
      }
      if (dodgeTrigger)
      {
        animator.SetTrigger("dodgeTrigger");
        dodgeTrigger = false;
        resetBoredTimer();
      }
    }
  }

  public virtual void setMoveId(int id)
  {
    animator.SetInteger("moveID", id);
  }

  public virtual void resetMoveId()
  {
    animator.SetInteger("moveID", 0);
  }

  public virtual void backToIdle()
  {
    animator.SetTrigger("idleTrigger");
  }

  public virtual void resetBoredTimer()
  {
    boredTimer = 0f;
    // The next bored animation comes after a random 120 to 180 seconds without any action.
    boredTimerGoal = 150.0f + Random.Range(-30.0f, 30.0f);
  }

  public virtual void Main()
  {
  }
}
