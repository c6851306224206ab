using System;
using UnityEngine;

/// <summary>
/// The in-game camera on "Main Camera". LudoGame and guiController set Rotation (yaw around the
/// board: Side -90/0/90/180, Corner -135/-45/45/135), Tilt (30 side view, 90 from above) and
/// Distance (20 or 26); each frame the camera is placed on that orbit around the board's centre,
/// looking at it. Disabled in the main menu, where the camera sits at MMCamPos.
/// </summary>
[Serializable]
public class OrbitCam : MonoBehaviour
{
	public Vector3 center = Vector3.zero;

	private float rotation;

	private float tilt = 30;

	private float distance = 20;

	public virtual float Rotation
	{
		get { return rotation; }
		set { rotation = value; }
	}

	public virtual float Tilt
	{
		get { return tilt; }
		set { tilt = value; }
	}

	public virtual float Distance
	{
		get { return distance; }
		set { distance = value; }
	}

	/// <summary>
	/// Euler (Tilt, Rotation, 0) looks along (sin r cos t, -sin t, cos r cos t); the camera stands
	/// Distance back from the centre along that line.
	/// </summary>
	public virtual void LateUpdate()
	{
		double r = rotation * Math.PI / 180.0;
		double t = tilt * Math.PI / 180.0;
		Vector3 forward = new Vector3((float)(Math.Sin(r) * Math.Cos(t)), (float)(-Math.Sin(t)), (float)(Math.Cos(r) * Math.Cos(t)));
		transform.position = new Vector3(center.x - forward.x * distance, center.y - forward.y * distance, center.z - forward.z * distance);
		transform.eulerAngles = new Vector3(tilt, rotation, 0);
	}
}
