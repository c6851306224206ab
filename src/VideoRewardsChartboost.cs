/*
 * A MonoBehaviour whose only member is an empty Main method.
 */
using UnityEngine;

using ChartboostSDK;

public class VideoRewardsChartboost : MonoBehaviour
{
	
	public void Main()
	{
	}
}
