/*
 * Builds the stage select scene and the mode select's buttons that lead to it. Under a scaled
 * root, BuildStageSelect lays out a scrolling map with its own camera, ten stage icons and a
 * hidden icon template. It adds range buttons, world and day buttons, counters and shops, the
 * ready window and the unlock window, and assigns them to StageSelectManager's fields. Most
 * buttons send to that manager, and world buttons also send Load to SceneManager2 so the scene is
 * built again. The helpers below make the repeated pieces: icons, world buttons, closed windows
 * and ready window items.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stage select scene `StageSelect000` (StageSelectManager, StageIconManager, Dog), and the
/// mode select's buttons to it and to `Endress`.
/// </summary>
public static partial class Scenes {

	// Buttons that load the stage select and the endless game.
	public static void BuildModeSelectButtons( Transform parent ){
		// SceneManager2 is one of the persistent objects that CreatePersistent makes before any
		// scene.
		GameObject loader = SceneManager2.instance.gameObject;
		// The parameter is the scene name, matching a name that RegisterAll registers.
		Ui.Label( "Label", Ui.Button( "StageSelect", parent, loader, "Load", "StageSelect000" ).transform, "Stage" );
		Ui.Label( "Label", Ui.Button( "Endless", parent, loader, "Load", "Endress" ).transform, "Endless" );
	}

	static void BuildStageSelect(){
		// The root is made by hand instead of through BuildRoot, so this builder makes no separate
		// camera; the map's drag camera below is the one it uses.
		Transform root = Ui.Obj( "UI Root", null ).transform;
		root.localScale = Vector3.one * uiScale;
		StageSelectManager manager = Ui.Add< StageSelectManager >( "StageSelectManager", root );
		GameObject target = manager.gameObject;
		GameObject loader = SceneManager2.instance.gameObject;

		// The map: the camera that scrolls over it, its drag area and the icon templates.
		Transform map = Ui.Obj( "Map", root ).transform;
		manager.dragCamera = Ui.Add< UIDraggableCamera >( "Camera", map );
		manager.dragCamera.transform.localPosition = new Vector3( 0, 0, -10 );
		Camera camera = manager.dragCamera.gameObject.AddComponent< Camera >();
		// orthographicSize is half the view height in world units. Under uiScale, 1 world unit is
		// 320 local units, so the view spans the 640 units the layout assumes.
		camera.orthographicSize = 1;
		manager.cameraDragCollider = Ui.Add< UIDragCamera >( "DragCollider", map );
		manager.cameraDragCollider.gameObject.AddComponent< BoxCollider >();
		// The collider's default size of 1, scaled by 960 × 640, gives a drag area of 960 by 640
		// local units.
		manager.cameraDragCollider.transform.localScale = new Vector3( 960, 640, 1 );
		manager.background = Ui.Sprite( "Background", map, string.Empty );

		// Ten icons a row pattern: five left to right, five back above them; the next ten sit
		// copyOffsetY higher.
		manager.copyOffsetY = 200;
		manager.stageIcons = new List< StageIcon >();
		manager.stageIconsAll = new List< StageIcon >();
		for( int i = 0; i < 10; i++ ){
			StageIcon icon = BuildStageIcon( "Icon" + i, map, manager );
			// For the first five icons, x = -200 + 100i runs from -200 to 200 at y -200. The next
			// five run back from 200 to -200 at y -100, so icon 5 sits above icon 4.
			icon.transform.localPosition = i < 5 ? new Vector3( -200 + 100 * i, -200, 0 ) : new Vector3( 200 - 100 * ( i - 5 ), -100, 0 );
			manager.stageIcons.Add( icon );
		}

		// The icon window with its template, and the range buttons that open it.
		manager.stageIconManager = Ui.Add< StageIconManager >( "StageIconManager", root );
		MessageWindow iconWindow = Ui.Add< MessageWindow >( "IconWindow", root );
		manager.stagePanel = Ui.Add< UIPanel >( "Panel", iconWindow.transform );
		StageIcon original = BuildStageIcon( "StageIconOriginal", manager.stagePanel.transform, manager );
		original.transform.localPosition = new Vector3( -200, 250, 0 );
		// The template and then the whole icon window are hidden; StageIconManager gets a
		// reference to both.
		original.gameObject.SetActive( false );
		manager.stageIconManager.iconWindow = iconWindow;
		manager.stageIconManager.stageIconOriginal = original;
		iconWindow.gameObject.SetActive( false );

		manager.stageButtons = Ui.Obj( "StageButtons", root );
		manager.stageButtonList = new List< TouchMessage >();
		// There is one button per adjacent pair of start stages, so one fewer than the array's
		// length; starts of 1 and 21 would label a button 1-20.
		for( int i = 0; i < StageSelectManager.stageButtonStartStages.Length - 1; i++ ){
			// Every range button sends Open to the stage icon manager with no parameter.
			TouchMessage button = Ui.Button( "Range" + i, manager.stageButtons.transform, manager.stageIconManager.gameObject, "Open" );
			Ui.Label( "Label", button.transform, StageSelectManager.stageButtonStartStages[i] + "-" + ( StageSelectManager.stageButtonStartStages[i + 1] - 1 ) );
			manager.stageButtonList.Add( button );
		}

		// World and mode buttons: each switches, then the scene loads again.
		manager.nextWorldButton = WorldButton( "NextWorld", root, target, "SetNextWorld", loader ).gameObject;
		manager.prevWorldButton = WorldButton( "PrevWorld", root, target, "SetPrevWorld", loader ).gameObject;
		GameObject difficultBase = Ui.Obj( "DifficultWorldBase", root );
		difficultBase.AddComponent< BreathMove >();
		// The unlock label shows Lv. followed by difficultUnlockStage, but it starts hidden.
		Ui.Label( "Unlock", difficultBase.transform, "Lv." + StageSelectManager.difficultUnlockStage ).gameObject.SetActive( false );
		TouchMessage difficult = WorldButton( "DifficultWorld", difficultBase.transform, target, "SetDifficultWorld", loader );
		// The difficult button also gets a sprite named f_normal on its own object.
		difficult.gameObject.AddComponent< UISprite >().spriteName = "f_normal";
		manager.difficultWorldButton = difficult.gameObject;
		Transform days = Ui.Obj( "DayButtons", root ).transform;
		foreach( string day in new[] { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Event1" } ){
			// Method names are built from the day, for example SetMondayWorld or SetEvent1World.
			WorldButton( day, days, target, "Set" + day + "World", loader );
		}
		// AddComponent returns the UISprite, so backButton holds the sprite, not the TouchMessage.
		manager.backButton = Ui.Button( "Back", root, target, "BackButton" ).gameObject.AddComponent< UISprite >();
		manager.backButton.spriteName = "back";

		// The counters: lives' timer, diamonds, stars, and the shops.
		manager.timerLabel = Ui.Label( "Timer", root, string.Empty );
		manager.diamondNum = Ui.Label( "Diamond", root, string.Empty );
		manager.stageStarNum = Ui.Label( "Stars", root, string.Empty );
		// The life button's BuyDiamondButton is given the life buy window that the next line
		// makes.
		manager.lifePointBuyButton = Ui.Button( "LifeBuy", root, target, "OpenLifePointBuyWindow" ).gameObject.AddComponent< BuyDiamondButton >();
		manager.lifePointBuyButton.buyWindow = Window( "LifeBuyWindow", root, "Buy lives with diamonds" );
		Ui.Button( "Shop", root, target, "OpenShopWindow" );
		Ui.Button( "DiamondShop", root, target, "OpenDiamondShopWindow" );
		manager.shopWindow = Window( "ShopWindow", root, "Shop" );
		manager.diamondShopWindow = Window( "DiamondShopWindow", root, "Diamond shop" );
		Transform shop = manager.shopWindow.transform;
		// Each shop text list holds one label, named after its item, under the shop window.
		manager.shopLifeText = new List< UILabel > { Ui.Label( "Life", shop, string.Empty ) };
		manager.shopHammerText = new List< UILabel > { Ui.Label( "Hammer", shop, string.Empty ) };
		manager.shopContinueText = new List< UILabel > { Ui.Label( "Continue", shop, string.Empty ) };
		manager.shopRainbowText = new List< UILabel > { Ui.Label( "Rainbow", shop, string.Empty ) };
		manager.shopLifeLimitPlusText = new List< UILabel > { Ui.Label( "LifeLimitPlus", shop, string.Empty ) };
		manager.shopSlowText = new List< UILabel > { Ui.Label( "Slow", shop, string.Empty ) };
		manager.shopBombText = new List< UILabel > { Ui.Label( "Bomb", shop, string.Empty ) };
		manager.shopCrossText = new List< UILabel > { Ui.Label( "Cross", shop, string.Empty ) };

		// The ready window: the four items, the heart, the treasure and Play.
		manager.readyWindow = Window( "ReadyWindow", root, "Ready?" );
		// Panel and DraggablePanel here are plain objects with no UIPanel on them.
		Transform items = Ui.Obj( "DraggablePanel", Ui.Obj( "Panel", manager.readyWindow.transform ).transform ).transform;
		MessageWindow itemBuyWindow = Window( "ItemBuyWindow", root, "Buy items with diamonds" );
		// All four items share one item buy window.
		ItemEntry( "RainbowBlock", items, target, BlockManager.Type.SameColorRelease, "block_19_1", itemBuyWindow );
		ItemEntry( "SlowBlock", items, target, BlockManager.Type.Slow, "block_21_1", itemBuyWindow );
		ItemEntry( "BombBlock", items, target, BlockManager.Type.Bomb, "block_16_1", itemBuyWindow );
		ItemEntry( "CrossBlock", items, target, BlockManager.Type.CrossRelease, "block_14_1", itemBuyWindow );
		manager.heart = Ui.Sprite( "Heart", manager.readyWindow.transform, "heart" ).gameObject.AddComponent< Heart >();
		Ui.Label( "Label", Ui.Button( "Play", manager.readyWindow.transform, target, "Play" ).transform, "Play" );
		manager.treasureWindow = Ui.Obj( "TreasureWindow", manager.readyWindow.transform );
		manager.treasureSprite = Ui.Sprite( "TreasureSprite", manager.treasureWindow.transform, "frame_6_5" );
		manager.treasureItem = Ui.Sprite( "TreasureItem", manager.treasureWindow.transform, "item_diamond" );
		manager.treasureNum = Ui.Label( "TreasureNum", manager.treasureWindow.transform, "x1" );
		manager.treasureWindow.SetActive( false );

		// The next-stage reveal and the unlock window.
		manager.animeFilter = Ui.Sprite( "AnimeFilter", root, "filter" ).gameObject;
		manager.animeFilter.SetActive( false );
		// The stage particle sits in the icon window's panel, beside the icon template.
		manager.stageParticle = Ui.Particle( "StageParticle", manager.stagePanel.transform );
		manager.unlockWindow = Window( "UnlockWindow", root, "Unlocked!" );
		// These three unlock parts are not stored in fields, only named.
		Ui.Sprite( "UnlockItemSprite", manager.unlockWindow.transform, string.Empty );
		Ui.Label( "UnlockItemName", manager.unlockWindow.transform, string.Empty );
		Ui.Label( "UnlockPowerText", manager.unlockWindow.transform, string.Empty );

		// The dog goes on the map and takes the drag camera as its stageIconCamera.
		BuildDog( map, camera );
	}

	// A stage icon template: its number under the sprite, the lock beside it.
	static StageIcon BuildStageIcon( string name, Transform parent, StageSelectManager manager ){
		StageIcon icon = Ui.Add< StageIcon >( name, parent );
		// An 80-unit box on icons 100 units apart leaves 20 units between neighbours in a row.
		icon.gameObject.AddComponent< BoxCollider >().size = new Vector3( 80, 80, 1 );
		icon.sprite = Ui.Sprite( "Sprite", icon.transform, "stage_icon_1" );
		// The number label is a child of the sprite, so it moves and scales with it.
		icon.label = Ui.Label( "Label", icon.sprite.transform, string.Empty );
		icon.lockIcon = Ui.Sprite( "Lock", icon.transform, "lock" );
		icon.stageSelectManager = manager;
		return icon;
	}

	// A button that sends method to the manager, then has the scene load again.
	static TouchMessage WorldButton( string name, Transform parent, GameObject target, string method, GameObject loader ){
		TouchMessage button = Ui.Button( name, parent, target, method );
		Ui.Label( "Label", button.transform, name );
		// Ui.Button already added the method to the target; this second message reloads
		// StageSelect000.
		button.sendObjects.Add( new TouchMessage.SendObject { sendObject = loader, methodName = "Load", stringParam = "StageSelect000" } );
		return button;
	}

	// A closed window with its text and a close button, e.g. "ShopWindowClose".
	static MessageWindow Window( string name, Transform parent, string text ){
		MessageWindow window = Ui.Add< MessageWindow >( name, parent );
		window.label = Ui.Label( "Text", window.transform, text );
		// The close button is named after the window plus Close, and it sends Close to the window
		// itself.
		Ui.Button( name + "Close", window.transform, window.gameObject, "Close" );
		window.gameObject.SetActive( false );
		return window;
	}

	// An item of the ready window: a tap sends UseItem with its block type.
	static void ItemEntry( string name, Transform parent, GameObject target, BlockManager.Type type, string spriteName, MessageWindow buyWindow ){
		// The block type goes as its enum number in text form, as stringParam.
		TouchMessage entry = Ui.Button( name, parent, target, "UseItem", ( (int)type ).ToString() );
		entry.gameObject.AddComponent< BuyDiamondButton >().buyWindow = buyWindow;
		Ui.Label( "Title", entry.transform, string.Empty );
		Ui.Sprite( "Sprite", entry.transform, spriteName );
		Ui.Sprite( "Lock", entry.transform, "lock" );
		// The check mark starts hidden while the lock stays active.
		Ui.Sprite( "Check", entry.transform, "check" ).gameObject.SetActive( false );
	}
}
