// Stand-in for the achievements service (Google Play Games) on the scene object "GameServices":
// receives what GameSevicesController forwards, records it and logs; nothing is signed in.
using System.Collections.Generic;
using UnityEngine;

public class AchievementsService : MonoBehaviour
{
	public readonly List<int> unlocked = new List<int>();
	public int opened;

	public virtual void unlockAchievementAndroid(int id)
	{
		unlocked.Add(id);
		Debug.Log("GameServices: achievement " + id + " unlocked");
	}

	public virtual void openAchievements(string s)
	{
		opened++;
		Debug.Log("GameServices: achievements list opened (" + s + ")");
	}
}
