/*
 * Moves one Ludo pawn along a path of board fields built for its colour. initCharacter builds
 * playerPath from the name-sorted children of "Fields" and finds the home and start fields.
 * doMovePlayer or doMoveOnlinePlayer sets targetIndex and a Move or Jump state; Update then steps
 * the transform toward the next field each frame, and OnTriggerEnter updates currentIndex as field
 * colliders are entered. On reaching the target, the pawn knocks out an opponent there, writes
 * itself into the field's FieldStatus, and tells the LudoGame object the turn is over. Every pawn
 * reads and writes the shared FieldStatus fieldColor and objectOnField, and a currentIndex of -1
 * means the pawn is at home.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class characterController : MonoBehaviour
{
	/// <summary>
	/// Seconds doMovePlayer waits between starting the attack animation and sending iAmDead to the
	/// victim.
	/// </summary>
	private float attackDelay = 0.2f;
	public int pawnId;

	private float moveSpeed = 4;
	private float turnSpeed = 5;

	public fieldColorEnum playerColor;
	public playerStateEnum playerState;
	public playerStatusEnum playerStatus;

	public Transform[] homeField;
	public Transform startField;
	public Transform[] playerPath;



	/// <summary>
	/// Index into playerPath of the last field entered, or -1 while at home; targetIndex is where
	/// the current move ends.
	/// </summary>
	public int currentIndex;
	public int targetIndex;

	/// <summary>
	/// Selects a homeField slot; in Update a jump runs 1.5x faster for slot 1 and 2x for slots 2
	/// and up.
	/// </summary>
	public int myHomeID;

	/// <summary>
	/// Lift added to each field position so the model stands on top of the field.
	/// </summary>
	private Vector3 characterAdjust = new Vector3(0, 0.12f, 0);

	private bool footStepPlaying;
	private Transform moveToField;
	private Vector3 moveDirection = Vector3.zero;
	private Vector3 rotDirection = Vector3.zero;

	public GameObject deadPrefab;

	public GameObject animationGO;

	public void Update()
	{
		//movement animation
		if(playerState == playerStateEnum.Move || playerState == playerStateEnum.Jump)
		{
			// With currentIndex -1 the first branch aims at playerPath[0], so leaving home heads
			// for the first path field; on the last field the pawn holds that field.
			bool execTranslate = false;
			if (currentIndex < playerPath.Length - 1) {
				moveToField = playerPath [currentIndex + 1];
				execTranslate = true;
			} else if (currentIndex == playerPath.Length - 1) {
				moveToField = playerPath [currentIndex];
				execTranslate = true;
			}

			if(execTranslate)
			{
				float speed = moveSpeed;
				if(playerState == playerStateEnum.Jump)
				{
					if(myHomeID == 1)
						speed *= 1.5f;
					if(myHomeID >= 2)
						speed *= 2f;
				}

				// MoveTowards caps each step at speed times frame time, e.g. 4 units/s at 60 fps
				// gives about 0.067 per frame, so the pawn never overshoots the field.
				moveDirection = Vector3.MoveTowards(this.transform.position, moveToField.position + characterAdjust, speed * Time.deltaTime);
				rotDirection = Vector3.RotateTowards(this.transform.forward, moveToField.forward, turnSpeed * Time.deltaTime, 0);
				this.transform.position = moveDirection;
				this.transform.rotation = Quaternion.LookRotation(rotDirection);
			}

		}
	}

	/// <summary>
	/// Unity runs this trigger callback as a coroutine, which lets the turn-over wait below;
	/// currentIndex becomes the path entry whose name matches the collider, with the last match
	/// winning.
	/// </summary>
	public System.Collections.IEnumerator OnTriggerEnter(Collider other)
	{
		//Reached Player Field, turn over
		for (int i = 0; i < playerPath.Length; i++)
		{
			if (other.name == playerPath[i].name)
				currentIndex = i;
		}
		// Only the field that ends the move finishes the turn; fields passed on the way only make
		// the next occupant dodge.
		if (currentIndex == targetIndex && (playerState == playerStateEnum.Move || playerState == playerStateEnum.Jump))
		{


			// Checked before this pawn overwrites the field, because the test reads the previous
			// occupant's colour.
			bool otherPlayerHit = this.isOtherPlayerHit();
			this.playerState = playerStateEnum.Idle;
			if (this.footStepPlaying)
				AudioController.Stop("footsteps");


			animationController AC = animationGO.GetComponent (typeof(animationController)) as animationController;
			AC.resetMoveId ();

		

			(playerPath[targetIndex].GetComponent (typeof(FieldStatus)) as FieldStatus).fieldColor = this.playerColor;
			(playerPath[targetIndex].GetComponent (typeof(FieldStatus)) as FieldStatus).objectOnField = this.gameObject;


			// The 3 second wait lets the victim's death and flight home play out before the next
			// turn starts.
			if (otherPlayerHit)
				yield return new WaitForSeconds (3);

			LudoGame  ludoGame = (GameObject.Find ("LudoGame").GetComponent(typeof(LudoGame)) as LudoGame);
			
			// Local and online play send different turn-over messages to the same LudoGame object.
			if(ludoGame.playMode == "Local")
				GameObject.Find ("LudoGame").SendMessage ("playerTurnOver");
			else
				GameObject.Find ("LudoGame").SendMessage ("playerTurnOverOnline");

			Debug.Log("currentIndex: " +  currentIndex + " - playerPath.Length: " +  playerPath.Length);
			if (currentIndex == playerPath.Length-1)
				AC.jumpTrigger = true;
		}
		//checkDodge
		else 
			this.checkDodgeNeeded();
	}

	public void OnTriggerExit(Collider other)
	{}



	//Field Action (hit/goIn/goHome/attack)
	public bool isOtherPlayerHit()
	{
		bool hit = false;
		// A field of another colour is occupied by an opponent. Goal fields are excluded so several
		// pawns can share them, and an own-colour pawn is spared as in doMovePlayer.
		if((playerPath[targetIndex].GetComponent(typeof(FieldStatus)) as FieldStatus).fieldColor != fieldColorEnum.Neutral && (playerPath[targetIndex].GetComponent(typeof(FieldStatus)) as FieldStatus).fieldColor != this.playerColor && (playerPath[targetIndex].GetComponent(typeof(FieldStatus)) as FieldStatus).fieldType != fieldTypeEnum.Goal){
			// SendMessage starts the occupant's iAmDead, so its field is cleared before this pawn
			// records itself there.
			GameObject oppPlayer = (playerPath[targetIndex].GetComponent(typeof(FieldStatus)) as FieldStatus).objectOnField;
			oppPlayer.SendMessage ("iAmDead");
			hit = true;
		}
		return hit;
	}

	public System.Collections.IEnumerator iAmDead()
	{
		// The effect spawns at this pawn's own targetIndex field, which equals currentIndex once
		// its last move has ended.
		clearField(currentIndex);

		Instantiate(deadPrefab,playerPath[targetIndex].position,Quaternion.identity);
		AudioController.Play("charTaken");
		yield return new WaitForSeconds(0.6f);

		// Lifts the pawn to height 7 over 1.2 s, then iTween calls goHome on this object.
		iTween.MoveTo(this.gameObject, new Hashtable { { "y", 7 }, { "time", 1.2f }, { "easetype", "easeInCubic" }, { "oncomplete", "goHome" }, { "oncompletetarget", this.gameObject } });
	}

	/// <summary>
	/// Looks only at the next field and only while two or more fields remain, e.g. current 3 and
	/// target 6 checks field 4, so the landing field never dodges; an occupied field has a
	/// non-Neutral colour.
	/// </summary>
	public void checkDodgeNeeded()
	{
		if((currentIndex < (targetIndex-1))){

			if((playerPath[currentIndex+1].GetComponent(typeof(FieldStatus)) as FieldStatus).fieldColor != fieldColorEnum.Neutral){
				GameObject characterOnField = (playerPath[currentIndex+1].GetComponent(typeof(FieldStatus)) as FieldStatus).objectOnField;

				animationController aC= characterOnField.transform.GetChild(5).GetComponent(typeof(animationController)) as animationController;

				aC.dodgeTrigger = true;
			}
		}
	}

	public System.Collections.IEnumerator doMovePlayer(int diceRoll)
	{
		// Rolls that would pass the path end are ignored, e.g. on a 10-field path from index 7
		// only rolls up to 2 are accepted.
		if (diceRoll <= ((playerPath.Length - currentIndex) - 1))
		{
			// Leaving home with a 6 lands only on playerPath[0]: -1 plus 1 gives targetIndex 0.
			if (currentIndex == -1 && diceRoll == 6)
			{
				diceRoll = 1;
			}
			targetIndex = currentIndex + diceRoll;

			// In online play the move is sent to the room as pawnId and targetIndex joined by "|".
			if((GameObject.Find("LudoGame").GetComponent(typeof(LudoGame)) as LudoGame).playMode == "Online")
				ServerRoom.RoomMessage (OnlinePlay.myRoomId,"moveplayerpawn",pawnId+"|"+targetIndex);

			Debug.Log("MOVE SEND: pawnId=" + pawnId + " , targetIndex=" + targetIndex);


			if (currentIndex == -1)
			{


				animationController AC = animationGO.GetComponent (typeof(animationController)) as animationController;
				AC.jumpTrigger = true;
				playerState = playerStateEnum.Jump;
	
			}
			else
			{
				// The victim's iAmDead frees the field at once, so isOtherPlayerHit finds nothing
				// there on arrival.
				if((playerPath[targetIndex].GetComponent(typeof(FieldStatus)) as FieldStatus).objectOnField != null && (playerPath[targetIndex].GetComponent(typeof(FieldStatus)) as FieldStatus).fieldColor != playerColor){

					//attackAnimation

					animationController AC = animationGO.GetComponent (typeof(animationController)) as animationController;
					AC.attackTrigger = true;
					yield return new WaitForSeconds(this.attackDelay);


					GameObject victim = (playerPath[targetIndex].GetComponent(typeof(FieldStatus)) as FieldStatus).objectOnField;
					victim.SendMessage ("iAmDead");

					yield return new WaitForSeconds(1.5f);
				}else
				{
					int howManyPlayerMustDodge = this.getHowManyMustDodge();

					//SET ANIMATION
					if(diceRoll == 1)
						(animationGO.GetComponent( typeof(animationController)) as animationController).setMoveId(1);
					//skip animation
					if(diceRoll == 6)
						 (animationGO.GetComponent( typeof(animationController)) as animationController).setMoveId(2);
				}

				// The footstep sound started here is stopped in OnTriggerEnter on arrival; the old
				// field is freed as the pawn leaves.
				this.checkDodgeNeeded();

				playerState = playerStateEnum.Move;
				playMoveSound(diceRoll);
				clearField(currentIndex);
			}
		}
	}

	/// <summary>
	/// Applies a move received as a path index: it has no attack step, and moveDiff is the
	/// distance, which picks the same move animations as a dice roll.
	/// </summary>
	public void doMoveOnlinePlayer(int target)
	{
		targetIndex = target;
		this.checkDodgeNeeded();

		if (currentIndex == -1)
		{
			animationController AC = animationGO.GetComponent (typeof(animationController)) as animationController;
			AC.jumpTrigger = true;
			playerState = playerStateEnum.Jump;
		}
		else
		{
			int moveDiff = targetIndex - currentIndex;
			playerState = playerStateEnum.Move;
			playMoveSound(moveDiff);
			clearField(currentIndex);
			Debug.Log(	"MOVE RECEIVED (doMoveOnlinePlayer) targetIndex=" + targetIndex + " , currentIndex=" + currentIndex + " , movePositions" + moveDiff);
			int howManyPlayerMustDodge = this.getHowManyMustDodge();

			//SET ANIMATION
				if(moveDiff == 1)
				(animationGO.GetComponent( typeof(animationController)) as animationController).setMoveId(1);
				//SkipAnimation
				if(moveDiff == 6)
				(animationGO.GetComponent( typeof(animationController)) as animationController).setMoveId(2);
		}
	}

	/// <summary>
	/// Counts occupied fields strictly between current and target, e.g. current 2 and target 6
	/// checks fields 3, 4 and 5.
	/// </summary>
	public int getHowManyMustDodge()
	{
		int dodgeNumber = 0;
		for(int i=currentIndex+1; i < targetIndex; i++)
		{
			if((playerPath[i].GetComponent(typeof(FieldStatus)) as FieldStatus).objectOnField != null)
				dodgeNumber++;
		}
		return dodgeNumber;
	}

	public void playMoveSound(int diceRoll)
	{
		AudioController.Play("footsteps");
		this.footStepPlaying = true;
	}

	/// <summary>
	/// Frees the field only if it still records this pawn and its colour, so a field already taken
	/// over keeps its new owner.
	/// </summary>
	public void clearField(int index)
	{
		if((playerPath[index].GetComponent(typeof(FieldStatus)) as FieldStatus).fieldColor == this.playerColor && (playerPath[index].GetComponent(typeof(FieldStatus)) as FieldStatus).objectOnField == this.gameObject){
			(playerPath[index].GetComponent(typeof(FieldStatus) ) as FieldStatus).fieldColor = fieldColorEnum.Neutral;
			(playerPath[index].GetComponent(typeof(FieldStatus) ) as FieldStatus).objectOnField = null;
		}
	}

	/// <summary>
	/// Called by iTween after the death flight and by setCharacterPosition with -1.
	/// </summary>
	public void goHome()
	{
		this.reset(false);
		this.transform.position = homeField[this.myHomeID].position + this.characterAdjust;

		iTween.MoveTo(this.gameObject, new Hashtable { { "position", this.homeField[this.myHomeID ].position + this.characterAdjust }, { "time", 1.2f }, { "easetype", "easeOutCubic" } });


		animationController AC = animationGO.GetComponent (typeof(animationController)) as animationController;
		AC.spawnTrigger = true;
	}

	/// <summary>
	/// hide true parks the pawn 100 units above its home slot, as initCharacter does, and false
	/// puts it 7 units above; child 1 is also raised to local height 100.
	/// </summary>
	public void reset(bool hide)
	{


		if(currentIndex > -1)
			clearField(currentIndex);
		currentIndex = -1;

		if(hide)
			this.transform.position = homeField[this.myHomeID ].position + new Vector3(0,100,0);
		else
			this.transform.position = homeField[this.myHomeID ].position + new Vector3(0,7,0);
		this.transform.rotation = Quaternion.LookRotation(homeField[this.myHomeID ].forward);
		playerStatus = playerStatusEnum.Inactive;
		playerState = playerStateEnum.Idle;

		int hideValue = 100;
		Vector3 hidePos = this.transform.GetChild(1).transform.localPosition;
		hidePos.y = hideValue;
		this.transform.GetChild(1).transform.localPosition = hidePos;
	}

	
	/// <summary>
	/// Places the pawn on a path index at once without animation and claims that field; -1 sends it
	/// home.
	/// </summary>
	public void setCharacterPosition(int pos)
	{
		// The field the pawn leaves is freed first, so it keeps no record of this pawn.
		if (currentIndex > -1)
			clearField(currentIndex);
		currentIndex = pos;
		targetIndex = currentIndex;

		if(currentIndex > -1){
			transform.position = playerPath[currentIndex].position + this.characterAdjust;
			this.transform.rotation = Quaternion.LookRotation(playerPath[currentIndex].forward);
			(playerPath[currentIndex].GetComponent(typeof(FieldStatus)) as FieldStatus).fieldColor = playerColor;
			(playerPath[currentIndex].GetComponent(typeof(FieldStatus)) as FieldStatus).objectOnField = this.gameObject;
		}else
			goHome();

		playerStatus = playerStatusEnum.Inactive;
		playerState = playerStateEnum.Idle;
	}

	//Initializing Character
	public int NameCompare (Transform a, Transform b)
	{
		return a.name.CompareTo (b.name);
	}

	public void initCharacter()
	{
		// Board order comes only from sorting the field names, so the field naming fixes the path
		// order.
		Transform fieldsTransform = GameObject.Find("Fields").transform;

		UnityScript.Lang.Array sortArray = new UnityScript.Lang.Array();
		UnityScript.Lang.Array pathArray = new UnityScript.Lang.Array();



		Transform[] fieldsArray = null;

		int i;

		for(i=0;i < fieldsTransform.childCount;i++)
			sortArray.Push(fieldsTransform.GetChild(i));
		sortArray.Sort((x, y) => NameCompare((Transform)x, (Transform)y));
		fieldsArray = sortArray.ToBuiltin(typeof(Transform)) as Transform[];


		//Create a Playerpath adappted from the fieldsarray
		int currPos = 0;
		// Finds this colour's Start field by gameBoardColor; if there are several, the last one
		// wins.
		for(i=0;i < fieldsArray.Length;i++){
			if((fieldsArray[i].GetComponent(typeof(FieldStatus)) as FieldStatus).gameBoardColor == this.playerColor)
				if((fieldsArray[i].GetComponent(typeof(FieldStatus)) as FieldStatus).fieldType == fieldTypeEnum.Start)
					currPos = i;
		}

		// Walks the board in a circle from the start field and collects the first 51 Normal or
		// Start fields, e.g. with start 40 of 60 it visits 40 to 59 and then 0 to 39.
		int subMove = 0;
		for(i=0;i <  fieldsArray.Length;i++){
			if(subMove < 51)
				if((fieldsArray[currPos].GetComponent(typeof(FieldStatus)) as FieldStatus).fieldType == fieldTypeEnum.Normal || (fieldsArray[currPos].GetComponent(typeof(FieldStatus)) as FieldStatus).fieldType == fieldTypeEnum.Start){
					pathArray.Push(fieldsArray[currPos]);
					subMove++;
				}
			currPos++;
			if(currPos >= fieldsArray.Length){
				currPos=0;
			}
		}

		// This colour's Safe and Goal fields are appended after the loop, in sorted-name order,
		// and end the path.
		for(i=0;i < fieldsArray.Length;i++)
			if((fieldsArray[i].GetComponent(typeof(FieldStatus)) as FieldStatus).gameBoardColor == this.playerColor)
				if((fieldsArray[i].GetComponent(typeof(FieldStatus)) as FieldStatus).fieldType == fieldTypeEnum.Safe || (fieldsArray[i].GetComponent(typeof(FieldStatus)) as FieldStatus).fieldType == fieldTypeEnum.Goal)
					pathArray.Push(fieldsArray[i]);
		playerPath = pathArray.ToBuiltin(typeof(Transform)) as Transform[];

		//Get starting and homefields
		int homeSlot = 0;
		// Home slots are matched by fieldColor rather than gameBoardColor.
		homeField = new Transform[4];

		for(i=0;i <  fieldsArray.Length;i++){
			if((fieldsArray[i].GetComponent(typeof(FieldStatus)) as FieldStatus).fieldColor == this.playerColor) {
				if ((fieldsArray[i].GetComponent(typeof(FieldStatus)) as FieldStatus).fieldType == fieldTypeEnum.Home) {
					homeField [homeSlot] = fieldsArray[i];

					homeSlot++;
				}

				if ((fieldsArray[i].GetComponent(typeof(FieldStatus)) as FieldStatus).fieldType == fieldTypeEnum.Start) {
					startField = fieldsArray[i];
				}
			}
		}

		//getPawnID
		string currName = this.gameObject.name;
		// The last character of the GameObject name is parsed as the pawn id, so that name must
		// end in a digit.
		pawnId = int.Parse( currName.Substring (currName.Length - 1, 1));
		reset (true);
	}
}
