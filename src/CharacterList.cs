/*
 * Holds the inspector-assigned character roster and tracks which secret characters are still
 * locked, using parallel arrays indexed by character position. Start rebuilds secretLocked so that
 * entries named Egg start locked, then clears those whose name plus Unlocked key exists in player
 * data. secretEggRegisterEvent records up to two distinct player ids and unlocks Egg when a third
 * different id registers, saving progress and opening the unlock panel.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using SIS;
using UnityEngine;

[Serializable]
public class CharacterList : MonoBehaviour
{
	public GameObject[] characterPrefabs;

	public string[] characterNames;

	public bool[] secretLocked;

	public Material[] originalMaterial;

	public virtual void Start()
	{
		// Both arrays are rebuilt to the length of characterNames, so any inspector values in them
		// are discarded.
		originalMaterial = new Material[characterNames.Length];
		secretLocked = new bool[characterNames.Length];
		int num = default(int);
		for (num = 0; num < characterNames.Length; num++)
		{
			if (characterNames[num] == "Egg")
			{
				secretLocked[num] = true;
			}
		}
		updateSecretUnlockedStates();
	}

	public virtual void updateSecretUnlockedStates()
	{
		int num = default(int);
		for (num = 0; num < characterNames.Length; num++)
		{
			// Any non-null player-data entry counts as unlocked, whatever its value.
			if (secretLocked[num] && DBManager.GetPlayerData(RuntimeServices.op_Addition(characterNames[num], "Unlocked")) != null)
			{
				secretLocked[num] = false;
			}
		}
	}

	public virtual void secretEggRegisterEvent(int playerId)
	{
		// After EggUnlocked is non-zero, nothing more is recorded.
		if (DBManager.GetPlayerData("EggUnlocked").AsInt == 0)
		{
			int num = default(int);
			int num2 = 0;
			bool flag = false;
			// A slot value of 0 means empty. With Egg0=5 and Egg1=9, player 12 makes num2 2 and
			// unlocks Egg; player 9 sets flag and stops; if Egg1 were empty, 12 would be stored
			// there.
			num = DBManager.GetPlayerData("Egg0").AsInt;
			if (num > 0)
			{
				if (num != playerId)
				{
					num2++;
				}
				else
				{
					flag = true;
				}
			}
			else
			{
				DBManager.SetPlayerData("Egg0", new SimpleJSON.JSONData(playerId));
				flag = true;
			}
			if (!flag)
			{
				num = DBManager.GetPlayerData("Egg1").AsInt;
				if (num > 0)
				{
					if (num != playerId)
					{
						num2++;
					}
					else
					{
						flag = true;
					}
				}
				else
				{
					DBManager.SetPlayerData("Egg1", new SimpleJSON.JSONData(playerId));
					flag = true;
				}
			}
			if (!flag && num2 == 2)
			{
				DBManager.SetPlayerData("EggUnlocked", new SimpleJSON.JSONData(1));
				DBManager.SetToPurchased("egg");
				DBManager.Save();
				GameObject.Find("GameServices").SendMessage("unlockAchievement", 4);
				Hash value = new Hash();
				((System.Collections.Hashtable)value).Add((object)"id", (object)characterNameToId("Egg"));
				System.Collections.Hashtable hash = (System.Collections.Hashtable)value;
				GameObject.Find("Panel-UnlockCharacter").SendMessage("open", hash);
				updateSecretUnlockedStates();
				Debug.Log((object)"EggUnlocked is Unlocked");
			}
			DBManager.Save();
		}
	}

	/// <summary>
	/// Returns -1 when the name is absent; with duplicate names the last index wins.
	/// </summary>
	public virtual int characterNameToId(string charName)
	{
		int i = default(int);
		int result = -1;
		for (i = 0; i < characterNames.Length; i++)
		{
			if (charName == characterNames[i])
			{
				result = i;
			}
		}
		return result;
	}
}
