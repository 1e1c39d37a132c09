/*
 * Builds the two game scenes, Endress and Stage, which differ only in the manager type and the
 * result buttons. BuildGame makes a camera and a scaled UI root, then the time gauge, score, combo
 * effect, board, menu and result window, and assigns them all to the GameManager's fields.
 * BuildBoard fills a BlockManager with layout numbers, hidden effect templates, sounds, materials
 * and one Block template at the top-left cell. It is handed the same TimeGauge that the
 * GameManager gets, so both refer to one gauge.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game scenes: `Endress` (EndlessModeManager) and `Stage` (GameManager with the current stage's data).
/// </summary>
public static partial class Scenes {

	// NGUI's root scale: one local unit is one pixel of a 640 pixel high screen.
	public const float uiScale = 2.0f / 640.0f;

	static void BuildEndress(){
		BuildGame( true );
	}

	static void BuildStage(){
		BuildGame( false );
	}

	// The UI root with the camera that looks at it.
	public static Transform BuildRoot( out Camera camera ){
		// The camera stays at the top level, 10 units back, so the root's scale does not touch it.
		camera = Ui.Add< Camera >( "Camera", null );
		camera.transform.position = new Vector3( 0, 0, -10 );
		Transform root = Ui.Obj( "UI Root", null ).transform;
		// With uiScale = 2/640, a local x of 400 lands at 400 × 2 / 640 = 1.25 world units from
		// the centre.
		root.localScale = Vector3.one * uiScale;
		return root;
	}

	static void BuildGame( bool endless ){
		Camera camera;
		Transform root = BuildRoot( out camera );

		// EndlessModeManager is held as a GameManager, so it derives from it; either way the
		// object is named GameManager.
		GameManager gameManager = endless ? Ui.Add< EndlessModeManager >( "GameManager", root ) : Ui.Add< GameManager >( "GameManager", root );
		GameObject manager = gameManager.gameObject;

		TimeGauge timeGauge = Ui.Add< TimeGauge >( "TimeGauge", root );
		// Cells reach down to -280 - 35 = -315, so the gauge at -340 sits just under the board.
		timeGauge.transform.localPosition = new Vector3( 0, -340, 0 );
		timeGauge.gauge = Ui.Sprite( "Gauge", timeGauge.transform, "gauge" ).gameObject;

		Score score = Ui.Add< Score >( "Score", root );
		score.label = Ui.Label( "Label", score.transform, "0" );

		Effect effect = Ui.Add< Effect >( "Effect", root );
		effect.sprite = Ui.Sprite( "Sprite", effect.transform, string.Empty );
		effect.color = effect.sprite.gameObject.AddComponent< TweenColor >();
		effect.color.from = Color.white;
		effect.color.to = Color.clear;
		effect.effectLevel = new List< Effect.EffectLevel >();
		// Each entry is combo:sprite, so "9:combo_good" splits into combo 9 and sprite combo_good;
		// the list is kept in ascending combo order.
		foreach( string level in new[] { "9:combo_good", "25:combo_great", "49:combo_excellent" } ){
			string[] part = level.Split( ':' );
			effect.effectLevel.Add( new Effect.EffectLevel { combo = int.Parse( part[0] ), spriteName = part[1] } );
		}

		BlockManager blockManager = BuildBoard( root, camera, timeGauge );

		// The buttons sit right of the board, so they never cover a cell.
		Window menu = Ui.Add< Window >( "Menu", root );
		menu.transform.localPosition = new Vector3( 400, 0, 0 );
		// Resume's own message is StopFinish to the manager; the next line adds Close to the menu,
		// so one tap holds both messages.
		TouchMessage resume = Ui.Button( "Resume", menu.transform, manager, "StopFinish" );
		resume.sendObjects.Add( new TouchMessage.SendObject { sendObject = menu.gameObject, methodName = "Close" } );
		Ui.Label( "Text", resume.transform, "Resume" );
		ResultWindow result = Ui.Add< ResultWindow >( "Result", root );
		result.transform.localPosition = new Vector3( 400, 0, 0 );
		// Only the endless game gets buttons to open and close its result window.
		if( endless ){
			Ui.Label( "Text", Ui.Button( "OpenResult", menu.transform, manager, "OpenResult" ).transform, "Result" );
			Ui.Label( "Text", Ui.Button( "CloseResult", result.transform, manager, "CloseResult" ).transform, "Close" );
		}

		gameManager.blockManager = blockManager;
		gameManager.resultWindow = result;
		gameManager.resultLogo = Ui.Sprite( "ResultLogo", result.transform, "result" );
		gameManager.clearLogo = Ui.Sprite( "ClearLogo", result.transform, "clear" );
		gameManager.gameOverLogo = Ui.Sprite( "GameOverLogo", result.transform, "gameover" );
		gameManager.menuWindow = menu;
		gameManager.timeGauge = timeGauge;
		gameManager.score = score;
		gameManager.effect = effect;

		BuildDog( root, camera );
	}

	// The mascot: a sprite on an animation layer.
	public static Dog BuildDog( Transform parent, Camera camera ){
		// The sprite sits under an extra animation layer object rather than directly under the
		// dog.
		Dog dog = Ui.Add< Dog >( "Dog", parent );
		dog.animationLayer = Ui.Obj( "AnimationLayer", dog.transform );
		dog.sprite = Ui.Sprite( "Sprite", dog.animationLayer.transform, "dog_1" );
		// stageIconCamera takes whichever camera the scene passes: the plain camera here, or the
		// map's drag camera in the stage select.
		dog.stageIconCamera = camera;
		return dog;
	}

	static BlockManager BuildBoard( Transform root, Camera camera, TimeGauge timeGauge ){
		BlockManager manager = Ui.Add< BlockManager >( "BlockManager", root );
		Transform board = manager.transform;
		manager.eyeCamera = camera;
		manager.timeGauge = timeGauge;
		// The 70-unit offsets match the 70-unit cell collider below, so neighbouring cells touch
		// without a gap.
		manager.blockReleaseCount = 3;
		manager.blockOffsetX = 70;
		manager.blockOffsetY = 70;
		manager.addTimeBlockProbability = 2;

		// Each effect is a hidden sprite template; Block.Fire calls Create on the line, nine and
		// rainbow ones when a block of such a type is released.
		manager.lineXReleaseEffect = EffectTemplate< LineReleaseEffect >( "LineXReleaseEffect", board, "effect_line_x" );
		manager.lineYReleaseEffect = EffectTemplate< LineReleaseEffect >( "LineYReleaseEffect", board, "effect_line_y" );
		manager.nineReleaseEffect = EffectTemplate< NineReleaseEffect >( "NineReleaseEffect", board, "effect_nine" );
		manager.rainbowBlockEffect = EffectTemplate< RainbowBlockEffect >( "RainbowBlockEffect", board, "effect_rainbow" );
		manager.damageEffect = EffectTemplate< DamageEffect >( "DamageEffect", board, "effect_damage" );

		// Each sound gets its own AudioSource object under the board; Block plays fallFinishSound,
		// lineReleaseSound, bombSound and rainbowSound unless SaveData's mute flag is set.
		manager.bombSound = Ui.Add< AudioSource >( "BombSound", board );
		manager.damageSound = Ui.Add< AudioSource >( "DamageSound", board );
		manager.lineReleaseSound = Ui.Add< AudioSource >( "LineReleaseSound", board );
		manager.rainbowSound = Ui.Add< AudioSource >( "RainbowSound", board );
		manager.EnemyExplosionSound = Ui.Add< AudioSource >( "EnemyExplosionSound", board );
		manager.releaseSound = Ui.Add< AudioSource >( "ReleaseSound", board );
		manager.fallFinishSound = Ui.Add< AudioSource >( "FallFinishSound", board );

		manager.particleMaterials = new List< Material >();
		// One particle material is made for each entry already in spriteNames, named particle_0,
		// particle_1 and so on.
		for( int i = 0; i < manager.spriteNames.Count; i++ ){
			manager.particleMaterials.Add( new Material() { name = "particle_" + i } );
		}
		manager.sameColorReleaseParticeMaterial = new Material() { name = "rainbow" };
		// The chained assignment gives all these explosion fields one shared Material instance.
		manager.plateExplosionMaterial = manager.hinderExplosionMaterial = manager.hinder2ExplosionMaterial =
			manager.lockExplosionMaterial = manager.boxExplosionMaterial = manager.autoMoveBlockExplosionMaterial =
			manager.slowBlockExplosionMaterial = manager.autoColorChangeBlockExplosionMaterial =
			manager.autoLongSwapBlockExplosionMaterial = new Material() { name = "explosion" };

		// The block template, top left of the 9x9 board.
		Block block = Ui.Add< Block >( "Block", board );
		// With a 70-unit step, column 8 lies at -280 + 8 × 70 = 280, so the nine columns and rows
		// are centred on the board.
		block.transform.localPosition = new Vector3( -280, 280, 0 );
		block.gameObject.AddComponent< BoxCollider >().size = new Vector3( 70, 70, 1 );
		block.blockManager = manager;
		// background is the plate sprite and stays unnamed until Block.SetPlateLife names it. Its
		// bg_block child shows on its own, but it turns off with the plate when Block.UpdateSprite
		// deactivates background for a type without backgroundUse.
		block.background = Ui.Sprite( "Plate", block.transform, string.Empty );
		Ui.Sprite( "Background", block.background.transform, "bg_block" );
		block.sprite = Ui.Sprite( "Sprite", block.transform, "block_1_1" );
		// A 64-unit sprite in a 70-unit cell leaves 3 units on each side, the same as
		// Attribute.spriteScale's default.
		block.sprite.transform.localScale = new Vector3( 64, 64, 1 );
		block.hideSprite = Ui.Sprite( "HideSprite", block.transform, string.Empty );
		// Ui.Particle adds a MeshRenderer, whose material Block.UpdateParticle sets from the
		// type's lists.
		block.plateExplosion = Ui.Particle( "PlateExplosion", block.transform );
		block.bigParticle = Ui.Particle( "BigParticle", block.transform );
		block.particle = Ui.Particle( "Particle", block.transform );
		block.bonusParticle = Ui.Particle( "BonusParticle", block.transform );
		manager.blockBase = block;

		manager.touchLineOriginal = Ui.Sprite( "TouchLine", board, "touch_line" ).gameObject;
		manager.hintMark = Ui.Sprite( "HintMark", board, "hint" );
		manager.slowParticle = Ui.Particle( "SlowParticle", board );
		manager.slowUI = Ui.Obj( "SlowUI", root );
		manager.slowTimeLogo = Ui.Sprite( "SlowTimeLogo", manager.slowUI.transform, "slow_logo" );
		manager.slowGauge = Ui.Sprite( "SlowGauge", manager.slowUI.transform, "slow_gauge" ).gameObject;
		manager.Moves5Left = Ui.Sprite( "Moves5Left", root, "moves_5_left" ).gameObject;
		manager.Moves5Left.AddComponent< TweenScale >();
		manager.Moves5Left.AddComponent< TweenAlpha >();
		manager.Moves5Left.SetActive( false );
		return manager;
	}

	// A hidden effect object that the board copies where the effect shows.
	static T EffectTemplate< T >( string name, Transform parent, string spriteName ) where T : BlockEffect {
		// The template is a sprite with the effect component added on the same object, then
		// hidden; T must be a BlockEffect.
		T effect = Ui.Sprite( name, parent, spriteName ).gameObject.AddComponent< T >();
		effect.gameObject.SetActive( false );
		return effect;
	}
}
