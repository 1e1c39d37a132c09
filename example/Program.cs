using System;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Does Unity's part: registers the scenes, makes the objects that live across scenes, starts the scene
/// named on the command line (a stage number may follow `Stage`), then runs one typed command a line.
/// </summary>
public static class Program {

	public static int Main( string[] args ){
		Console.OutputEncoding = Encoding.UTF8;
		Scenes.RegisterAll();
		Scenes.CreatePersistent();
		if( args.Length > 1 ){
			WorldManager.SetStageNumber( int.Parse( args[1] ) );
		}
		Host.LoadScene( args.Length > 0 ? args[0] : "ModeSelect" );
		Host.Frame();
		string line;
		while( ( line = Console.ReadLine() ) != null && Commands.Run( line, Console.Out ) ){
		}
		Host.Quit();
		return 0;
	}
}

/// <summary>
/// The typed commands; what they print stands in for the screen.
/// </summary>
public static class Commands {

	// One letter a block type, in BlockManager.Type's order.
	const string typeCodes = "NRrBbXYxyCcTKHh.L*WO1?SZM2!@3#4$5%6^";

	// Runs one command; false when it is `quit`.
	public static bool Run( string line, TextWriter output ){
		string[] words = line.Trim().Split( ' ', StringSplitOptions.RemoveEmptyEntries );
		if( words.Length == 0 ){
			return true;
		}
		string argument = line.Trim().Substring( words[0].Length ).Trim();
		switch( words[0] ){
		case "frames":
			Host.Frames( int.Parse( argument ) );
			break;
		case "trace":
			Trace( words, output );
			break;
		case "tap":
			GameObject target = GameObject.Find( argument );
			if( target == null ){
				output.WriteLine( "no " + argument );
			}else{
				target.SendMessage( "OnClick" );
				Host.Frame();
			}
			break;
		case "key":
			Host.PressKey( Enum.Parse< KeyCode >( argument ) );
			Host.Frame();
			break;
		case "board":
			Board( output );
			break;
		case "show":
			GameObject top = argument.Length > 0 ? GameObject.Find( argument ) : null;
			if( top != null ){
				Show( top.transform, string.Empty, output );
			}else if( argument.Length > 0 ){
				output.WriteLine( "no " + argument );
			}else{
				foreach( GameObject root in Host.Roots ){
					Show( root.transform, string.Empty, output );
				}
			}
			break;
		case "scene":
			Application.LoadLevel( argument );
			Host.Frame();
			break;
		case "quit":
			return false;
		default:
			output.WriteLine( "commands: frames N | trace r,c r,c ... | tap NAME | key KEY | board | show [NAME] | scene NAME | quit" );
			break;
		}
		return true;
	}

	// Pointer down over the first cell, through the others, up over the last.
	static void Trace( string[] words, TextWriter output ){
		BlockManager manager = UnityEngine.Object.FindObjectOfType< BlockManager >();
		if( manager == null ){
			output.WriteLine( "no board" );
			return;
		}
		Vector3 position = Vector3.zero;
		for( int i = 1; i < words.Length; i++ ){
			string[] cell = words[i].Split( ',' );
			position = manager.eyeCamera.WorldToScreenPoint( manager.blocks[ int.Parse( cell[0] ), int.Parse( cell[1] ) ].transform.position );
			Host.SetMouse( position, true );
			Host.Frame();
		}
		Host.SetMouse( position, false );
		Host.Frame();
	}

	// The grid, a cell as type letter, colour and plate life, with score and combo.
	static void Board( TextWriter output ){
		BlockManager manager = UnityEngine.Object.FindObjectOfType< BlockManager >();
		GameManager game = UnityEngine.Object.FindObjectOfType< GameManager >();
		if( manager == null || manager.blocks == null ){
			output.WriteLine( "no board" );
			return;
		}
		output.WriteLine( "score " + ( game != null ? game.score.currentValue : 0 ) + " combo " + manager.comboCount + " plates " + manager.plateTotal
			+ " enemies " + manager.enemyTotal + ( manager.stopFlag ? " paused" : string.Empty ) + ( Time.timeScale < 1 ? " slow" : string.Empty ) );
		for( int i = 0; i < manager.blockTotalY; i++ ){
			StringBuilder row = new StringBuilder();
			for( int j = 0; j < manager.blockTotalX; j++ ){
				Block block = manager.blocks[i, j];
				row.Append( typeCodes[ block.type ] ).Append( block.blockColor ).Append( block.plateLife > 0 ? block.plateLife.ToString() : " " ).Append( ' ' );
			}
			output.WriteLine( row.ToString().TrimEnd() );
		}
	}

	// The active labels' texts and sprites' names under an object.
	static void Show( Transform transform, string path, TextWriter output ){
		if( !transform.gameObject.activeSelf ){
			return;
		}
		path += ( path.Length > 0 ? "/" : string.Empty ) + transform.name;
		UILabel label = transform.GetComponent< UILabel >();
		if( label != null ){
			output.WriteLine( path + " \"" + label.text + "\"" );
		}
		UISprite sprite = transform.GetComponent< UISprite >();
		if( sprite != null && !string.IsNullOrEmpty( sprite.spriteName ) ){
			output.WriteLine( path + " [" + sprite.spriteName + "]" );
		}
		for( int i = 0; i < transform.childCount; i++ ){
			Show( transform.GetChild( i ), path, output );
		}
	}
}
