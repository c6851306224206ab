// Stand-in for the AudioController audio toolkit: plays nothing, keeps the state the scripts
// change (music playing or paused, category volumes, sounds started and stopped) and logs it.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
	/// <summary>The music last started, null before any.</summary>
	public static string currentMusic;
	public static bool musicPaused;
	/// <summary>Sounds started and not stopped, in order.</summary>
	public static readonly List<string> playing = new List<string>();
	static readonly Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();

	public static void Play(string audioID)
	{
		playing.Add(audioID);
		Debug.Log("AudioController: play " + audioID + " (volume " + GetCategoryVolume("Sfx") + ")");
	}

	public static void Stop(string audioID)
	{
		playing.RemoveAll(a => a == audioID);
		Debug.Log("AudioController: stop " + audioID);
	}

	public static void PlayMusic(string audioID)
	{
		currentMusic = audioID;
		musicPaused = false;
		Debug.Log("AudioController: music " + audioID);
	}

	public static void PauseMusic(float fadeOut)
	{
		musicPaused = true;
		Debug.Log("AudioController: music paused (" + currentMusic + ")");
	}

	public static void SetCategoryVolume(string name, float volume)
	{
		categoryVolumes[name] = volume;
		Debug.Log("AudioController: category " + name + " volume " + volume);
	}

	/// <summary>1 until a volume was set.</summary>
	public static float GetCategoryVolume(string name)
	{
		float v;
		return categoryVolumes.TryGetValue(name, out v) ? v : 1f;
	}
}
