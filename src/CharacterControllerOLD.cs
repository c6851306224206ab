/*
 * Holds a pawn id and animation ids and triggers, with no methods, so nothing here reads or sets
 * these fields.
 */
using Boo.Lang;
using System;
using UnityEngine;


[Serializable]
public class characterControllerOLD : MonoBehaviour
{
	internal Animator animator;
	public int moveID = 1;
	public int attackID = 1;
	public int hitID = 1;
	private int opponentHitID = 1;
	private float attackDelay = 0.2f;
	public bool attackTrigger;
	public bool hitTrigger;
	public bool spawnTrigger;
	public bool jumpTrigger;
	public bool dodgeTrigger;
	public int pawnId;

}
