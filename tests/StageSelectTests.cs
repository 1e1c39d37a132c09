/*
 * Each test builds a save through Open, which resets the run, appends cleared Normal stages and
 * loads StageSelect000. The test then drives the scene with typed commands through TestHost.Run.
 * Results are read back from scene objects found by name, from the shared save data and from
 * static manager state. Data and Shown are shortcuts for the current save and for whether a named
 * object exists.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The stage select (J3) and the mascot (J7), played through the example's scenes.
public class StageSelectTests {

	static SaveData.Data Data => SaveData.instance.data;
	static bool Shown( string name ) => GameObject.Find( name ) != null;

	// The stage select on a save with that many Normal stages cleared.
	static void Open( int cleared ){
		StageIconManager.stageNumberMin = StageIconManager.stageNumberMax = -1;
		TestHost.Prepare();
		// Stars are added after Prepare makes the fresh save and before the scene loads, so the
		// map is built from them; each cleared stage gets three stars.
		Data.stageStars.AddRange( Enumerable.Repeat( 3, cleared ) );
		TestHost.Load( "StageSelect000" );
	}

	[Fact]
	public void StageSelect(){
		Open( 12 );
		// With 12 stages cleared the next stage is 13, which has an icon, while 014 shows a lock
		// and tapping it opens no ReadyWindow.
		Assert.Equal( 13, WorldManager.GetStageNumber() );
		Assert.Contains( "013/Sprite [stage_icon_1]", TestHost.Run( "show 013" ) );
		Assert.Equal( "014/Lock [lock]", TestHost.Run( "show 014" ).Trim() );
		TestHost.Run( "tap 014" );
		Assert.False( Shown( "ReadyWindow" ) );
		TestHost.Run( "tap 005" );
		Assert.True( Shown( "ReadyWindow" ) );
		// Sixty frames let Stage load, and starting it takes one life off the five a fresh save
		// holds, leaving 4.
		TestHost.Run( "tap Play", "frames 60" );
		Assert.Equal( "Stage", Application.loadedLevelName );
		Assert.Equal( 5, WorldManager.GetStageNumber() );
		Assert.Equal( 4, Data.chancePoint );
		// Stage 5's layout has empty top corners.
		Assert.StartsWith( ".", TestHost.Run( "board" ).Split( '\n' )[1] );
	}

	[Fact]
	public void MascotWalksToTheNextStageAndHidesInTheGame(){
		Open( 13 );
		Dog dog = Dog.instance;
		// With 13 stages cleared the mascot walks toward 014 mirrored on x, and after 90 frames it
		// stands within 0.01 of that icon.
		Assert.Equal( Dog.ActionType.Walk, dog.actionType );
		Assert.Equal( -1f, dog.animationLayer.transform.localScale.x );
		TestHost.Run( "frames 90" );
		Assert.True( Vector3.Distance( GameObject.Find( "014" ).transform.position, dog.transform.position ) <= 0.01f );
		Assert.Equal( Dog.ActionType.StageSelectNeutral, dog.actionType );

		// In Endress the mascot is scaled to nearly zero on x; a combo action shows dog_2, is
		// fading after 130 frames and ends as None 30 frames later.
		TestHost.Run( "scene Endress", "frames 1" );
		dog = Dog.instance;
		Assert.True( dog.animationLayer.transform.localScale.x < 0.001f );
		dog.actionType = Dog.ActionType.ComboAction;
		Assert.Equal( "dog_2", dog.sprite.spriteName );
		TestHost.Run( "frames 130" );
		Assert.True( dog.sprite.alpha < 1f );
		TestHost.Run( "frames 30" );
		Assert.Equal( Dog.ActionType.None, dog.actionType );
	}

	[Fact]
	public void ItemsToggleOnlyWhenUnlockedAndInStock(){
		Open( 12 );
		Data.bombPoint = Data.rainbowPoint = 1;
		// RainbowBlock stays out of the start blocks although in stock, and CrossBlock with none
		// in stock opens ItemBuyWindow instead.
		TestHost.Run( "tap 013", "tap BombBlock", "tap RainbowBlock" );
		Assert.Equal( new[] { BlockManager.Type.Bomb }, BlockManager.startCreateBlocks );
		TestHost.Run( "tap BombBlock" );
		Assert.Empty( BlockManager.startCreateBlocks );
		TestHost.Run( "tap CrossBlock" );
		Assert.True( Shown( "ItemBuyWindow" ) );
	}

	[Fact]
	public void PlayWithNoLivesOpensTheBuyWindow(){
		Open( 0 );
		Data.chancePoint = 0;
		TestHost.Run( "tap 001", "tap Play", "frames 60" );
		Assert.Equal( "StageSelect000", Application.loadedLevelName );
		Assert.True( Shown( "LifeBuyWindow" ) );
	}

	[Fact]
	public void WorldSwitchesRebuildTheMap(){
		// 105 cleared stages open the world holding 101; the difficult world has 20 icons and 002
		// locked.
		Open( 105 );
		Assert.True( Shown( "101" ) && !Shown( "001" ) && !Shown( "NextWorld" ) );
		TestHost.Run( "tap PrevWorld", "frames 1" );
		Assert.True( Shown( "001" ) && Shown( "100" ) && !Shown( "101" ) );
		TestHost.Run( "tap DifficultWorld", "frames 1" );
		Assert.Equal( 20, Object.FindObjectOfType< StageIconManager >().stageIcons.Count );
		Assert.Equal( "bg_difficult", Object.FindObjectOfType< StageSelectManager >().background.spriteName );
		Assert.Contains( "[lock]", TestHost.Run( "show 002" ) );
	}

	[Fact]
	public void BackClosesTheIconWindowThenLeaves(){
		Open( 60 );
		TestHost.Run( "tap Range1" );
		Assert.Equal( "061", Object.FindObjectOfType< StageIconManager >().stageIcons[0].name );
		TestHost.Run( "tap Back" );
		Assert.False( Shown( "IconWindow" ) );
		TestHost.Run( "tap Back", "frames 1" );
		Assert.Equal( "ModeSelect", Application.loadedLevelName );
	}

	[Fact]
	public void NextStageRevealEndsInTheUnlockWindowAtStageFive(){
		Open( 4 );
		TestHost.Run( "tap Range0" );
		StageSelectManager.SetNextStageMotion();
		TestHost.Load( "StageSelect000" );
		Assert.True( Shown( "AnimeFilter" ) );
		TestHost.Run( "frames 240" );
		Assert.False( Shown( "AnimeFilter" ) );
		Assert.True( Shown( "UnlockWindow" ) && Shown( "ReadyWindow" ) );
		Assert.Equal( 1, Data.bombPoint );
	}
}
