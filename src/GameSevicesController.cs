using UnityEngine;

public class GameSevicesController : MonoBehaviour
{
	public virtual void unlockAchievement(int id)
	{
		// Relies on another component on the same GameObject that has an unlockAchievementAndroid
		// method.
		gameObject.SendMessage("unlockAchievementAndroid", id);
	}
	
	public virtual void openAchievement_Control()
	{
		gameObject.SendMessage("openAchievements", "ok");
	}
	
	public void Main()
	{
	}
}
