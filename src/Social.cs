/*
 * Builds a share message on Start from the GameFunctions component on the object named
 * "GameFunctions" and shares it through NativeShare. Start must run before openNativeShare, which
 * needs the cached object and the message. Rate and more-games buttons pass the call on to
 * GameFunctions by SendMessage.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class Social : MonoBehaviour
{
	public Texture2D sharePic;
	private string socialMessage;
	private GameObject gameFunctions;
	public ShareMode shareMode = ShareMode.Text;
	
	public virtual void Start()
	{
		gameFunctions = GameObject.Find("GameFunctions");
		// With androidID "com.example.game" this gives the Play Store details URL ending in
		// "id=com.example.game"; a non-empty bitly field replaces either URL on the next lines.
		string androidUrl = "https://play.google.com/store/apps/details?id=" + (gameFunctions.GetComponent(typeof(GameFunctions)) as GameFunctions).androidID;
		string iosUrl = "https://itunes.apple.com/app/id" + (gameFunctions.GetComponent(typeof(GameFunctions)) as GameFunctions).iTunesID;
		if((gameFunctions.GetComponent(typeof(GameFunctions)) as GameFunctions).bitlyAndroid != string.Empty) androidUrl = (gameFunctions.GetComponent(typeof(GameFunctions)) as GameFunctions).bitlyAndroid;
		if((gameFunctions.GetComponent(typeof(GameFunctions)) as GameFunctions).bitlyIOS != string.Empty) iosUrl = (gameFunctions.GetComponent(typeof(GameFunctions)) as GameFunctions).bitlyIOS;
		// The message holds the game name in quotes, a blank line, then one line each for the
		// Android and iPhone/iPad links.
		socialMessage = "Check out this game: '" + (gameFunctions.GetComponent(typeof(GameFunctions)) as GameFunctions).gameName + "'\n\n" + "Android: " + androidUrl + "\n" + "iPhone/iPad: " + iosUrl;
	}
	
	public virtual IEnumerator openNativeShare()
	{
		UnityEngine.Analytics.Analytics.CustomEvent("Share-PressedShareButton");

		NativeShare ns = new NativeShare();
		ns.SetSubject((gameFunctions.GetComponent(typeof(GameFunctions)) as GameFunctions).gameName + string.Empty);
		ns.SetText(socialMessage);
		ns.SetTitle((gameFunctions.GetComponent(typeof(GameFunctions)) as GameFunctions).gameName + string.Empty);
		
		
		if (this.shareMode == ShareMode.Text) {
			ns.Share();
		} else {  //send file instead
			// sharePic is copied into a new ARGB32 texture before PNG encoding; GetPixels needs
			// sharePic to be readable.
			Texture2D newTexture = new Texture2D(sharePic.width, sharePic.height, TextureFormat.ARGB32, false);
			newTexture.SetPixels(0,0, sharePic.width, sharePic.height, sharePic.GetPixels());
			newTexture.Apply();		
			byte[] bytes = newTexture.EncodeToPNG();
			// The copy is freed as soon as its bytes are encoded.
			Destroy(newTexture);
			
			string destination = Application.persistentDataPath + "/SharePicture.png";
			// Overwrites any earlier SharePicture.png in the persistent data folder.
			System.IO.File.WriteAllBytes(destination, bytes);
			// Waits half a second in scaled time after writing, before the file is attached and
			// the share sheet opens.
			yield return new WaitForSeconds(0.5f);
			
			ns.AddFile(destination, null);
			ns.Share();
		}
	}
	
	public virtual void rateButton()
	{
		// Looks up GameFunctions by name on each press instead of using the cached reference.
		GameObject.Find("GameFunctions").SendMessage("rateButtonPressed");
	}
	
	public virtual void moreGames()
	{
		GameObject.Find("GameFunctions").SendMessage("showOtherGames");
	}
	
	public void Main()
	{
	}
}
