/*
 * Tests the friend list, invite, post reward and manager login by first writing a user and a list
 * of friends to a temporary JSON file and pointing an environment variable at it. Each test then
 * starts the ModeSelect scene and drives it with TestHost commands, such as taps and frame counts.
 * It then checks window flags, friend rows and save data.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

// J5 and J6 with the Facebook stand-in's user and friends from a temporary file.
public class FacebookTests {

	/// <summary>
	/// With withUser false, the JSON has no user object, which the login-failure test relies on;
	/// every friend shares one picture file from the build output. The environment variable stays
	/// set for the rest of the process, so every test here sets it again.
	/// </summary>
	static void UseFacebookData( bool withUser, int friends ){
		string picture = Path.Combine( AppContext.BaseDirectory, "Facebook", "blank.png" );
		var people = Enumerable.Range( 1, friends ).Select( i => new { id = "f" + i, name = "Friend " + i, picture } ).ToArray();
		object data = withUser ? new { user = new { id = "me", name = "Me", picture }, friends = people } : new { friends = people };
		string file = Path.GetTempFileName();
		File.WriteAllText( file, JsonSerializer.Serialize( data ) );
		Environment.SetEnvironmentVariable( "FACEBOOK_STUB_DATA", file );
	}

	static FacebookWindow OpenFriends(){
		TestHost.Run( "tap FacebookFriends", "frames 10" );
		return FacebookWindow.instance;
	}

	[Fact]
	public void FriendsAreListedInvitedOnceAndThePostPaysOnce(){
		UseFacebookData( true, 2 );
		// A fresh prefs path, reused by the second Start, so the invite recorded in the first
		// session is read back there.
		string prefs = Path.Combine( Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString( "N" ) + ".json" );
		TestHost.Start( "ModeSelect", prefs );
		FacebookWindow window = OpenFriends();
		Assert.True( window.friendWindow.openFlag );
		Assert.Equal( new[] { "Friend 1", "Friend 2" }, window.friendIndexList.Select( f => f.userName.text ) );
		Assert.All( window.friendIndexList, f => Assert.NotNull( f.icon.material.mainTexture ) );

		TestHost.Run( "tap InviteButton", "frames 1" );
		TestHost.Start( "ModeSelect", prefs );
		window = OpenFriends();
		// Only the first friend was invited, so only its check mark shows and its button has
		// nothing left to send.
		Assert.Equal( new[] { true, false }, window.friendIndexList.Select( f => f.checkMark.gameObject.activeSelf ) );
		Assert.Empty( window.friendIndexList[0].button.sendObjects );

		int diamonds = SaveData.instance.data.diamondPoint;
		// The second tap on the post, after the reward, must neither pay again nor leave the check
		// window open.
		TestHost.Run( "tap FacebookPost", "tap Yes", "frames 1", "tap FacebookPost" );
		Assert.Equal( diamonds + 1, SaveData.instance.data.diamondPoint );
		Assert.False( window.checkWindow.openFlag );
	}

	[Fact]
	public void WithNoUserTheLoginFailsAndTheWindowsClose(){
		UseFacebookData( false, 1 );
		TestHost.Start( "ModeSelect" );
		OpenFriends();
		Assert.False( FacebookWindow.instance.friendWindow.openFlag );
		Assert.False( MainManager.instance.messageWindow.openFlag );
	}

	[Fact]
	public void ManagerLoginCallsSuccessWithTheGraphsFilled(){
		UseFacebookData( true, 30 );   // two pages of friends
		TestHost.Start( "ModeSelect" );
		SimpleFacebookManager manager = SimpleFacebookManager.instance;
		string seen = null;
		// Success builds one string from the graphs, so the assert checks the user name and both
		// counts as they stood when the callback ran.
		manager.Login( () => seen = manager.userGraph.name + " " + manager.friendsGraph.Count + " " + manager.friendIconMaterialList.Count, () => seen = "failed" );
		Host.Frames( 10 );
		Assert.Equal( "Me 30 30", seen );
		Assert.True( manager.isLogin );
	}
}
