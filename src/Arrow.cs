using UnityEngine;

/// <summary>
/// Empty behaviour; every method body is blank, so attaching it changes nothing at runtime.
/// </summary>
[System.Serializable]
public class Arrow : MonoBehaviour
{
	// Use this for initialization
	public virtual void Start()
	{
	}
	
	// Update is called once per frame
	public virtual void Update()
	{
	}
	
	public virtual void Main()
	{
	}
}
