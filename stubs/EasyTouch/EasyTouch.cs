// Stand-in for the EasyTouch input asset: static touch and swipe events that the host raises
// from its input, each with a Gesture.
using UnityEngine;

public class Gesture
{
	public GameObject pickObject;
	public Vector2 deltaPosition;
	public float deltaTime;
}

public static class EasyTouch
{
	public delegate void TouchStartHandler(Gesture gesture);
	public delegate void SwipeHandler(Gesture gesture);

	public static event TouchStartHandler On_TouchStart;
	public static event SwipeHandler On_Swipe;

	// Each subscriber runs on its own: an exception is logged as the engine does and the others still run.
	public static void RaiseTouchStart(Gesture g) { if (On_TouchStart != null) foreach (TouchStartHandler h in On_TouchStart.GetInvocationList()) Engine.Guard(() => h(g), h.Target as Object); }
	public static void RaiseSwipe(Gesture g) { if (On_Swipe != null) foreach (SwipeHandler h in On_Swipe.GetInvocationList()) Engine.Guard(() => h(g), h.Target as Object); }
}
