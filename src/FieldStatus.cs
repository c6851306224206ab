/*
 * Holds the state of one board square; restart resets every non-Home field to Neutral colour,
 * clears its occupant and stops the flashing decal on its first child.
 */
using System;
using UnityEngine;

[Serializable]
public class FieldStatus : MonoBehaviour
{
	public fieldStateEnum fieldState;

	public fieldTypeEnum fieldType;

	public fieldColorEnum fieldColor;

	public GameObject objectOnField;

	public fieldColorEnum gameBoardColor;

	public virtual void Start()
	{
		restart();
	}

	public virtual void restart()
	{
		// Home fields keep their colour and occupant across restarts.
		if (fieldType != fieldTypeEnum.Home)
		{
			fieldColor = fieldColorEnum.Neutral;
			objectOnField = null;
			((decalFlash)transform.GetChild(0).GetComponent(typeof(decalFlash))).stop();
		}
	}
}
