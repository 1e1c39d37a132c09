/*
 * Animates a UI dog sprite through a small state machine: each ActionType indexes two parallel
 * delegate lists, a run action called once by SetActionType and an update action called every
 * frame. Start picks a per-scene handler from the loaded level name, and Update calls it before
 * the state's update. On stage select the dog glides to the current stage's icon and switches
 * between walking and idle; game scenes start it hidden in None.
 */
using UnityEngine;
using System.Collections.Generic;

public class Dog : MonoBehaviour {

	public static Dog instance;

	//ActionType
	public enum ActionType {
		None,
		Neutral,
		StageSelectNeutral,
		Walk,
		ComboAction,
	}

	/// <summary>
	/// Used as an index into actionRunList and actionUpdateList, so the enum order must match the
	/// list order in InitActionType.
	/// </summary>
	ActionType actionTypeValue = ActionType.Neutral;

	System.Action sceneUpdate;

	List< System.Action > actionRunList = new List< System.Action >();
	List< System.Action > actionUpdateList = new List< System.Action >();

	public UISprite sprite;
	public GameObject animationLayer;

	float animationTimer;

	int currentStage = -1;

	GameObject currentStageIcon;

	Vector3 movePosition;

	public Camera stageIconCamera;

	public ActionType actionType{
		get{ return actionTypeValue; }
		set{ SetActionType( value ); }
	}

	void Awake(){
		instance = this;
	}

	void Start () {
		InitActionType();

		switch( Application.loadedLevelName ){
		case "StageSelect000":
			InitStageSelect();
			break;
		case "Stage":
		case "Endress":
		case "Classic":
			InitGame();
			break;
		default:
			sceneUpdate = ActionDummy;
			break;
		}
	}

	
	void Update () {
		// Assigned in Start, which Unity runs before the first Update; unknown scenes get the
		// empty ActionDummy.
		sceneUpdate();
	
		actionUpdateList[ (int)actionTypeValue ]();
	}

	void InitActionType(){
		actionRunList = new List< System.Action >(){
			RunNone,
			RunNeutral,
			RunStageSelectNeutral,
			RunWalk,
			RunComboAction,
		};

		actionUpdateList = new List< System.Action >(){
			ActionDummy,
			UpdateNeutral,
			UpdateStageSelectNeutral,
			UpdateWalk,
			UpdateComboAction,
		};
	}

	public void SetActionType( ActionType actionType ){
		actionTypeValue = actionType;

		// Undoes what the previous state left, such as ComboAction's fade or None's shrink, before
		// the entry action runs.
		sprite.alpha = 1f;
		animationLayer.transform.localScale = Vector3.one;

		actionRunList[ (int)actionTypeValue ]();
	}

	void ActionDummy(){

	}

	void RunNone(){
		sprite.spriteName = "dog_1";
		// Hides the dog by near-zero scale instead of deactivating it, so Update keeps running.
		animationLayer.transform.localScale = Vector3.one * 0.00001f;
	}

	void RunNeutral(){
		animationTimer = 0f;
		sprite.spriteName = "dog_1";
	}

	void UpdateNeutral(){
		animationTimer += Time.deltaTime;
		// abs(sin) at 3 Hz peaks every 1/6 s, so the dog stretches up to 5% taller six times a
		// second.
		animationLayer.transform.localScale = new Vector3( 1f, 1f + 0.05f * Mathf.Abs(Mathf.Sin( animationTimer * Mathf.PI * 2 * 3f ) ), 1f );
	}

	void RunStageSelectNeutral(){
		animationTimer = 0f;
		sprite.spriteName = "frame_6_9";
	}

	void UpdateStageSelectNeutral(){
		animationTimer += Time.deltaTime;
		if( animationTimer > 1 ){
			animationTimer -= 1;
		}
		if( animationTimer > 0.6f ){
			sprite.spriteName = "frame_6_10";
		}else{
			sprite.spriteName = "frame_6_9";
		}
		animationLayer.transform.localScale = new Vector3( 1f, 1f + 0.05f * Mathf.Abs(Mathf.Sin( animationTimer * Mathf.PI * 2 * 1f ) ), 1f );
	}

