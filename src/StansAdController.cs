/*
 * Declares an interstitial retry counter and an empty Main; nothing else runs.
 */
using UnityEngine;

using ChartboostSDK;

public class StansAdController : MonoBehaviour
{
	private int interstitialRetries = 0;


	public void Main()
	{
	}
}
