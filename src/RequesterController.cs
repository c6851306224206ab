/*
 * Plays interface sounds as one-shots on this object's AudioSource and skips any sound whose clip
 * is unset. RequesterInputText reaches the two button methods by name through SendMessage on its
 * parent.
 */
using System;
using UnityEngine;

[Serializable]
public class RequesterController : MonoBehaviour
{
	public AudioClip quickMessageSnd;

	public AudioClip buttonSnd;

	public AudioClip exitButtonSnd;

	public virtual void Start()
	{
		// Without its own clip, the exit button falls back to the ordinary button sound.
		if (exitButtonSnd == (UnityEngine.Object)null && buttonSnd != (UnityEngine.Object)null)
		{
			exitButtonSnd = buttonSnd;
		}
	}

	public virtual void playQuickMessageSound()
	{
		if (quickMessageSnd != (UnityEngine.Object)null)
		{
			((AudioSource)gameObject.GetComponent(typeof(AudioSource))).PlayOneShot(quickMessageSnd);
		}
	}

	public virtual void playButtonSound()
	{
		if (buttonSnd != (UnityEngine.Object)null)
		{
			((AudioSource)gameObject.GetComponent(typeof(AudioSource))).PlayOneShot(buttonSnd);
		}
	}

	public virtual void playExitButtonSound()
	{
		if (exitButtonSnd != (UnityEngine.Object)null)
		{
			((AudioSource)gameObject.GetComponent(typeof(AudioSource))).PlayOneShot(exitButtonSnd);
		}
	}
}
