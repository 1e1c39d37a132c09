using UnityEngine;

/// <summary>
/// The scenes as the host registers them, and the objects that live across scenes.
/// Each scene's builder lives in a file of its own beside this one.
/// </summary>
public static partial class Scenes {

	// Registers every scene with the host.
	public static void RegisterAll(){
		Host.RegisterScene( "ModeSelect", BuildModeSelect );
		Host.RegisterScene( "StageSelect000", BuildStageSelect );
		Host.RegisterScene( "Stage", BuildStage );
		Host.RegisterScene( "Endress", BuildEndress );
	}

	// The objects that live across scenes, made once before the first scene.
	public static void CreatePersistent(){
		Ui.Add< SaveData >( "SaveData", null );
		MainManager mainManager = Ui.Add< MainManager >( "MainManager", null );
		mainManager.messageWindow = Ui.Add< MessageWindow >( "MessageWindow", mainManager.transform );
		mainManager.messageWindow.label = Ui.Label( "Text", mainManager.messageWindow.transform, string.Empty );
		mainManager.messageWindow.gameObject.SetActive( false );
		Ui.Add< SceneManager2 >( "SceneManager2", null );
		BuildFacebookWindow();
	}
}
