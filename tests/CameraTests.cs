// J7 camera: LudoGame.setCameraToPlayerPos turns the OrbitCam on its mainCamera to the seat's angle,
// and OrbitCam places "Main Camera" on that orbit around the board's centre, looking at it.
using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class CameraTests
{
	static LudoGame Scene(out OrbitCam cam)
	{
		GameObject ludo = MainScene.Build(Path.Combine(Path.GetTempPath(), "camera-" + Guid.NewGuid().ToString("N")));
		Runner.Wait(0.5f);
		LudoGame lg = ludo.GetComponent<LudoGame>();
		cam = lg.mainCamera.GetComponent<OrbitCam>();
		cam.enabled = true;
		return lg;
	}

	static void AssertOnOrbit(OrbitCam cam, float yaw, float tilt, float distance)
	{
		double r = yaw * Math.PI / 180, t = tilt * Math.PI / 180;
		Vector3 off = cam.transform.position - cam.center;
		Assert.Equal(-Math.Sin(r) * Math.Cos(t) * distance, off.x, 3);
		Assert.Equal(Math.Sin(t) * distance, off.y, 3);
		Assert.Equal(-Math.Cos(r) * Math.Cos(t) * distance, off.z, 3);
		// It looks along the line from itself to the centre.
		Vector3 f = cam.transform.forward;
		Assert.Equal(-off.x / distance, f.x, 3);
		Assert.Equal(-off.y / distance, f.y, 3);
		Assert.Equal(-off.z / distance, f.z, 3);
	}

	[Theory]
	[InlineData("Side", 2, 90f)]
	[InlineData("Corner", 3, 135f)]
	public void SeatTurnsTheCameraOntoItsOrbit(string mode, int seat, float angle)
	{
		OrbitCam cam;
		LudoGame lg = Scene(out cam);
		cam.Tilt = 30;
		cam.Distance = 20;
		lg.orbitCamMode = mode;
		lg.setCameraToPlayerPos(seat);
		Assert.Equal(angle, cam.Rotation);
		Engine.Step();
		AssertOnOrbit(cam, angle, 30, 20);
	}
}