	void RunWalk(){
		animationTimer = 0f;
		sprite.spriteName = "dog_7";
	}

	void UpdateWalk(){
		animationTimer += Time.deltaTime * 2f;
		if( animationTimer > 1 ){
			animationTimer -= 1;
		}
		if( animationTimer > 0.5f ){
			sprite.spriteName = "dog_3";
		}else{
			sprite.spriteName = "dog_7";
		}
	}

	void RunComboAction(){
		animationTimer = 0f;
		// Each combo advances dog_1, dog_2, dog_4, dog_6; any other frame gets a random dog_1 to
		// dog_7, since integer Random.Range excludes 8.
		switch( sprite.spriteName ){
		case "dog_1" :
			sprite.spriteName = "dog_2";
			iTween.MoveFrom( gameObject, iTween.Hash(
				"islocal", true,
				"position", gameObject.transform.localPosition + new Vector3( 200, -200, 0 ),
				"time", 0.7f,
				"easetype", iTween.EaseType.easeInOutBack
			));
			break;
		case "dog_2":
			sprite.spriteName = "dog_4";
			break;
		case "dog_4":
			sprite.spriteName = "dog_6";
			break;
		default:
			sprite.spriteName = "dog_" + Random.Range( 1, 8 );
			break;
		}
		iTween.ScaleFrom( gameObject, iTween.Hash(
			"islocal", true,
			"scale", new Vector3( 1.1f, 1.1f, 1 ),
			"time", 0.3f,
			"easetype", iTween.EaseType.easeInOutBack
		));
	}

	void UpdateComboAction(){
		animationTimer += Time.deltaTime;
		if( animationTimer > 2 ){
			// After 2 s the alpha drops 2 per second, fading out in about 0.5 s before switching
			// to None.
			sprite.alpha -= Time.deltaTime * 2;
		}

		if( sprite.alpha <= 0f ){
			SetActionType( ActionType.None );
		}
	}

	void InitStageSelect(){
		sceneUpdate = UpdateStageSelect;

		SetActionType( ActionType.StageSelectNeutral );

		transform.position = stageIconCamera.transform.position;
		transform.localPosition = new Vector3( transform.localPosition.x, transform.localPosition.y, 0 );
	}

	void UpdateStageSelect(){
		if( currentStage != WorldManager.GetStageNumber() ){
			currentStage = WorldManager.GetStageNumber();
			// The icon is looked up only when the stage number changes, by its three-digit name:
			// stage 7 finds "007".
			currentStageIcon = GameObject.Find( currentStage.ToString("000" ) );
		}

		if( currentStageIcon != null ){
			// Moves 10% of the remaining gap per frame, capped at 0.1 units: a gap of 3 moves 0.1,
			// a gap of 0.5 moves 0.05.
			movePosition = ( currentStageIcon.transform.position - transform.position ) * 0.1f;

			if( Vector3.Distance( Vector3.zero, movePosition ) > 0.1f ){
				movePosition = movePosition.normalized * 0.1f;
			}

			transform.position += movePosition;
			movePosition *= 0.8f;


			if( actionType == ActionType.StageSelectNeutral && Vector3.Distance( transform.position, currentStageIcon.transform.position ) > 0.01f ){
				SetActionType( ActionType.Walk );
			}

			if( actionType == ActionType.Walk && Vector3.Distance( transform.position, currentStageIcon.transform.position ) <= 0.01f ){
				SetActionType( ActionType.StageSelectNeutral );				
			}

			// Leftward motion keeps normal scale, otherwise x is mirrored; the action update runs
			// afterwards, so StageSelectNeutral's bounce overwrites this and only Walk keeps the
			// flip.
			animationLayer.transform.localScale = movePosition.x < 0 ? Vector3.one : new Vector3( -1f, 1f, 1f );
		}

	}

	void InitGame(){
		sceneUpdate = UpdateGame;

		SetActionType( ActionType.None );
	}

	void UpdateGame(){

	}

}
