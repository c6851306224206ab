using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[Collection("Engine")]
public class EngineTests
{
	public EngineTests()
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "enginetests-" + Guid.NewGuid().ToString("N"));
		Engine.Echo = false;
		Engine.Reset();
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent.transform;
		return g;
	}

	// A field on the board with its decal (child 0: Renderer + decalFlash) flashing in colour c.
	static FieldStatus Field(string name, fieldTypeEnum type, fieldColorEnum c, GameObject occupant, Material[] mats)
	{
		GameObject f = new GameObject(name);
		GameObject decal = Child(f, "decal");
		decal.AddComponent<Renderer>();
		decalFlash d = decal.AddComponent<decalFlash>();
		d.decalMaterials = mats;
		d.setColorAndFlash(c);
		FieldStatus fs = f.AddComponent<FieldStatus>();
		fs.fieldType = type;
		fs.fieldColor = c;
		fs.objectOnField = occupant;
		return fs;
	}

	[Fact]
	public void RestartFreesBoardFieldsAndKeepsHomeFields()
	{
		Material[] mats = new Material[4];
		for (int i = 0; i < 4; i++) { mats[i] = new Material(); mats[i].color = new Color(0.2f * (i + 1), 0.5f, 0.5f); }
		GameObject pawnA = new GameObject("pawnA"), pawnB = new GameObject("pawnB");
		FieldStatus board = Field("010", fieldTypeEnum.Normal, fieldColorEnum.Red, pawnA, mats);
		FieldStatus home = Field("H1", fieldTypeEnum.Home, fieldColorEnum.Blue, pawnB, mats);
		Renderer boardDecal = board.transform.GetChild(0).GetComponent<Renderer>();
		Renderer homeDecal = home.transform.GetChild(0).GetComponent<Renderer>();
		Assert.True(boardDecal.enabled);

		Engine.Step(); // FieldStatus.Start calls restart
		Assert.Equal(fieldColorEnum.Neutral, board.fieldColor);
		Assert.True(board.objectOnField == null);
		Assert.False(boardDecal.enabled);
		Assert.Equal(fieldColorEnum.Blue, home.fieldColor);
		Assert.Same(pawnB, home.objectOnField);
		Assert.True(homeDecal.enabled);

		// the board decal no longer pulses; the home one does
		Color b = boardDecal.material.color, h = homeDecal.material.color;
		Engine.Run(0.5f);
		Assert.Equal(b, boardDecal.material.color);
		Assert.NotEqual(h, homeDecal.material.color);

		board.fieldColor = fieldColorEnum.Green;
		board.objectOnField = pawnB;
		board.SendMessage("restart");
		Assert.Equal(fieldColorEnum.Neutral, board.fieldColor);
		Assert.True(board.objectOnField == null);
	}
}
