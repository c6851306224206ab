/*
 * Makes the attached renderer's colour pulse. setColor shows the renderer with one of four
 * materials, and initFlash builds ten brightness levels from that material's colour. While flash
 * is set, FixedUpdate steps back and forth through those levels. setColorAndFlash runs these steps
 * in the needed order, and stop hides the renderer and resets the cycle so the next flash starts
 * at the top level again.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class decalFlash : MonoBehaviour
{
	private UnityEngine.Color myCol;

	private UnityEngine.Vector3[] flashColors;

	/// <summary>
	/// Starting at 10 with flashDirection false means the first step decrements to 9 before
	/// indexing, so the 10-entry table is never read at index 10.
	/// </summary>
	private int flashPosition = 10;

	private bool flashDirection;

	private bool flash;

	public UnityEngine.Material[] decalMaterials;

	private int delay = 3;

	private int delayCounter;

	public virtual void Start()
	{
	}

	public virtual void FixedUpdate()
	{
		if (flash)
		{
			delayCounter++;
			if (delayCounter >= delay)
			{
				delayCounter = 0;
				// The position bounces 9 → 0 → 9 and advances once every delay (3) fixed steps;
				// only the r, g and b channels are replaced, so alpha keeps its value.
				if (flashDirection)
				{
					flashPosition++;
					if ((flashPosition == 9))
					{
						flashDirection = false;
					}
				}
				else
				{
					flashPosition--;
					if ((flashPosition == 0))
					{
						flashDirection = true;
					}
				}
				var colorR = transform.GetComponent<Renderer>().material.color;
				colorR.r = flashColors[flashPosition].x;
				transform.GetComponent<Renderer>().material.color = colorR;
				var colorG = transform.GetComponent<Renderer>().material.color;
				colorG.g = flashColors[flashPosition].y;
				transform.GetComponent<Renderer>().material.color = colorG;
				var colorB = transform.GetComponent<Renderer>().material.color;
				colorB.b = flashColors[flashPosition].z;
				transform.GetComponent<Renderer>().material.color = colorB;
			}
		}
	}

	public virtual void initFlash()
	{
		int i;
		float rStep;
		float gStep;
		float bStep;
		float currentR;
		float currentG;
		float currentB;
		myCol = transform.GetComponent<Renderer>().material.color;
		flashColors = new UnityEngine.Vector3[10];
		// Entry i is (4 + i) tenths of the base colour, from 0.4 to 1.3 times it. For example, r =
		// 0.5 gives 0.2, 0.25 … 0.65.
		rStep = myCol.r * 0.1f;
		gStep = myCol.g * 0.1f;
		bStep = myCol.b * 0.1f;
		currentR = rStep * 4;
		currentG = gStep * 4;
		currentB = bStep * 4;
		for (i = 0; (i < 10); i++)
		{
			flashColors[i] = new UnityEngine.Vector3(currentR, currentG, currentB);
			currentR += rStep;
			currentG += gStep;
			currentB += bStep;
		}
	}

	public virtual void setColorAndFlash(fieldColorEnum c)
	{
		// setColor must run first so that initFlash reads the colour of the newly assigned
		// material.
		setColor(c);
		initFlash();
		flash = true;
	}

	public virtual void setColor(fieldColorEnum c)
	{
		transform.GetComponent<Renderer>().enabled = true;
		if ((c == fieldColorEnum.Red))
		{
			transform.GetComponent<Renderer>().material = decalMaterials[0];
		}
		if ((c == fieldColorEnum.Blue))
		{
			transform.GetComponent<Renderer>().material = decalMaterials[1];
		}
		if ((c == fieldColorEnum.Yellow))
		{
			transform.GetComponent<Renderer>().material = decalMaterials[2];
		}
		if ((c == fieldColorEnum.Green))
		{
			transform.GetComponent<Renderer>().material = decalMaterials[3];
		}
		myCol = transform.GetComponent<Renderer>().material.color;
	}

	public virtual void stop()
	{
		flash = false;
		flashPosition = 10;
		flashDirection = false;
		delayCounter = 0;
		transform.GetComponent<Renderer>().enabled = false;
	}

	public virtual void Main()
	{
	}
}
