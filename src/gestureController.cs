/*
 * Serializable MonoBehaviour whose only member is an empty Main, so it adds no behaviour.
 */
using System;

[Serializable]
public class gestureController : UnityEngine.MonoBehaviour
{
	public virtual void Main()
	{
	}
}
