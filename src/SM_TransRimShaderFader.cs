/*
 * Each frame lowers the material's _AllPower from startStr at speed times startStr per second,
 * without a floor.
 */
using UnityEngine;

public class SM_TransRimShaderFader : MonoBehaviour {

	public float startStr = 2;
	public float speed =3;

	private float timeGoes;
	private float currStr;

	public void Update () {

		timeGoes += Time.deltaTime * speed * startStr;
		currStr = startStr - timeGoes;
		GetComponent<Renderer>().material.SetFloat("_AllPower",currStr);
	}
}
