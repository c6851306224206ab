/*
 * Keeps the GameObject holding this component alive across scene loads.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour {

	public virtual void Awake() {
		DontDestroyOnLoad(this);
	}
}
