/*
 * Scrolls this object's main texture every physics step: the X offset grows by scrollSpeed2 and
 * the Y offset falls by scrollSpeed per second of game time.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable] public class AnimateUV2 : MonoBehaviour
{
	public float
		scrollSpeed;

	public float
		scrollSpeed2;

	public AnimateUV2()
	{
		scrollSpeed = 0.9f;
		scrollSpeed2 = 0.9f;
	}

	public virtual void FixedUpdate()
	{
		float offsetY;
		float offsetX;
		offsetY = Time.time * scrollSpeed;
		offsetX = Time.time * scrollSpeed2;
		GetComponent<Renderer>().material.mainTextureOffset = new Vector2(offsetX, -offsetY);
	}
}
