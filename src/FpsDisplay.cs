/*
 * Counts frames and shows them as an FPS figure about once per second; switchScene swaps
 * additively loaded scenes 1 and 2.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FpsDisplay : MonoBehaviour {
	public Text fpsText;
	float updatePeriod = 1.0f;
	float nextUpdate;
	float frames = 0;
	float fps;
	int sceneNum = 1;
	public virtual void Update() {
		frames++;
		if (Time.time <= nextUpdate) return;

		// With a one-second period the frame count is the rate, e.g. 58 frames gives "FPS: 58".
		fps = Mathf.Round(frames/updatePeriod);
		fpsText.text = "FPS: " + Mathf.Floor(fps);
		nextUpdate = Time.time + updatePeriod;
		frames = 0;
	}
	
	public virtual void switchScene() {
		Debug.Log("Unloading Current Scene: " + sceneNum);
		SceneManager.UnloadSceneAsync(sceneNum);
		sceneNum++;
		// Cycles 1, 2, 1.
		if(sceneNum>2) sceneNum = 1;
		SceneManager.LoadScene(sceneNum, LoadSceneMode.Additive);
	}
}
