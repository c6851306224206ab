/*
 * Holds an inspector-set list of character materials; Start does nothing.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable] public class outfitController : MonoBehaviour
{
	public Material[] characterMaterials;

	public virtual void Start()
	{
	}
}
