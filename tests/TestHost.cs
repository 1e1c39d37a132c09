using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior( DisableTestParallelization = true )]

/// <summary>
/// Starts the example's scenes the way the program does, on a fresh save, and runs typed commands.
/// </summary>
public static class TestHost {

	// A new run on a fresh save (or the one given), started in that scene.
	public static void Start( string scene, string prefsPath = null ){
		Prepare( prefsPath );
		Load( scene );
	}

	// A new run up to its first scene: no objects, the save file, the statics of a new start.
	public static void Prepare( string prefsPath = null ){
		Host.Reset();
		// The same board each run, so that a random new block can't make a test pass or fail by chance.
		UnityEngine.Random.InitState( 1 );
		Host.prefsPath = prefsPath ?? Path.Combine( Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString( "N" ) + ".json" );
		StageData.stageNumber = -1;
		WorldManager.worldMode = WorldManager.Mode.Normal;
		WorldManager.SetWorldNumber( -1 );
		StageSelectManager.firstFlag = true;
		StageIconManager.stageNumberMin = StageIconManager.stageNumberMax = -1;
		BlockManager.startCreateBlocks.Clear();
		Scenes.RegisterAll();
		Scenes.CreatePersistent();
	}

	public static void Load( string scene ){
		Host.LoadScene( scene );
		Host.Frame();
	}

	// Runs commands as typed and returns what they printed.
	public static string Run( params string[] lines ){
		StringWriter output = new StringWriter();
		foreach( string line in lines ){
			Commands.Run( line, output );
		}
		return output.ToString();
	}
}
