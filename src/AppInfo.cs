/*
 * Empty component whose Main method does nothing when called.
 */
using UnityEngine;

[System.Serializable]
public class AppInfo : MonoBehaviour
{
	public virtual void Main()
	{
	}
}
