/*
 * Two-page popup that pops in, cross-fades from its first page to its second on OK, and shrinks
 * away when closed. Both fades drive updateValue, which writes the tweened value into the alpha of
 * whichever panel activePanel holds. For that reason activePanel is set before each ValueTo
 * starts. After closing, the panel named Panel-RequesterFan is opened unless sendButtonPressed ran
 * first.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class RequesterComingSoon : MonoBehaviour
{
	public GameObject requesterGO;

	public GameObject page1;

	public GameObject page2;

	private GameObject activePanel;

	private bool submitted;

	public virtual void Start()
	{
	}

	public virtual void open()
	{
		requesterGO.SetActive(true);
		page1.SetActive(true);
		// page2 gets alpha 0 before it is hidden, so it is invisible when tweenPage1Done
		// reactivates it and fades it in.
		page2.SetActive(true);
		((UIPanel)page1.GetComponent(typeof(UIPanel))).alpha = 1f;
		((UIPanel)page2.GetComponent(typeof(UIPanel))).alpha = 0f;
		page2.SetActive(false);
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

	public virtual void buttonOKPressed()
	{
		activePanel = page1;
		iTween.ValueTo(gameObject, new Hash
		{
			{
				"from",
				1f
			},
			{
				"to",
				0f
			},
			{
				"time",
				0.5f
			},
			{
				"onupdate",
				"updateValue"
			},
			{
				"oncomplete",
				"tweenPage1Done"
			},
			{
				"easetype",
				"easeOutQuad"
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
		// Once sendButtonPressed has set submitted, closing no longer opens Panel-RequesterFan.
		if (!submitted)
		{
			GameObject.Find("Panel-RequesterFan").SendMessage("open");
		}
	}

	public virtual void sendButtonPressed(string val)
	{
		Debug.Log(RuntimeServices.op_Addition("SendButtonPressed with value: ", val));
		submitted = true;
		closeRequester();
	}

	public virtual void tweenPage1Done()
	{
		Debug.Log("Page1 Tween done");
		// Runs as the fade-out's oncomplete, so the page swap waits until page1 has reached alpha
		// 0.
		page1.SetActive(false);
		page2.SetActive(true);
		activePanel = page2;
		iTween.ValueTo(gameObject, new Hash
		{
			{
				"from",
				0f
			},
			{
				"to",
				1f
			},
			{
				"time",
				0.5f
			},
			{
				"onupdate",
				"updateValue"
			},
			{
				"easetype",
				"easeInQuad"
			}
		});
	}

	public virtual void updateValue(float val)
	{
		((UIPanel)activePanel.GetComponent(typeof(UIPanel))).alpha = val;
	}
}
