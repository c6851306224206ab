using System;
using UnityEngine;

/// <summary>
/// Sits on each coin label of coinHandler.coinLabels. coinHandler writes the old balance into the
/// label and sends "UpdateValue"; the label then counts from the number it shows up (or down) to
/// the "Coins" funds over countTime seconds.
/// </summary>
[Serializable]
public class coinLabelCounter : MonoBehaviour
{
	public float countTime = 1f;

	private int fromValue;

	private int toValue;

	private float elapsed;

	private bool counting;

	public virtual void UpdateValue()
	{
		UILabel label = (UILabel)GetComponent(typeof(UILabel));
		toValue = SIS.DBManager.GetFunds("Coins");
		// A label that shows no number jumps straight to the balance.
		if (!int.TryParse(label.text, out fromValue))
		{
			fromValue = toValue;
		}
		elapsed = 0;
		counting = true;
	}

	public virtual void Update()
	{
		if (!counting)
		{
			return;
		}
		elapsed += Time.deltaTime;
		float part = 1f;
		if (countTime > 0 && elapsed < countTime)
		{
			part = elapsed / countTime;
		}
		else
		{
			counting = false;
		}
		((UILabel)GetComponent(typeof(UILabel))).text = string.Empty + (fromValue + (int)Math.Round((toValue - fromValue) * part));
	}
}
