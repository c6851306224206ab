// Stand-in for NGUI's NGUITools helpers the scripts call.
using UnityEngine;

public static class NGUITools
{
	public static Vector2 screenSize { get { return new Vector2(Screen.width, Screen.height); } }

	// A copy of the prefab as a child of parent, at the local origin, on the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	// Puts every object below t on the layer.
	public static void SetChildLayer(Transform t, int layer)
	{
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			child.gameObject.layer = layer;
			SetChildLayer(child, layer);
		}
	}

	public static void PlaySound(AudioClip clip) { PlaySound(clip, 1f, 1f); }

	public static void PlaySound(AudioClip clip, float volume, float pitch)
	{
		if (clip != null) Debug.Log("NGUITools.PlaySound " + clip.name + " volume " + volume + " pitch " + pitch);
	}

	// Takes the object out of its parent at once (a table no longer counts it), then destroys it.
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		if (obj is GameObject) ((GameObject)obj).transform.parent = null;
		Object.Destroy(obj);
	}
}
