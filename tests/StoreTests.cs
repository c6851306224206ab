// J14: coins are added and spent through SIS, saved, and survive a reload of the store.
using System;
using System.IO;
using Host;
using SIS;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class StoreTests
{
	[Fact]
	public void CoinsChangeBalanceAndSurviveReload()
	{
		string data = Path.Combine(Path.GetTempPath(), "storetests-" + Guid.NewGuid().ToString("N"));
		MainScene.Build(data);
		Runner.Wait(0.5f);
		coinHandler coins = GameObject.Find("CoinHandler").GetComponent<coinHandler>();
		int before = DBManager.GetFunds("Coins");

		coins.addCoins(250);
		coins.useCoins(100);
		Assert.Equal(before + 150, DBManager.GetFunds("Coins"));

		DBManager.IncreaseFunds("Coins", 999); // not saved: Init reloads what was saved
		DBManager.GetInstance().SendMessage("Init");
		Assert.Equal(before + 150, DBManager.GetFunds("Coins"));

		MainScene.Build(data); // a restart: the store comes back from PlayerPrefs
		Runner.Wait(0.5f);
		Assert.Equal(before + 150, DBManager.GetFunds("Coins"));
	}
}
