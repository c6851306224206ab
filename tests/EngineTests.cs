// FieldStatus.restart on the board: a board field is freed (Neutral, no occupant, its decal stopped)
// while a Home field keeps its colour and occupant.
using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class EngineTests
{
	[Fact]
	public void RestartFreesBoardFieldsAndKeepsHomeFields()
	{
		MainScene.Build(Path.Combine(Path.GetTempPath(), "fields-" + Guid.NewGuid().ToString("N")));
		Runner.Wait(0.5f);
		FieldStatus board = GameObject.Find("Fields/Field05").GetComponent<FieldStatus>();
		FieldStatus home = GameObject.Find("Fields/Home Blue 1").GetComponent<FieldStatus>();
		GameObject pawnA = new GameObject("pawnA"), pawnB = new GameObject("pawnB");
		decalFlash decal = board.transform.GetChild(0).GetComponent<decalFlash>();
		Renderer boardDecal = decal.GetComponent<Renderer>();
		board.fieldColor = fieldColorEnum.Red;
		board.objectOnField = pawnA;
		decal.setColorAndFlash(fieldColorEnum.Red);
		home.objectOnField = pawnB;
		Assert.True(boardDecal.enabled);

		board.SendMessage("restart");
		home.SendMessage("restart");
		Assert.Equal(fieldColorEnum.Neutral, board.fieldColor);
		Assert.True(board.objectOnField == null);
		Assert.False(boardDecal.enabled);
		Assert.Equal(fieldColorEnum.Blue, home.fieldColor);
		Assert.Same(pawnB, home.objectOnField);

		// the board decal no longer pulses
		Color b = boardDecal.material.color;
		Engine.Run(0.5f);
		Assert.Equal(b, boardDecal.material.color);
	}
}
