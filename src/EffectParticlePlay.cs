using System;
using UnityEngine;

[Serializable]
public class EffectParticlePlay : MonoBehaviour
{
	public GameObject[] emitters;

	public int[] numParticles;

	/// <summary>
	/// numParticles must be at least as long as emitters, since each emitter uses the count at the
	/// same index.
	/// </summary>
	public virtual void startEmitter()
	{
		int num = default(int);
		for (num = 0; num < emitters.Length; num++)
		{
			emitters[num].GetComponent<ParticleSystem>().Emit(numParticles[num]);
		}
	}
}
