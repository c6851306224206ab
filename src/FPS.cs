using UnityEngine;

public class FPS : MonoBehaviour
{
	private float updatePeriod = 1.0f;
	private float nextUpdate; //When the next calculation takes place
	private float frames; //Keeps track of all frames
	private float fps; //Variable for storing the frame rate
	public UILabel myLabel;
	
	public virtual void Update()
	{
		frames++;
		// Each update counts the frames since the last one and divides by the one-second period,
		// so 58 frames read as "FPS: 58".
		if(Time.time > nextUpdate) //Determine fps if current time has passed the nextUpdate time
		{
			fps = Mathf.Round(frames / updatePeriod);
			myLabel.text = "FPS: " + fps;
			nextUpdate = Time.time + updatePeriod;
			frames = 0;
		}
	}
	
	public void Main()
	{
	}
}
