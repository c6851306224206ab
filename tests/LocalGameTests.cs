// J3-J6 local game through the start program's scene: human turns (die, marks, two taps, walk, 6 and three 6s),
// an all-computer game to its results and coins, save from the pause menu and resume; the move rules, a capture
// and the three throws when all pawns are at home. Games step at 10 frames a second so a whole game takes seconds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class LocalGameTests
{
	string data = Path.Combine(Path.GetTempPath(), "lg-" + Guid.NewGuid().ToString("N"));
	LudoGame lg;
	guiController gc;

	// Boots the scene, skips intro and tutorial, seats players ("Human"/"Computer"/"None") through the settings panel, starts.
	void Start(params string[] seats)
	{
		Boot();
		Seat(seats);
	}

	internal static void Seat(params string[] seats)
	{
		Runner.Execute("send Tutorial skipTutorial");
		Runner.Execute("click Panel-MainMenu/StartGame-Button");
		for (int i = 0; i < seats.Length; i++)
		{
			Runner.Execute("send LudoGame playerTypeSelectButton Player" + i);
			Runner.Execute("send LudoGame selectPlayerTypeButton " + seats[i]);
		}
		Runner.Execute("click Panel-PlayerSettings/Buttons/Start");
		Assert.True(LudoGame.gameActive);
	}

	void Boot()
	{
		GameObject go = MainScene.Build(data);
		lg = go.GetComponent<LudoGame>();
		gc = go.GetComponent<guiController>();
		Runner.Wait(0.2f);
		Runner.Execute("click SkipButton");
	}

	static bool Until(Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds && !done(); t += 0.1f) Engine.Step(0.1f);
		return done();
	}

	bool Results() { return !LudoGame.gameActive && gc.resultScreenButtons.activeSelf; }
	characterController Pawn(int k) { return lg.allCharacters[k].GetComponent<characterController>(); }
	bool Marked(int k) { return lg.allCharacters[k].transform.GetChild(1).localPosition.y == 0; }
	diceControl Die { get { return lg.dice.GetComponent<diceControl>(); } }

	int Roll()
	{
		Runner.Execute("tap DiceControl");
		Assert.True(Until(() => lg.diceNum > 0, 5));
		return lg.diceNum;
	}

	void Move(int k)
	{
		Runner.Execute("tap " + k.ToString("00"));
		Runner.Execute("tap Arrow" + k.ToString("00"));
	}

	// The local axis of the die that points up.
	static Vector3 Up(Transform t) { return Quaternion.Inverse(t.rotation) * Vector3.up; }

	[Fact]
	public void J3_HumanTurnRollMarkTwoTapsWalkAndSixes()
	{
		Start("Human", "None", "Human");
		lg.testingMode = true; // a 6 while all are at home, else testingDiceNum
		Assert.Equal(0, lg.curPlayer);
		Assert.Equal(6, Roll());
		Vector3 up = Up(lg.dice.transform);
		Assert.Equal(1f, Math.Max(Math.Abs(up.x), Math.Max(Math.Abs(up.y), Math.Abs(up.z))), 3); // square on a face
		Assert.False(Die.lockDice);
		Assert.True(Enumerable.Range(0, 4).All(Marked));
		Assert.False(Enumerable.Range(8, 4).Any(Marked));

		Runner.Execute("tap 00");
		Until(() => false, 3);
		Assert.Equal(-1, Pawn(0).currentIndex); // the first tap only selects
		Runner.Execute("tap Arrow00");
		Assert.True(Until(() => lg.diceNum == 0, 5));
		Assert.Equal(0, Pawn(0).currentIndex);
		Assert.Equal(0, lg.curPlayer); // another roll after a 6
		Assert.False(Marked(1));

		lg.testingDiceNum = 3;
		Assert.Equal(3, Roll());
		Assert.Equal(new[] { true, false, false, false }, Enumerable.Range(0, 4).Select(Marked));
		Move(0);
		List<int> seen = new List<int>();
		Assert.True(Until(() => { seen.Add(Pawn(0).currentIndex); return lg.curPlayer == 2; }, 8));
		Assert.Equal(new[] { 0, 1, 2, 3 }, seen.Distinct());
		Assert.True((Pawn(0).playerPath[3].position - Pawn(0).transform.position).magnitude < 0.2f);

		// Yellow: three 6s in a row; the third moves nothing and passes the turn.
		lg.testingDiceNum = 6;
		for (int i = 0; i < 2; i++)
		{
			Assert.Equal(6, Roll());
			Move(8);
			Assert.True(Until(() => lg.diceNum == 0, 8));
			Assert.Equal(2, lg.curPlayer);
		}
		Assert.Equal(6, Roll());
		Assert.False(Enumerable.Range(8, 4).Any(Marked));
		Assert.True(Until(() => lg.curPlayer == 0, 3));
		Assert.Equal(6, Pawn(8).currentIndex);
	}

	[Fact]
	public void J4_J5_AllComputerGamePlaysToResultsAndPaysOnce()
	{
		Start("Computer", "None", "Computer");
		int before = SIS.DBManager.GetFunds("Coins");
		Assert.True(Until(Results, 3000));
		Assert.Equal(new[] { 1, 2 }, new[] { lg.winPosition[0], lg.winPosition[2] }.OrderBy(p => p));
		Assert.Equal(0, lg.winPosition[1] + lg.winPosition[3]);
		Assert.True(gc.resultsScreen.activeInHierarchy);
		foreach (int s in new[] { 0, 2 })
			Assert.Equal(lg.winPosition[s] + ".", GameObject.Find("Panel-Results/" + s + "/Place").GetComponent<UILabel>().text);
		Assert.Equal(4, lg.charsInGoal[lg.winPosition[0] == 1 ? 0 : 2]);
		Until(() => false, 5);
		Assert.Equal(before + 4 + 2, SIS.DBManager.GetFunds("Coins")); // computer win: 4 + 1 a computer seat
		Boot();
		Assert.Equal(before + 6, SIS.DBManager.GetFunds("Coins")); // saved
	}

	[Fact]
	public void J5_HumanWinPaysTenPlusFiveAComputer()
	{
		Start("Human", "None", "Computer");
		int before = SIS.DBManager.GetFunds("Coins");
		for (int k = 0; k < 3; k++) Pawn(k).setCharacterPosition(56);
		Pawn(3).setCharacterPosition(55);
		lg.testingMode = true;
		lg.testingDiceNum = 1;
		Assert.Equal(1, Roll());
		Move(3);
		Assert.True(Until(Results, 20));
		Assert.Equal(new[] { 1, 0, 2, 0 }, lg.winPosition);
		Until(() => false, 5);
		Assert.Equal(before + 10 + 5, SIS.DBManager.GetFunds("Coins"));
	}

	[Fact]
	public void J6_SaveFromPauseMenuAndResumeOnce()
	{
		Start("Human", "None", "Human", "Computer");
		Pawn(1).setCharacterPosition(10);
		Pawn(14).setCharacterPosition(30);
		lg.testingMode = true;
		lg.testingDiceNum = 2;
		Roll();
		Move(1);
		Assert.True(Until(() => lg.curPlayer == 2 && lg.diceNum == 0, 8)); // yellow to move
		Runner.Execute("key Escape");
		Assert.True(lg.gamePaused);
		Runner.Execute("click InGame/Panel-Pause/MainMenu");
		Runner.Wait(0.5f);
		Runner.Execute("send Panel-RequesterYesNo buttonYesPressed");
		Assert.False(LudoGame.gameActive);
		Assert.Equal(-1, Pawn(1).currentIndex); // exitGame reset the board
		Assert.True(PlayerPrefs.HasKey("SG_Present"));

		Boot();
		Runner.Execute("click Panel-MainMenu/StartGame-Button");
		Runner.Wait(0.5f);
		Runner.Execute("send Panel-RequesterYesNo buttonYesPressed");
		Assert.True(LudoGame.gameActive);
		Assert.Equal(new[] { "Owl", "", "Owl", "Owl" }, lg.playerCharacterName);
		Assert.Equal(new[] { false, false, false, true }, lg.computerPlayer);
		Assert.Equal(2, lg.curPlayer);
		Assert.Equal(-1, lg.myID);
		int[] at = Enumerable.Range(0, 16).Select(k => Pawn(k).currentIndex).ToArray();
		Assert.Equal(12, at[1]);
		Assert.Equal(30, at[14]);
		Assert.Equal(14, at.Count(i => i == -1));
		Assert.False(PlayerPrefs.HasKey("SG_Present"));

		foreach (string line in new[] { "key Escape", "click InGame/Panel-Pause/Restart", "wait 0.5", "send Panel-RequesterYesNo buttonYesPressed" })
			Runner.Execute(line); // a new start is a fresh game
		Assert.True(Enumerable.Range(0, 16).All(k => Pawn(k).currentIndex == -1));
		Assert.Equal(0, lg.curPlayer);
	}

	[Theory]
	[InlineData(0, 5, false)] // home needs a 6
	[InlineData(0, 6, true)]
	[InlineData(1, 4, false)] // 53 + 4 overshoots the goal at 56
	[InlineData(1, 3, true)]
	[InlineData(2, 3, false)] // onto an own pawn
	[InlineData(3, 4, false)] // onto yellow standing on its own start field
	[InlineData(3, 2, true)] // onto yellow elsewhere: a capture
	public void CanCharacterMove(int pawn, int roll, bool can)
	{
		Start("Human", "None", "Human");
		Pawn(1).setCharacterPosition(53);
		Pawn(2).setCharacterPosition(19);
		Pawn(3).setCharacterPosition(22);
		Pawn(8).setCharacterPosition(0);  // board field 26, yellow's start
		Pawn(9).setCharacterPosition(50); // board field 24
		lg.diceNum = roll;
		Assert.Equal(can, lg.canCharacterMove(pawn));
	}

	[Fact]
	public void CaptureSendsTheOtherPawnHome()
	{
		Start("Human", "None", "Human");
		Pawn(3).setCharacterPosition(22);
		Pawn(9).setCharacterPosition(48);
		Pawn(9).setCharacterPosition(50); // board field 24; field 48 is left free
		Assert.True(Pawn(9).playerPath[48].GetComponent<FieldStatus>().objectOnField == null);
		Transform field = Pawn(9).playerPath[50];
		lg.testingMode = true;
		lg.testingDiceNum = 2;
		Assert.Equal(2, Roll());
		Move(3);
		Assert.True(Until(() => lg.curPlayer == 2, 10));
		Until(() => false, 2);
		Assert.Equal(-1, Pawn(9).currentIndex);
		Assert.True((Pawn(9).homeField[Pawn(9).myHomeID].position - Pawn(9).transform.position).magnitude < 0.2f);
		Assert.Equal(lg.allCharacters[3], field.GetComponent<FieldStatus>().objectOnField);
	}

	[Fact]
	public void AllAtHomeGetsUpToThreeThrows()
	{
		Start("Human", "None", "Human");
		FieldInfo counter = typeof(diceControl).GetField("enableTossAgainCounter", BindingFlags.NonPublic | BindingFlags.Instance);
		int retossed = 0;
		for (int r = 0; r < 12; r++)
		{
			int n = Roll(), throws = (int)counter.GetValue(Die);
			Vector3 rolled = Up(lg.dice.transform);
			Die.setDiceNumber(n);
			Assert.True((Up(lg.dice.transform) - rolled).magnitude < 0.01f); // the face read is the one on top
			Assert.InRange(throws, 1, 3);
			if (throws < 3) Assert.Equal(6, n);
			if (throws > 1) retossed++;
			// A 6 waits for a move: the pawns stay home and the same seat rolls again.
			if (!Until(() => lg.diceNum == 0, 1.5f)) lg.playerTurnOver();
			Assert.True(Until(() => lg.diceNum == 0, 3));
		}
		Assert.True(retossed > 0);
		Pawn(lg.curPlayer * 4).setCharacterPosition(10);
		lg.setPlayerTurn(lg.curPlayer);
		Roll();
		Assert.Equal(1, (int)counter.GetValue(Die)); // a pawn out: one throw
	}
}
