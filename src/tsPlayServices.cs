/*
 * Contains only an empty Main method, so it does nothing.
 */
using UnityEngine;

using ChartboostSDK;

public class tsPlayServices : MonoBehaviour
{
	
	public void Main()
	{
	}
}
