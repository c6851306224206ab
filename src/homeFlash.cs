/*
 * Pulses the renderer's colour while flash is set. Start builds ten shades running from black up
 * to 90% of the original colour, and FixedUpdate moves one shade along every third physics step,
 * bouncing between the darkest and brightest. When flash is cleared, the original colour is
 * restored once through stopFlash. Start must have run first so that the original colour has been
 * captured.
 */
using System;
using UnityEngine;

[Serializable] public class homeFlash : MonoBehaviour
{
	private Color
		myCol;

	private Vector3[]
		flashColors;

	private int
		flashPosition;

	private bool
		flashDirection;

	public bool
		flash;

	private int
		delay;

	private int
		delayCounter;

	private bool
		resetColor;

	public homeFlash()
	{
		// Starting at 10 with the direction set to false makes the first step land on shade 9.
		flashPosition = 10;
		delay = 3;
	}

	public virtual void Start()
	{
		int n;
		float rStep;
		float gStep;
		float bStep;
		float currentR;
		float currentG;
		float currentB;
		myCol = this.transform.GetComponent<Renderer>().material.color;
		flashColors=new Vector3[10];
		// Shade n is n tenths of the original colour. For example, a red of 0.8 gives 0, 0.08, and
		// so on up to 0.72.
		rStep = myCol.r * 0.1f;
		gStep = myCol.g * 0.1f;
		bStep = myCol.b * 0.1f;
		currentR = 0;
		currentG = 0;
		currentB = 0;
		n = 0;
		while (n < 10)
		{
			flashColors[n] = new Vector3(currentR, currentG, currentB);
			currentR += rStep;
			currentG += gStep;
			currentB += bStep;
			++n;
		}
	}

	public virtual void stopFlash()
	{
		flash = false;
		flashPosition = 10;
		flashDirection = false;
		delayCounter = 0;
		this.transform.GetComponent<Renderer>().material.color = myCol;
	}

	public virtual void FixedUpdate()
	{
		if (flash)
		{
			resetColor = true;
			delayCounter++;
			if (delayCounter >= delay)
			{
				delayCounter = 0;
				if (flashDirection)
				{
					flashPosition++;
					if (flashPosition == 9)
					{
						flashDirection = false;
					}
				}
				else
				{
					flashPosition--;
					if (flashPosition == 0)
					{
						flashDirection = true;
					}
				}

				// Only R, G and B change; alpha keeps the material's current value.
				var dstColor=this.transform.GetComponent<Renderer>().material.color;
				dstColor.r = flashColors[flashPosition].x;
				this.transform.GetComponent<Renderer>().material.color=dstColor;

				dstColor=this.transform.GetComponent<Renderer>().material.color;
				dstColor.g = flashColors[flashPosition].y;
				this.transform.GetComponent<Renderer>().material.color=dstColor;

				dstColor=this.transform.GetComponent<Renderer>().material.color;
				dstColor.b = flashColors[flashPosition].z;
				this.transform.GetComponent<Renderer>().material.color=dstColor;
			}
		}
		else
		{
			// resetColor makes the restore run once after flash turns false, not on every later
			// step.
			if (resetColor)
			{
				resetColor = false;
				stopFlash();
			}
		}
	}
}
