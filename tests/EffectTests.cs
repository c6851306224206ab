// J34 screen effects in the host scene: the path preview lights the fields in the mover's colour and
// hides them after the move, the start square of the player to move flashes, the FPS labels show a rate.
using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class EffectTests
{
	static GameObject Boot()
	{
		GameObject lg = MainScene.Build(Path.Combine(Path.GetTempPath(), "fx-" + Guid.NewGuid().ToString("N")));
		Engine.Echo = false;
		Runner.Wait(0.5f);
		Runner.Execute("click SkipButton");
		Runner.Wait(0.5f);
		return lg;
	}

	static Renderer R(string path) { return GameObject.Find(path).GetComponent<Renderer>(); }

	[Fact]
	public void J34_PreviewLightsPathInMoverColourThenHides()
	{
		LudoGame lg = Boot().GetComponent<LudoGame>();
		LocalGameTests.Seat("Human", "None", "Computer");
		Runner.Wait(1f);

		Runner.Execute("send LudoGame setDiceNum 6");
		Runner.Execute("tap 01");
		Renderer start = R("Fields/Field00/Decal");
		Assert.True(start.enabled);
		Assert.Equal(new Color(1f, 0f, 0f), start.sharedMaterial.color);
		Assert.True(GameObject.Find("Character Red 1/Particles").GetComponent<ParticleEmitter>().emit);
		Runner.Execute("tap 01");
		Assert.False(start.enabled);
		Runner.Wait(4f);

		// The 6 gives Red another turn: a 3 lights fields 1..3, the walk drives the model's speed, arrival hides them.
		Runner.Execute("send LudoGame setDiceNum 3");
		Runner.Execute("tap 01");
		for (int i = 1; i <= 4; i++) Assert.Equal(i <= 3, R("Fields/Field0" + i + "/Decal").enabled);
		Assert.Equal(new Color(1f, 0f, 0f), R("Fields/Field03/Decal").sharedMaterial.color);
		Runner.Execute("tap 01");
		Runner.Wait(0.3f);
		Animator model = lg.allCharacters[1].GetComponent<characterController>().animationGO.GetComponent<Animator>();
		Assert.Equal(1f, model.GetFloat("speed"));
		Assert.False(R("Fields/Field03/Decal").enabled);
		Runner.Wait(4f);
		Assert.Equal(0f, model.GetFloat("speed"));
	}

	[Fact]
	public void StartSquareOfThePlayerToMoveFlashesUntilTheRoll()
	{
		Boot();
		Renderer[] sq = Array.ConvertAll(MainScene.Colours, c => R("start_square_" + c.ToLower()));
		Color[] own = Array.ConvertAll(sq, r => r.sharedMaterial.color);
		LocalGameTests.Seat("Human", "None", "Human"); // red's turn sets its flash
		float low = 1f, high = 0f;
		for (int i = 0; i < 30; i++)
		{
			Engine.Step(Runner.Frame);
			low = Math.Min(low, sq[0].sharedMaterial.color.r);
			high = Math.Max(high, sq[0].sharedMaterial.color.r);
			for (int s = 1; s < 4; s++) Assert.Equal(own[s], sq[s].sharedMaterial.color);
		}
		// Ten shades from black up to 0.9 of its own colour, bouncing.
		Assert.True(low < 0.3f && high > 0.7f && high < own[0].r, low + " " + high);

		Runner.Execute("send LudoGame setDiceNum 3"); // the roll ends it
		Assert.Equal(own[0], sq[0].sharedMaterial.color);
	}

	[Fact]
	public void FpsLabelsShowTheFrameRate()
	{
		Boot();
		UnityEngine.UI.Text text = GameObject.Find("UI Root/Canvas/Text-FPS").GetComponent<UnityEngine.UI.Text>();
		UILabel label = GameObject.Find("UI Root/Label-FPS").GetComponent<UILabel>();
		Runner.Wait(2.5f);
		// 30 frames a second, counted over a one-second period (the strict time test may take one more).
		foreach (string s in new[] { text.text, label.text })
		{
			Assert.StartsWith("FPS: ", s);
			Assert.InRange(int.Parse(s.Substring(5)), 30, 31);
		}
	}
}
