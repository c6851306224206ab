/*
 * Captures a screenshot file as soon as the component awakes, activates the UI root on Start, and
 * passes share requests to openNativeShare on the object named tsFacebook.
 */
using UnityEngine;

public class SharingTS : MonoBehaviour
{
	public GameObject uiRoot;
	private string pathToImage;
	private Texture2D myTexture;
	private string screenshotFilename = "GamePic.png";
	
	public virtual void Awake()
	{
		Application.CaptureScreenshot(screenshotFilename);
	}
	
	public virtual void Start()
	{
		uiRoot.SetActive(true);
	}
	
	public virtual void share(string socialMessage)
	{
		GameObject tsFacebook = GameObject.Find("tsFacebook");
		tsFacebook.SendMessage("openNativeShare");
	}
	
	public void Main()
	{
	}
}
