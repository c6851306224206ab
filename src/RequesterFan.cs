/*
 * Shows and hides a small dialog by scaling this object. open enables requesterGO and grows this
 * object from a tenth of its size to full size. closeRequester shrinks it back, and iTween then
 * calls endCloseRequester on this object to disable requesterGO. fbFan and twFan skip the
 * animation and open a web page in the browser.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class RequesterFan : MonoBehaviour
{
	public GameObject requesterGO;

	public virtual void open()
	{
		requesterGO.SetActive(true);
		// The scale is reset first so that each open animates from the same small size.
		gameObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		iTween.ScaleTo(gameObject, new Hash
		{
			{
				"scale",
				Vector3.one
			},
			{
				"time",
				0.6f
			},
			{
				"islocal",
				true
			},
			{
				"easetype",
				"easeOutBack"
			}
		});
	}

	public virtual void closeRequester()
	{
		iTween.ScaleTo(gameObject, new Hash
		{
			{
				"scale",
				new Vector3(0.1f, 0.1f, 0.1f)
			},
			{
				"time",
				0.3f
			},
			{
				"islocal",
				true
			},
			{
				"easetype",
				"easeInQuad"
			},
			{
				"oncompletetarget",
				gameObject
			},
			{
				"oncomplete",
				"endCloseRequester"
			}
		});
	}

	public virtual void endCloseRequester()
	{
		requesterGO.SetActive(false);
	}

	/// <summary>
	/// Hides instantly, without the shrink animation, before leaving the game for the browser.
	/// </summary>
	public virtual void fbFan()
	{
		endCloseRequester();
		string url = "https://facebook.com/examplestudio";
		Application.OpenURL(url);
	}

	public virtual void twFan()
	{
		endCloseRequester();
		string url = "https://twitter.com/examplestudio";
		Application.OpenURL(url);
	}
}
