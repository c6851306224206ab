/*
 * Holds inspector-set achievement IDs and UI references; its only method is empty.
 */
using UnityEngine;

public class GameCenter : MonoBehaviour
{
	public string[] achievementsIdsIOS;
	public GameObject achievementButton;
	public GameObject newAchievementIcon;
	public UILabel newAchievementLabel;
	
	public void Main()
	{
	}
}
