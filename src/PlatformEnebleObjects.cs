/*
 * Activates every GameObject in GO on Start when the Android flag is set. The iOS flag activates
 * nothing here; it is only used by the checks that log configuration errors.
 */
using UnityEngine;

public class PlatformEnebleObjects : MonoBehaviour
{
	public bool Android;
	public bool iOS;
	public GameObject[] GO;
	
	public virtual void Start()
	{
		checkPlatform();
		//error check
		if(iOS == true && Android == true) Debug.LogError("PlatformEnableObjects: Velg KUN 1 platform per script, ellers har det ingen funksjon!");
		// Logs an error when objects are listed but neither platform flag is set.
		if(iOS == false && Android == false && GO.Length > 0) Debug.LogError("PlatformEnableObjects: Har du glemt å sette en platform?");
	}
	
	public virtual void checkPlatform()
	{
		if(Android) enebleGameObjects();
	}
	
	public virtual void enebleGameObjects()
	{
		int i = 0;
		for(i = 0; i < GO.Length; i++)
		{
			GO[i].SetActive(true);
		}
	}
	
	public void Main()
	{
	}
}
