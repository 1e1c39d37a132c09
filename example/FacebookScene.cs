/*
 * Builds the Facebook UI in code. BuildFacebookWindow makes one top-level FacebookWindow that
 * holds a friend list window and a confirm window for posting. Both start hidden, and a hidden
 * friend row is kept as a template. Scenes.CreatePersistent calls it before any scene loads.
 * BuildFacebookButtons, called from the mode select scene, adds Friends, Post and Logout buttons
 * that send to FacebookWindow.instance, and a SimpleFacebookManager under the scene's root filled
 * with the app's settings.
 */
using UnityEngine;

/// <summary>
/// The Facebook window that lives across scenes, and `ModeSelect`'s Facebook buttons and SimpleFacebookManager.
/// </summary>
public static partial class Scenes {

	static void BuildFacebookWindow(){
		FacebookWindow facebook = Ui.Add< FacebookWindow >( "FacebookWindow", null );
		GameObject target = facebook.gameObject;
		facebook.friendIconMaterialOriginal = new Material();

		// The friend list, with a friend's tag to copy.
		facebook.friendWindow = Ui.Add< MessageWindow >( "FriendWindow", facebook.transform );
		// One label serves both as the friend window's label and as friendWindowTitle.
		facebook.friendWindow.label = facebook.friendWindowTitle = Ui.Label( "Title", facebook.friendWindow.transform, "Facebook" );
		Ui.Button( "CloseFriendWindow", facebook.friendWindow.transform, facebook.friendWindow.gameObject, "Close" );
		FriendIndex friend = Ui.Add< FriendIndex >( "FriendIndex", facebook.friendWindow.transform );
		friend.transform.localPosition = new Vector3( 0, 200, 0 );
		friend.icon = Ui.Add< MeshRenderer >( "Icon", friend.transform );
		friend.userName = Ui.Label( "Name", friend.transform, string.Empty );
		// With a null target Ui.Button adds only the collider, so this invite button carries no
		// message here.
		friend.button = Ui.Button( "InviteButton", friend.transform, null, null );
		friend.buttonText = Ui.Label( "Text", friend.button.transform, Global.country == "JP" ? "招待" : "Invite" );
		friend.checkMark = Ui.Sprite( "CheckMark", friend.transform, "check" );
		friend.checkMark.gameObject.SetActive( false );
		// The row and its check mark start hidden; the row becomes friendIndexOriginal, the
		// template for the list.
		friend.gameObject.SetActive( false );
		facebook.friendIndexOriginal = friend;
		facebook.friendWindow.gameObject.SetActive( false );

		// The confirm window before posting.
		facebook.checkWindow = Ui.Add< MessageWindow >( "CheckWindow", facebook.transform );
		facebook.checkWindow.label = Ui.Label( "Text", facebook.checkWindow.transform, string.Empty );
		// Yes and No send their methods to the FacebookWindow object itself, not to the check
		// window.
		Ui.Button( "Yes", facebook.checkWindow.transform, target, "FacebookWindowYesButton" );
		Ui.Button( "No", facebook.checkWindow.transform, target, "FacebookWindowNoButton" );
		facebook.checkWindow.gameObject.SetActive( false );
	}

	public static void BuildFacebookButtons( Transform parent ){
		// FacebookWindow.instance is read here, so the persistent window must already be built;
		// Program.Main runs CreatePersistent before it loads the first scene.
		GameObject target = FacebookWindow.instance.gameObject;
		Ui.Label( "Label", Ui.Button( "FacebookFriends", parent, target, "OpenFriendWindow" ).transform, "Friends" );
		Ui.Label( "Label", Ui.Button( "FacebookPost", parent, target, "PostFacebook" ).transform, "Post" );
		Ui.Label( "Label", Ui.Button( "FacebookLogout", parent, target, "Logout" ).transform, "Logout" );

		SimpleFacebookManager manager = Ui.Add< SimpleFacebookManager >( "SimpleFacebookManager", parent );
		manager.appId = FacebookWindow.appId;
		manager.appSecret = "YOUR_FACEBOOK_APP_SECRET";
		manager.appLink = "http://applink.example/UK/S/app";
		manager.appPictureUrl = "http://images.example/img/hr_364.png";
		manager.appNameJp = "パズルゲーム";
		manager.appNameEn = "Puzzle game";
		manager.appDescriptionJp = "なぞってつなぐパズル";
		manager.appDescriptionEn = "Trace the board and match the colours.";
		// This is the same country test that picks the invite label's text.
		manager.isJapanese = Global.country == "JP";
		manager.friendIconMaterialOriginal = new Material();
	}
}
