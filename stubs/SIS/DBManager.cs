// Stand-in for the SIS (Simple IAP System) database: virtual funds, purchased items and player
// data, kept as one JSON document and saved under the PlayerPrefs key "data".
using System;
using SimpleJSON;
using UnityEngine;

namespace SIS
{
	public class DBManager : MonoBehaviour
	{
		static DBManager instance;
		static JSONNode data;

		/// <summary>Raised after the data was reloaded, or saved with a change.</summary>
		public static event Action updatedDataEvent;

		public virtual void Awake()
		{
			instance = this;
			Load();
		}

		public static DBManager GetInstance()
		{
			return instance;
		}

		/// <summary>Reloads everything from PlayerPrefs "data" (an empty store when absent), as on Awake, and tells the listeners.</summary>
		public virtual void Init()
		{
			Load();
			Debug.Log("DBManager: reloaded " + data.ToString());
			Raise();
		}

		/// <summary>Tells every listener that still lives (a destroyed script's handler is skipped).</summary>
		static void Raise()
		{
			if (updatedDataEvent == null) return;
			foreach (Action a in updatedDataEvent.GetInvocationList())
				if (!(a.Target is UnityEngine.Object) || (UnityEngine.Object)a.Target) a();
		}

		static void Load()
		{
			string text = PlayerPrefs.GetString("data", string.Empty);
			data = text.Length > 0 ? JSONNode.Parse(text) : new JSONClass();
			foreach (string part in new[] { "Funds", "Purchased", "Player" })
				if (data[part] == null) data.Add(part, new JSONClass());
		}

		static JSONNode Part(string name)
		{
			if (data == null) Load();
			return data[name];
		}

		public static int GetFunds(string currency)
		{
			return Part("Funds")[currency].AsInt;
		}

		public static void IncreaseFunds(string currency, int amount)
		{
			Part("Funds")[currency] = new JSONData(GetFunds(currency) + amount);
		}

		public static bool isPurchased(string id)
		{
			return Part("Purchased")[id] != null;
		}

		public static void SetToPurchased(string id)
		{
			Part("Purchased")[id] = new JSONData(1);
		}

		public static JSONNode GetPlayerData(string key)
		{
			return Part("Player")[key];
		}

		public static void SetPlayerData(string key, JSONNode value)
		{
			Part("Player")[key] = value;
		}

		/// <summary>Met when the player data under the requirement's entry reaches its target.</summary>
		public static bool isRequirementMet(IAPRequirement req)
		{
			return string.IsNullOrEmpty(req.entry) || GetPlayerData(req.entry).AsInt >= req.target;
		}

		public static void Save()
		{
			if (data == null) Load();
			string text = data.ToString();
			bool changed = text != PlayerPrefs.GetString("data", string.Empty);
			PlayerPrefs.SetString("data", text);
			PlayerPrefs.Save();
			if (changed) Raise();
		}
	}
}
