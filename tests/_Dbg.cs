using UnityEngine;
using Xunit;
using Xunit.Abstractions;
[Collection("Engine")]
public class DbgCam
{
	ITestOutputHelper o; public DbgCam(ITestOutputHelper o){this.o=o;}
	[Fact]
	public void D()
	{
		Engine.Reset();
		GameObject g = new GameObject("Main Camera");
		OrbitCam c = g.AddComponent<OrbitCam>();
		c.center = new Vector3(1, 0, 2);
		GameObject ludo = new GameObject("LudoGame");
		ludo.SetActive(false);
		LudoGame lg = ludo.AddComponent<LudoGame>();
		lg.mainCamera = g;
		c.Tilt = 30; c.Distance = 20;
		lg.orbitCamMode = "Side";
		lg.setCameraToPlayerPos(0);
		o.WriteLine("R " + c.Rotation);
		Engine.Step();
		o.WriteLine("pos " + g.transform.position + " fwd " + g.transform.forward + " eul " + g.transform.eulerAngles + " rot " + g.transform.rotation);
		Engine.Step();
		o.WriteLine("pos " + g.transform.position + " fwd " + g.transform.forward + " eul " + g.transform.eulerAngles + " rot " + g.transform.rotation);
		foreach (var l in Engine.Log) o.WriteLine(l);
		Assert.True(false);
	}
}
