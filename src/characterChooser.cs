/*
 * Builds and runs a character selection strip for a Ludo game. Awake creates one entry per
 * character in characterList, puts the character's model inside it and lays the entries out in a
 * row. updateCharacters then sets each entry's label, price and buttons from store and purchase
 * data. A button press runs chooseCharacterButtonPressed, which either applies the character or
 * opens a chain of requesters (coin trial, purchase, rewarded video). Each requester names a
 * method on this object as its callback, and those methods share characterChosenName and move
 * chooserPanel back into place.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Boo.Lang.Runtime;

[System.Serializable]
public partial class characterChooser : MonoBehaviour {
	/// <summary>
	/// Template copied once per character in Awake. It must carry UIButtonMessage and UILabel
	/// components and a child named "SelectCharacter", because the model is attached under that
	/// path.
	/// </summary>
	public GameObject selectCharacterPrefab;
	/// <summary>
	/// Placed at y 0 while the chooser is in use and moved to y -3000 while a requester or shop
	/// covers the screen.
	/// </summary>
	public GameObject chooserPanel;
	public GameObject haveCoinsPanel;
	public UILabel haveCoinsLabel;

	/// <summary>
	/// Holds the instantiated entries, indexed in the same order as characterList.characterPrefabs
	/// and characterNames.
	/// </summary>
	GameObject[] characters;
	/// <summary>
	/// Holds the name of the last pressed entry. The requester and video callbacks below read it,
	/// so they only make sense after chooseCharacterButtonPressed has run.
	/// </summary>
	string characterChosenName;
	int characterChosenPrice;
	public CharacterList characterList;

	public RuntimeAnimatorController animalAnimations;
	public Material secretMaterial;

	/// <summary>
	/// Starts the name as empty rather than null, so comparisons made before any press are plain
	/// string compares.
	/// </summary>
	public characterChooser(){
		characterChosenName = string.Empty;
	} 

		

	// Use this for initialization
	public virtual void Awake () {	
		// The array length comes from characterPrefabs, while the loop also reads characterNames
		// at the same indices. Both lists must therefore be at least this long.
		characters = new GameObject[characterList.characterPrefabs.Length];
		int px = 0;
		GameObject character = null;
		GameObject ovrAnimal = null;
		GameObject instAnimal = null;

		for(int i = 0; i<characterList.characterPrefabs.Length; i++) {
			character = (GameObject)GameObject.Instantiate(selectCharacterPrefab,Vector3.zero,Quaternion.identity);
			// The entry must be named before the GameObject.Find below, because that lookup builds
			// its path from this name.
			character.name = characterList.characterNames[i];
			characters[i] = character;
			character.transform.parent = base.transform;
			// Entries sit 240 units apart at y 140. Index 0 is at x 0, index 1 at 240 and index 2
			// at 480.
			character.transform.localPosition = new Vector3(px,140,0);
			character.transform.localEulerAngles = Vector3.zero;
			character.transform.localScale = Vector3.one;
			((UIButtonMessage)character.GetComponent(typeof(UIButtonMessage))).target = base.gameObject;
			((UILabel)character.GetComponent(typeof(UILabel))).text = getLangCharName(characterList.characterNames[i]);

			// The path only resolves if this component's object is reachable as "ScrollView-CMS",
			// since the entry was just parented to it.
			ovrAnimal = GameObject.Find("ScrollView-CMS/"+character.name+"/SelectCharacter");
			instAnimal = NGUITools.AddChild(ovrAnimal, characterList.characterPrefabs[i]);
			NGUITools.SetChildLayer(instAnimal.transform, LayerMask.NameToLayer("NGUI"));
			((Animator)instAnimal.GetComponent(typeof(Animator))).runtimeAnimatorController = animalAnimations;
			// The added component sets no fields here.
			instAnimal.AddComponent(typeof(animationControllerCharChooser));
			px += 240;
			// Stores the model's first child material in characterList.originalMaterial at the
			// same index. updateCharacters later swaps a material at that same child depth for
			// secretMaterial.
			characterList.originalMaterial[i] = ((Renderer)instAnimal.transform.GetChild(0).GetComponent(typeof(Renderer))).material;
		}

		((UIScrollView)GetComponent(typeof(UIScrollView))).ResetPosition();
		// Runs after the scroll view is reset, so labels and buttons match purchase state from the
		// first frame.
		updateCharacters();
	}

	
	/// <summary>
	/// Builds a localization term from the name, then translates it. For example, "Red Fox" becomes
	/// "CHARNAME_RED_FOX" before lookup.
	/// </summary>
	public virtual string getLangCharName (string charName){
		string s = charName;
		s = s.ToUpper();
		s = "CHARNAME_" + s.Replace(" ","_");
		s = I2.Loc.LocalizationManager.GetTermTranslation(s);
		return s;
	}	
	

	/// <summary>
	/// Looks up the store item by the stripped name alone, for example "redfox", without the bundle
	/// prefix used in updateCharacters and buyCharacter. The price is the first virtual price
	/// entry. Requirements count as met when req.entry is empty.
	/// </summary>
	public virtual Hashtable getVirtualItemData (string charName){
		string productID = stripCharacterName(charName);
		SIS.IAPObject iap = SIS.IAPManager.GetIAPObject(productID);
        int price = iap.virtualPrice[0].amount;
		bool purchased = SIS.DBManager.isPurchased(productID);
		SIS.IAPRequirement req = iap.req;

		bool requirements = true;
		if (req.entry != string.Empty){
			requirements = SIS.DBManager.isRequirementMet(req);
		}
		
		Hashtable dataHash = new Hashtable();
		dataHash.Add("price",price);
		dataHash.Add("purchased",purchased);
		dataHash.Add("requirements",requirements);
		return dataHash;
	}

	/// <summary>
	/// Refreshes entries and coins, then points the tutorial arrow. The first tutorial character
	/// gets the arrow at tutor step 4, the second at step 8, and both arrows are cleared at any
	/// other step.
	/// </summary>
	public virtual void updateData (){		
		updateCharacters();
		showHaveCoins();
		string tut5Char = ((Tutorial)GameObject.Find("Tutorial").GetComponent(typeof(Tutorial))).tutorialChooseCharacters[0];
		string tut9Char = ((Tutorial)GameObject.Find("Tutorial").GetComponent(typeof(Tutorial))).tutorialChooseCharacters[1];
		int tut5CharId = characterNameToId(tut5Char);
		if (Tutorial.tutor == 4){
			((TutorialSelectCharacter)characters[tut5CharId].GetComponent(typeof(TutorialSelectCharacter))).showArrow(true);
		}
		else{
			((TutorialSelectCharacter)characters[tut5CharId].GetComponent(typeof(TutorialSelectCharacter))).showArrow(false);
		}
		// Reuses tut5CharId to hold the second tutorial character's index.
		tut5CharId = characterNameToId(tut9Char);
		if (Tutorial.tutor == 8){
			((TutorialSelectCharacter)characters[tut5CharId].GetComponent(typeof(TutorialSelectCharacter))).showArrow(true);
		}
		else{
			((TutorialSelectCharacter)characters[tut5CharId].GetComponent(typeof(TutorialSelectCharacter))).showArrow(false);
		}
		
		// Only at these two steps is the scrollbar moved to bring the arrowed entry into view.
		if (Tutorial.tutor == 4 || Tutorial.tutor == 8){
			int findId;
			if (Tutorial.tutor == 4){
				findId = characterNameToId(tut5Char);
			}
			else{
				findId = characterNameToId(tut9Char);
			}			
			float scrollValue = characterList.characterPrefabs.Length-2;
			// Maps the target index onto the scrollbar range 0..1 over Length-2 steps. Example: 10
			// characters gives scrollValue = 8, so index 4 scrolls to 4*100/800 = 0.5; an index of
			// Length-1 gives a value above 1.
			scrollValue = findId*100 / (scrollValue*100);
			((UIScrollBar)GameObject.Find("Panel-CharacterChooser/ScrollBar-CMS").GetComponent(typeof(UIScrollBar))).value = scrollValue;
		}
	}
	
	/// <summary>
	/// Scans every entry without stopping early. With duplicate names it returns the last match,
	/// and with no match it returns 0, so an unknown name resolves to the first character.
	/// </summary>
	public virtual int characterNameToId (string findName){
		int i;
		int charId = 0;
		for (i = 0; i < characterList.characterPrefabs.Length; i++) {
		    if (findName == characterList.characterNames[i] ){
				charId = i;
			}
		}
		return charId;
	}

	/// <summary>
	/// Lowercases and removes spaces only, so "Red Fox" becomes "redfox". Other punctuation is
	/// kept.
	/// </summary>
	public virtual string stripCharacterName (string charName){
		string s = charName.ToLower();
		s = s.Replace(" ",string.Empty);
		return s;
	}

	/// <summary>
	/// The whole refresh is skipped when SIS.DBManager has no instance. In that case labels keep
	/// whatever Awake set.
	/// </summary>
	public virtual void updateCharacters (){		
		if (SIS.DBManager.GetInstance()){			
			GameObject labelPrice = null;
			GameObject btnUnlockOvr = null;
			GameObject btnLockOvr = null;
			GameObject btnOutfitOvr = null;
			string bundleId = ((GameFunctions)GameObject.Find("GameFunctions").GetComponent(typeof(GameFunctions))).bundleIdentifier;
			
			for (int i = 0; i < characterList.characterPrefabs.Length; i++) {
				string charName = characterList.characterNames[i];
				string charNameStrip = stripCharacterName(charName);
				// This text is shown as the price whenever the store returns no product for the
				// ID.
				string localPrice = "1";
				// Store product IDs are the bundle identifier plus the stripped name, for example
				// bundleId + ".redfox".
				UnityEngine.Purchasing.Product prod = SIS.IAPManager.controller.products.WithID(bundleId+"." + charNameStrip);
				if (!RuntimeServices.EqualityOperator(prod, null)){
					localPrice = prod.metadata.localizedPriceString;
				}
				
				// The title falls back to the localized name and is then overwritten with the
				// "SECRET" term for secret-locked characters.
				GameObject toggle1 = GameObject.Find("ScrollView-CMS/"+charName);
				((UILabel)toggle1.GetComponent(typeof(UILabel))).text = getLangCharName(characterList.characterNames[i]);
				if (characterList.secretLocked[i]){
					((UILabel)toggle1.GetComponent(typeof(UILabel))).text = I2.Loc.LocalizationManager.GetTermTranslation("SECRET");
				}
				
				// From here toggle1 refers to the price box, not the entry title.
				toggle1 = GameObject.Find("ScrollView-CMS/"+charName+"/Price");
				labelPrice = GameObject.Find("ScrollView-CMS/"+charName+"/Price/Label-Price");
				btnUnlockOvr = GameObject.Find("ScrollView-CMS/"+charName+"/Unlock");
				btnLockOvr = GameObject.Find("ScrollView-CMS/"+charName+"/Lock");
				btnOutfitOvr = GameObject.Find("ScrollView-CMS/"+charName+"/Outfit");
			
				// A purchased entry moves Unlock, Price and Lock to y -5000, brings Outfit to y 0
				// and clears the price text. Each child is touched only if it exists.
				if (SIS.DBManager.isPurchased(charNameStrip)){
					if (btnUnlockOvr != null){
						btnUnlockOvr.transform.localPosition = new Vector3(btnUnlockOvr.transform.localPosition.x, -5000, btnUnlockOvr.transform.localPosition.z);
					}
					if (labelPrice != null){
						((UILabel)labelPrice.GetComponent(typeof(UILabel))).text = string.Empty; 
					}
					if (toggle1 != null){
						toggle1.transform.localPosition = new Vector3(toggle1.transform.localPosition.x, -5000, toggle1.transform.localPosition.z);
					}
					if (btnOutfitOvr != null){
						btnOutfitOvr.transform.localPosition = new Vector3(btnOutfitOvr.transform.localPosition.x, 0, btnOutfitOvr.transform.localPosition.z);
					}	
					if (btnLockOvr != null){
						btnLockOvr.transform.localPosition = new Vector3(btnLockOvr.transform.localPosition.x, -5000, btnLockOvr.transform.localPosition.z);
					}				
				}
				else{
					// An entry that is not purchased shows Unlock, Price and Lock at y 0 with the
					// store price, and moves Outfit to y -5000.
					if (btnUnlockOvr != null){
						btnUnlockOvr.transform.localPosition = new Vector3(btnUnlockOvr.transform.localPosition.x, 0, btnUnlockOvr.transform.localPosition.z);
					}
					if (labelPrice != null){
						((UILabel)labelPrice.GetComponent(typeof(UILabel))).text =  string.Empty+localPrice;

					}
					if (toggle1 != null){
						toggle1.transform.localPosition = new Vector3(toggle1.transform.localPosition.x, 0, toggle1.transform.localPosition.z);
					}
					if (btnLockOvr != null){
						btnLockOvr.transform.localPosition = new Vector3(btnLockOvr.transform.localPosition.x, 0, btnLockOvr.transform.localPosition.z);
					}
					if (btnOutfitOvr != null){
						btnOutfitOvr.transform.localPosition = new Vector3(btnOutfitOvr.transform.localPosition.x, -5000, btnOutfitOvr.transform.localPosition.z);
					}
					// A secret lock overrides the unpurchased layout above. Unlock, Price and Lock
					// move back to -5000, the price reads "?????", and the model gets
					// secretMaterial.
					if (characterList.secretLocked[i]){
						if (btnUnlockOvr != null) {
							btnUnlockOvr.transform.localPosition = new Vector3(btnUnlockOvr.transform.localPosition.x, -5000, btnUnlockOvr.transform.localPosition.z);
						}
						if (labelPrice != null){
							((UILabel)labelPrice.GetComponent(typeof(UILabel))).text = "?????";
						}
						if (toggle1 != null){
							toggle1.transform.localPosition = new Vector3(toggle1.transform.localPosition.x, -5000, toggle1.transform.localPosition.z);
						}
						// Unlike the lookups above, this one is not null-checked. Every
						// secret-locked entry must have its SelectCharacter child.
						toggle1 = GameObject.Find("ScrollView-CMS/"+charName+"/SelectCharacter");
						((Renderer)toggle1.transform.GetChild(0).GetChild(0).GetComponent(typeof(Renderer))).material = secretMaterial;
						
						if (btnLockOvr != null){
							btnLockOvr.transform.localPosition = new Vector3(btnLockOvr.transform.localPosition.x, -5000, btnLockOvr.transform.localPosition.z);
						}
					}
				}
			}
			// Hats are refreshed only when DBManager exists, because the call is inside the same
			// guard.
			updateSantaHats();	
		}		
	}

	public virtual void updateSantaHats (){
		// Each chooser entry holds its model under "SelectCharacter"; the model's child "SantaHat"
		// is shown only while the Christmas options are on (the stored choice, before
		// ChristmasSettings has read it).
		ChristmasSettings christmas = (ChristmasSettings)((guiController)GameObject.Find("LudoGame").GetComponent(typeof(guiController))).inGamePanels.GetComponent(typeof(ChristmasSettings));
		// With masterEnable off, show stays false whatever is stored. With it on, a stored value
		// of 1 or any other number decides.
		bool show = christmas.masterEnable && christmas.enableSantaHat;
		if (christmas.masterEnable && PlayerPrefs.HasKey("christmasSantaHat")){
			show = PlayerPrefs.GetInt("christmasSantaHat") == 1;
		}
		// Searches a fixed depth: entry, then its "SelectCharacter" child, then each model, then
		// that model's direct children named "SantaHat".
		for (int i = 0; i < characters.Length; i++) {
			Transform entry = characters[i].transform;
			for (int j = 0; j < entry.childCount; j++) {
				if (entry.GetChild(j).name != "SelectCharacter"){
					continue;
				}
				for (int m = 0; m < entry.GetChild(j).childCount; m++) {
					Transform model = entry.GetChild(j).GetChild(m);
					for (int k = 0; k < model.childCount; k++) {
						if (model.GetChild(k).name == "SantaHat"){
							model.GetChild(k).gameObject.SetActive(show);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Called by each entry's UIButtonMessage with the entry itself, whose name is the character
	/// name set in Awake.
	/// </summary>
	public virtual void chooseCharacterButtonPressed (GameObject obj){		
		string tut5Char = ((Tutorial)GameObject.Find("Tutorial").GetComponent(typeof(Tutorial))).tutorialChooseCharacters[0];
		string tut9Char = ((Tutorial)GameObject.Find("Tutorial").GetComponent(typeof(Tutorial))).tutorialChooseCharacters[1];
		characterChosenName = obj.name;	
		// Tutor step 99 allows any character. Steps 4 and 8 accept only their own tutorial
		// character, and any other press at other steps does nothing.
		if ((Tutorial.tutor == 99)||(characterChosenName == tut5Char && Tutorial.tutor == 4) || (characterChosenName == tut9Char && Tutorial.tutor == 8)){
			Hashtable dataValues = getVirtualItemData(characterChosenName);		
			characterChosenPrice = RuntimeServices.UnboxInt32(dataValues["price"]);
			AudioController.Play("selectChar");	
			int curPlayer = ((guiController)GameObject.Find("LudoGame").GetComponent(typeof(guiController))).pSettingsSelectedPlayer;
			// tryCharPaid is tracked per player slot. Once set, the slot can use characters it has
			// not bought.
			bool charRewarded = ((LudoGame)GameObject.Find("LudoGame").GetComponent(typeof(LudoGame))).tryCharPaid[curPlayer];	
			if (Convert.ToBoolean(dataValues["purchased"]) || charRewarded){
				if (((LudoGame)GameObject.Find("LudoGame").GetComponent(typeof(LudoGame))).playMode == "Online"){
					((guiController)GameObject.Find("LudoGame").GetComponent(typeof(guiController))).onlineSettingsSetCharacter(characterChosenName);
				}
				else{
					((guiController)GameObject.Find("LudoGame").GetComponent(typeof(guiController))).setCharacter(characterChosenName,false);
					// The same-character warning is only checked offline.
					checkSameCharacterAsOtherPlayer();
				}		
				haveCoinsPanel.SetActive(false);
			}
			else{
				//Show shop or other opportunities to get the coins!
				int charID = characterNameToId(characterChosenName);
				Hashtable varHash = null;
				// A secret-locked character cannot be tried. The player gets an info requester
				// that calls back secretInfoDone.
				if (!characterList.secretLocked[charID]){
					// A trial costs 100 coins; the price from getVirtualItemData is not used here.
					if (SIS.DBManager.GetFunds("Coins") >= 100){
						// Coins are spent through CoinHandler by message. The slot is marked paid
						// before the character is applied.
						GameObject.Find("CoinHandler").SendMessage("useCoins",100);
						((LudoGame)GameObject.Find("LudoGame").GetComponent(typeof(LudoGame))).tryCharPaid[curPlayer] = true;
						int yposition = 0;
						chooserPanel.transform.localPosition = new Vector3(chooserPanel.transform.localPosition.x,yposition,chooserPanel.transform.localPosition.z);
						haveCoinsPanel.SetActive(false);

						if (((LudoGame)GameObject.Find("LudoGame").GetComponent(typeof(LudoGame))).playMode == "Online"){
							((guiController)GameObject.Find("LudoGame").GetComponent(typeof(guiController))).onlineSettingsSetCharacter(characterChosenName);
						}
						else{
							((guiController)GameObject.Find("LudoGame").GetComponent(typeof(guiController))).setCharacter(characterChosenName,false);
						}
					}
					else{						
						// With fewer than 100 coins the chooser moves away and the buy-all panel
						// opens. That panel reports back through isCharacterPurchased on this
						// object.
						int yposition = -3000;
						chooserPanel.transform.localPosition = new Vector3(chooserPanel.transform.localPosition.x,yposition,chooserPanel.transform.localPosition.z);
						varHash = new Hashtable{ 
		        		    {"charName",characterChosenName}, 
		        		    {"callFrom","CharacterChooser"}, 
		        		    {"Go",base.gameObject}, 
		        		    {"Func","isCharacterPurchased"}
		        		};
						GameObject.Find("Panel-BuyAllCharacters").SendMessage("open", varHash);
					}
				}
				else{					
					varHash = new Hashtable{
	        		    {"Info",I2.Loc.LocalizationManager.GetTermTranslation("SECRET_INFO")}, 
	        		    {"Go",base.gameObject}, 
	        		    {"Func","secretInfoDone"}
	        		};
					GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", varHash);
					
					int yposition = -3000;
					chooserPanel.transform.localPosition = new Vector3(chooserPanel.transform.localPosition.x,yposition,chooserPanel.transform.localPosition.z);
				}
			}
		}		
		// The tutorial advances after a matching press, whichever purchase branch ran.
		if ((characterChosenName == tut5Char && Tutorial.tutor == 4) || (characterChosenName == tut9Char && Tutorial.tutor == 8)){
			GameObject.Find("Tutorial").SendMessage("doTutorial");
		}
	}
	
	/// <summary>
	/// Sends the full store product ID to CharacterIAPController and logs a "Character IAP Request"
	/// analytics event carrying the display name.
	/// </summary>
	public virtual void buyCharacter (string charName){		
		string bundleId = ((GameFunctions)GameObject.Find("GameFunctions").GetComponent(typeof(GameFunctions))).bundleIdentifier;
		string productID =  bundleId + "." + stripCharacterName(charName);
		GameObject.Find("CharacterIAPController").SendMessage("buyCharacter",productID);		
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters["Name"] = charName;
		UnityEngine.Analytics.Analytics.CustomEvent("Character IAP Request",parameters);
	}
	
	/// <summary>
	/// Requester callback. On yes it applies the chosen character, passing true to setCharacter
	/// offline. On no it waits 0.2 seconds before bringing the chooser back.
	/// </summary>
	public virtual IEnumerator isTryCharacterReadyToUse (bool yes){
		if (yes){
			haveCoinsPanel.SetActive(false);
			if (((LudoGame)GameObject.Find("LudoGame").GetComponent(typeof(LudoGame))).playMode == "Online"){
				((guiController)GameObject.Find("LudoGame").GetComponent(typeof(guiController))).onlineSettingsSetCharacter(characterChosenName);
			}
			else{
				((guiController)GameObject.Find("LudoGame").GetComponent(typeof(guiController))).setCharacter(characterChosenName,true);
			}	
		}
		else{
			
			yield return new WaitForSeconds(0.2f) ;
			int yposition = 0;
			chooserPanel.transform.localPosition = new Vector3(chooserPanel.transform.localPosition.x,yposition,chooserPanel.transform.localPosition.z);
		}
		yield break; 	
	}
	
	/// <summary>
	/// Buy-all callback. On yes the chooser returns after 0.2 seconds. On no a yes/no requester
	/// offers a rewarded video for this character and calls answerWillWatchVideoReward.
	/// </summary>
	public virtual IEnumerator isCharacterPurchased (bool yes){
		if (yes){
			yield return new WaitForSeconds(0.2f) ;	
			int yposition = 0;
			chooserPanel.transform.localPosition = new Vector3(chooserPanel.transform.localPosition.x,yposition,chooserPanel.transform.localPosition.z);
		}
		else{			
			Hashtable varHash = new Hashtable{ 
    		    {"Info",I2.Loc.LocalizationManager.GetTermTranslation("VIDEO_LOOKAT")+" '"+ getLangCharName(characterChosenName)+"'" }, 
    		    {"Go",base.gameObject}, 
    		    {"Func","answerWillWatchVideoReward"}
    		};
			GameObject.Find("Panel-RequesterYesNo").SendMessage("open", varHash);
		}
		yield break; 	
	}

	/// <summary>
	/// On yes the ads controller plays a rewarded video and reports to resultsFromVideoRewards. On
	/// no the chooser returns after 0.2 seconds.
	/// </summary>
	public virtual IEnumerator answerWillWatchVideoReward (bool yes){
		if (yes){
			Hashtable varHash = new Hashtable{ 
    		    {"Go",base.gameObject}, 
    		    {"Func","resultsFromVideoRewards"}
    		};
			GameObject.Find("GleyAdsController").SendMessage("showRewardedVideoJS", varHash);
		}	
		else{
			yield return new WaitForSeconds(0.2f) ;
			int yposition = 0;
			chooserPanel.transform.localPosition = new Vector3(chooserPanel.transform.localPosition.x,yposition,chooserPanel.transform.localPosition.z);
		}
		yield break;
	}
		
	/// <summary>
	/// A successful video grants the character for the current slot. A failed one shows an info box
	/// whose OK calls showCharacters.
	/// </summary>
	public virtual void resultsFromVideoRewards (bool success){
		if (success){
			characterPurchasedOrRewarded();
			
			int yposition = 0;
			chooserPanel.transform.localPosition = new Vector3(chooserPanel.transform.localPosition.x,yposition,chooserPanel.transform.localPosition.z);
		}
		else{
			Hashtable varHash = new Hashtable{
				{"Info",I2.Loc.LocalizationManager.GetTermTranslation("VIDEO_REWARD_FAILED")}, 
				{"Go",base.gameObject}, 
				{"Func","showCharacters"},
				{"Width",600},
				{"Height",400},
			};
			GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", varHash);
		}
	}
	
	/// <summary>
	/// Callback target that only restores the chooser panel to y 0.
	/// </summary>
	public virtual void showCharacters (){
		int yposition = 0;
		chooserPanel.transform.localPosition = new Vector3(chooserPanel.transform.localPosition.x,yposition,chooserPanel.transform.localPosition.z);		
	}	
	
	/// <summary>
	/// Offline, it marks the selected player's slot as paid, so a later press on the same slot
	/// passes the purchased-or-rewarded check, then applies the character. Online, only the online
	/// setter is called.
	/// </summary>
	public virtual void characterPurchasedOrRewarded (){
		if (((LudoGame)GameObject.Find("LudoGame").GetComponent(typeof(LudoGame))).playMode == "Online"){
			((guiController)GameObject.Find("LudoGame").GetComponent(typeof(guiController))).onlineSettingsSetCharacter(characterChosenName);
		}
		else{
			((LudoGame)GameObject.Find("LudoGame").GetComponent(typeof(LudoGame))).tryCharPaid[((guiController)GameObject.Find("LudoGame").GetComponent(typeof(guiController))).pSettingsSelectedPlayer] = true;
			((guiController)GameObject.Find("LudoGame").GetComponent(typeof(guiController))).setCharacter(characterChosenName,true);
		}	
	}
	
	/// <summary>
	/// On yes with at least 100 coins the character is applied without deducting coins here. With
	/// fewer coins the IAP shop opens and reports back through shopExit.
	/// </summary>
	public virtual void purchaseCharacterRequester (bool yesPressed){
		if(yesPressed){
			haveCoinsPanel.SetActive(false);
			int haveCoins = SIS.DBManager.GetFunds("Coins");
			if(haveCoins>=100){
				int yposition = 0;
				chooserPanel.transform.localPosition = new Vector3(chooserPanel.transform.localPosition.x,yposition,chooserPanel.transform.localPosition.z);
				
				if (((LudoGame)GameObject.Find("LudoGame").GetComponent(typeof(LudoGame))).playMode == "Online"){
					((guiController)GameObject.Find("LudoGame").GetComponent(typeof(guiController))).onlineSettingsSetCharacter(characterChosenName);
				}
				else{
					((guiController)GameObject.Find("LudoGame").GetComponent(typeof(guiController))).setCharacter(characterChosenName,true);
				}				
			}
			else{
				Hashtable varHash = new Hashtable{ 
        		    {"Go",base.gameObject}, 
        		    {"Func","shopExit"}
        		};
				GameObject.Find("Panel-IAP").SendMessage("showIAP",varHash);
			}
		}
		else{
			int yposition = 0;
			chooserPanel.transform.localPosition = new Vector3(chooserPanel.transform.localPosition.x,yposition,chooserPanel.transform.localPosition.z);
		}
	}

	/// <summary>
	/// Credits 500 coins, refreshes the coin display and stores "gift500coins" as 1 in player data.
	/// </summary>
	public virtual void giftInfoDone (){
		GameObject.Find("CoinHandler").SendMessage("addCoins",500);
		showHaveCoins();
		int yposition = 0;
		chooserPanel.transform.localPosition = new Vector3(chooserPanel.transform.localPosition.x,yposition,chooserPanel.transform.localPosition.z);
		SIS.DBManager.SetPlayerData("gift500coins", new SimpleJSON.JSONData(1));
	}

	/// <summary>
	/// Restores the chooser after the secret-character info box is closed.
	/// </summary>
	public virtual void secretInfoDone (){		
		int yposition = 0;
		chooserPanel.transform.localPosition = new Vector3(chooserPanel.transform.localPosition.x,yposition,chooserPanel.transform.localPosition.z);
	}

	/// <summary>
	/// Refreshes the coin count on return from the shop, because funds may have changed there.
	/// </summary>
	public virtual void shopExit(){
		int yposition = 0;
		chooserPanel.transform.localPosition = new Vector3(chooserPanel.transform.localPosition.x,yposition,chooserPanel.transform.localPosition.z);
		showHaveCoins();
	}

	/// <summary>
	/// The panel is only switched on when funds are above 0. With 0 coins it keeps whatever state
	/// it already had.
	/// </summary>
	public virtual void showHaveCoins (){
		int haveCoins = SIS.DBManager.GetFunds("Coins");
		if (haveCoins > 0){
			haveCoinsPanel.SetActive(true);
			haveCoinsLabel.text = string.Empty+SIS.DBManager.GetFunds("Coins");
		}	
	}

	/// <summary>
	/// Checks the four player slots other than the selected one. Each slot already holding the
	/// chosen name sends tweenPlayerBoxes false and opens the warning, so two matches open it
	/// twice.
	/// </summary>
	public virtual void checkSameCharacterAsOtherPlayer (){
		int i;
		GameObject gfObj = GameObject.Find("LudoGame");
		int curPlayer = ((guiController)gfObj.GetComponent(typeof(guiController))).pSettingsSelectedPlayer;
		for(i=0;i<4;i++){
			if (curPlayer != i && ((LudoGame)gfObj.GetComponent(typeof(LudoGame))).playerCharacterName[i] == characterChosenName){
				gfObj.SendMessage("tweenPlayerBoxes",false);
				GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", new Hashtable{ 
					{"Info",I2.Loc.LocalizationManager.GetTermTranslation("SAME_CHARACTER")}, 
					{"Go",gfObj}, 
					{"Func","tweenPlayerBoxesTrue"}
				});
			}
		}
	}
}
