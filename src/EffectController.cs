/*
 * Plays a one-shot particle effect with an optional sound through an effect camera that is
 * switched on for its duration.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class EffectController : MonoBehaviour
{
	public GameObject effectCamera;

	public GameObject[] effects;

	public AudioClip[] sound;

	public virtual void Start()
	{
	}

	/// <summary>
	/// id indexes both effects and sound, so both arrays need an entry at that index; a null clip
	/// plays nothing.
	/// </summary>
	public virtual void playEffect(int id)
	{
		effectCamera.SetActive(true);
		effects[id].SendMessage("startEmitter");
		if (sound[id] != null)
		{
			NGUITools.PlaySound(sound[id]);
		}
		StartCoroutine(waitAndExit(id));
	}

	/// <summary>
	/// Effect 2 chains extra bursts, effects[3] at 0.5 s and effects[2] again at 1 s, so its camera
	/// stays on for 4 s instead of 3.
	/// </summary>
	public virtual IEnumerator waitAndExit(int id)
	{
		if (id == 2)
		{
			yield return new WaitForSeconds(0.5f);
			effects[3].SendMessage("startEmitter");
			yield return new WaitForSeconds(0.5f);
			effects[2].SendMessage("startEmitter");
		}
		yield return new WaitForSeconds(3f);
		effectCamera.SetActive(false);
	}

	public virtual void test()
	{
		playEffect(2);
	}
}
