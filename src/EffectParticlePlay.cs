/*
 * Fires one burst from each emitter, sized by the same index in numParticles, which must be at
 * least as long as emitters.
 */
using System;
using UnityEngine;

[Serializable]
public class EffectParticlePlay : MonoBehaviour
{
	public GameObject[] emitters;

	public int[] numParticles;

	public virtual void startEmitter()
	{
		int i = default(int);
		for (i = 0; i < emitters.Length; i++)
		{
			emitters[i].GetComponent<ParticleSystem>().Emit(numParticles[i]);
		}
	}
}
