using UnityEngine;

/// <summary>
/// One stage's icon, numbered by its name ("007" is stage 7). A stage not reached yet shows its
/// lock; a tap on a reached one makes it the current stage and opens the ready window.
/// </summary>
public class StageIcon : MonoBehaviour {

	public int stageIndex;

	public UISprite lockIcon;

	public UISprite sprite;

	public UILabel label;

	public StageSelectManager stageSelectManager;

	public void Init(){
		stageIndex = int.Parse( name );
		// Reached: a cleared stage or the next one to play, within the mode's stages.
		bool lockFlag = stageIndex > Mathf.Min( WorldManager.GetStageStarsCount() + 1, WorldManager.GetStageTotal() );
		lockIcon.gameObject.SetActive( lockFlag );
		sprite.gameObject.SetActive( !lockFlag );
		label.text = stageIndex.ToString();
	}

	void OnClick(){
		// A locked stage, or one whose lock is still being revealed, takes no tap.
		if( lockIcon.gameObject.activeSelf ){
			return;
		}
		WorldManager.SetStageNumber( stageIndex );
		stageSelectManager.OpenReadyWindow( stageIndex <= WorldManager.GetStageStarsCount() );
	}
}
