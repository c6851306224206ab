/*
 * Contains just an empty Main method, so it does nothing.
 */
using UnityEngine;

public class VideoRewardsController : MonoBehaviour
{
	
	public void Main()
	{
	}
}
