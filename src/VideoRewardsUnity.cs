/*
 * A MonoBehaviour whose only member is an empty Main method.
 */
using UnityEngine;

public class VideoRewardsUnity : MonoBehaviour
{
	
	public void Main()
	{
	}
}
