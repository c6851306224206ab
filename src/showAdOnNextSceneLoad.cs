/*
 * Defines a component whose Start method does nothing.
 */
using UnityEngine;

public class showAdOnNextSceneLoad : MonoBehaviour {
	public virtual void Start () {
	
	}
}
