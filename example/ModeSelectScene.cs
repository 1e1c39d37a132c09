using UnityEngine;

/// <summary>
/// The `ModeSelect` scene: buttons to the other scenes, the gift box and the Facebook buttons.
/// </summary>
public static partial class Scenes {

	static void BuildModeSelect(){
		Camera camera;
		Transform root = BuildRoot( out camera );
		BuildModeSelectButtons( root );
		BuildGiftWindow( root );
		BuildFacebookButtons( root );
	}
}
