/*
 * Carries a friend id on a list row; -1 means none.
 */
using System;
using UnityEngine;

[Serializable] public class onlineFriendData : MonoBehaviour
{
	public int
		friendId;

	public onlineFriendData()
	{
		friendId = -1;
	}
}
