using System;
using System.Collections.Generic;
using System.IO;
using SIS;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class StoreTests
{
	readonly GameObject db;

	public StoreTests()
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "storetests-" + Guid.NewGuid().ToString("N"));
		Engine.Echo = false;
		Engine.Reset();
		db = new GameObject("SIS");
		db.AddComponent<DBManager>();
	}

	// J14: coins are added and spent through SIS, saved, and survive a reload from PlayerPrefs.
	[Fact]
	public void CoinsChangeBalanceAndSurviveReload()
	{
		EffectController fx = new GameObject("EffectController").AddComponent<EffectController>();
		fx.effectCamera = new GameObject("EffectCamera");
		fx.effects = new[] { new GameObject("Effect0") };
		fx.sound = new AudioClip[1];
		GameObject label = new GameObject("CoinLabel");
		label.AddComponent<UILabel>();
		coinHandler coins = new GameObject("CoinHandler").AddComponent<coinHandler>();
		coins.coinLabels = new[] { label };

		coins.addCoins(250);
		coins.useCoins(100);
		Assert.Equal(150, DBManager.GetFunds("Coins"));
		Assert.Equal("250", label.GetComponent<UILabel>().text);

		DBManager.IncreaseFunds("Coins", 999); // not saved: Init reloads what was saved
		db.SendMessage("Init");
		Assert.Equal(150, DBManager.GetFunds("Coins"));

		Engine.Reset(); // PlayerPrefs come back from the disk
		new GameObject("SIS").AddComponent<DBManager>();
		Assert.Equal(150, DBManager.GetFunds("Coins"));
	}
}
