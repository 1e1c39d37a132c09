using System.Linq;
using UnityEngine;
using Xunit;

// The endless game (J1) and the stage game (J2), played through the example's scenes.
public class BoardTests {

	static BlockManager Board => Object.FindObjectOfType< BlockManager >();
	static int Score => Object.FindObjectOfType< GameManager >().score.currentValue;

	static string Cell( int row, int column ) => TestHost.Run( "board" ).Split( '\n' )[ row + 1 ].Split( ' ', System.StringSplitOptions.RemoveEmptyEntries )[ column ];

	// Gives the cells one colour, so that a trace may join them.
	static void Paint( int color, params (int row, int column)[] cells ){
		foreach( var cell in cells ){
			Board.blocks[ cell.row, cell.column ].ChangeBlockColor( color );
		}
	}

	static string Trace( params (int row, int column)[] cells ) =>
		TestHost.Run( "trace " + string.Join( " ", cells.Select( c => c.row + "," + c.column ) ), "frames 90" );

	static void SetType( BlockManager.Type type, int row, int column ) => Board.blocks[ row, column ].SetType( (int)type );

	[Fact]
	public void EndlessGame(){
		string prefs = System.IO.Path.Combine( System.IO.Path.GetTempPath(), System.Guid.NewGuid() + ".json" );
		TestHost.Start( "Endress", prefs );
		Paint( 2, (0, 0), (0, 1), (1, 2) );
		Trace( (0, 0), (0, 1), (1, 2) );
		Assert.Equal( 9, Score );
		Assert.All( Board.blocks.Cast< Block >(), b => Assert.True( b.type == 0 && b.status == Block.Status.Wait ) );

		// Five make a row line block somewhere else; tracing it with two of its row clears the row: 9 released.
		Paint( 1, (8, 0), (8, 1), (8, 2), (8, 3), (8, 4) );
		Trace( (8, 0), (8, 1), (8, 2), (8, 3), (8, 4) );
		Assert.Equal( 9 + 36, Score );
		Block line = Board.blocks.Cast< Block >().Single( b => b.type == (int)BlockManager.Type.AutoReleaseLineXRelease );
		int row = line.indexY, column = line.indexX < 7 ? line.indexX : line.indexX - 2;
		Paint( line.blockColor, (row, column), (row, column + 1), (row, column + 2) );
		Trace( (row, column), (row, column + 1), (row, column + 2) );
		Assert.Equal( 9 + 36 + 81, Score );

		// Escape pauses the board and a running gauge; the menu's resume goes on, even after a second Escape.
		TimeGauge gauge = Object.FindObjectOfType< TimeGauge >();
		gauge.stop = false;
		TestHost.Run( "key Escape" );
		Assert.True( Board.stopFlag && gauge.stop && GameObject.Find( "Menu" ) != null );
		Paint( 3, (0, 0), (0, 1), (0, 2) );
		Trace( (0, 0), (0, 1), (0, 2) );
		Assert.Equal( 126, Score );
		TestHost.Run( "key Escape", "tap OpenResult", "tap CloseResult", "tap Resume" );
		Assert.True( !Board.stopFlag && !gauge.stop && GameObject.Find( "Menu" ) == null && GameObject.Find( "Result" ) == null );

		Host.Quit();
		TestHost.Start( "Endress", prefs );
		Assert.Equal( 126, Score );
	}

	[Fact]
	public void TracesOfFewerThanThreeOrBrokenOnesAreCancelled(){
		TestHost.Start( "Endress" );
		Paint( 0, (0, 0), (0, 1), (0, 3), (1, 0) );
		Paint( 1, (0, 2), (1, 1) );
		string before = TestHost.Run( "board" );
		Trace( (0, 0), (0, 1) );
		// (0,3) is not beside (0,1) and (0,2) has another colour: both are left out, so two remain.
		Trace( (0, 0), (0, 1), (0, 2), (0, 3) );
		Assert.Equal( before, TestHost.Run( "board" ) );
		// Going back onto the cell before drops the last one.
		Trace( (0, 0), (1, 0), (0, 0), (0, 1) );
		Assert.Equal( before, TestHost.Run( "board" ) );
	}

	[Fact]
	public void SpecialBlocksFireWhenTraced(){
		TestHost.Start( "Endress" );
		SetType( BlockManager.Type.Bomb, 4, 4 );
		Paint( 0, (4, 4), (4, 5), (4, 6) );
		Trace( (4, 4), (4, 5), (4, 6) );
		Assert.Equal( 10 * 10, Score );

		SetType( BlockManager.Type.CrossRelease, 4, 4 );
		Paint( 1, (4, 4), (4, 5), (4, 6) );
		Trace( (4, 4), (4, 5), (4, 6) );
		Assert.Equal( 100 + 17 * 17, Score );

		// A rainbow joins a trace of any colour; a slow block joins too, slows time and shows its gauge.
		SetType( BlockManager.Type.SameColorRelease, 0, 1 );
		SetType( BlockManager.Type.Slow, 0, 2 );
		Paint( 3, (0, 0), (0, 3) );
		TestHost.Run( "trace 0,0 0,1 0,2 0,3", "frames 20" );
		Assert.Equal( 0.2f, Time.timeScale );
		Assert.NotNull( GameObject.Find( "SlowUI" ) );
		TestHost.Run( "frames 700" );
		Assert.Equal( 389 + 16, Score );
		Assert.Equal( 1.0f, Time.timeScale );
	}

	[Fact]
	public void ReleasesChangeTheStageCells(){
		TestHost.Start( "Endress" );
		SetType( BlockManager.Type.Lock, 4, 1 );
		SetType( BlockManager.Type.SameColorReleaseBox, 5, 1 );
		SetType( BlockManager.Type.Hinder2, 5, 2 );
		SetType( BlockManager.Type.Enemy2, 5, 3 );
		Paint( 4, (4, 1), (4, 2), (4, 3) );
		Trace( (4, 1), (4, 2), (4, 3) );
		// The lock stays as a Normal block, the box and the two-hit hinder change, the enemy takes one hit.
		Assert.StartsWith( "N4", Cell( 4, 1 ) );
		Assert.StartsWith( "R", Cell( 5, 1 ) );
		Assert.StartsWith( "H", Cell( 5, 2 ) );
		Assert.Equal( 1, Board.blocks.Cast< Block >().Single( b => b.type == (int)BlockManager.Type.Enemy2 ).lifePoint );
	}

	[Fact]
	public void IdleBoardShowsAHintOrIsRecolouredWhenNoMoveIsLeft(){
		TestHost.Start( "Endress" );
		TestHost.Run( "frames 170" );
		Assert.Null( GameObject.Find( "HintMark" ) );
		TestHost.Run( "frames 20" );
		Assert.NotNull( GameObject.Find( "HintMark" ) );

		// A pattern where no swap makes a line of three: the next idle search re-colours the board.
		foreach( Block block in Board.blocks ){
			block.ChangeBlockColor( ( block.indexY + 2 * block.indexX ) % 5 );
		}
		Board.fallTotal = 1;
		TestHost.Run( "frames 1" );
		Board.fallTotal = 0;
		TestHost.Run( "frames 1" );
		Assert.Contains( Board.blocks.Cast< Block >(), b => b.blockColor != ( b.indexY + 2 * b.indexX ) % 5 );
	}

	[Fact]
	public void ComboEffectShowsTheSpriteOfItsBand(){
		TestHost.Start( "Endress" );
		Effect effect = Object.FindObjectOfType< Effect >();
		effect.TweenEffect( 30 );
		Assert.Equal( "combo_great", effect.sprite.spriteName );
		effect.TweenEffect( 49 );
		Assert.Equal( "combo_excellent", effect.sprite.spriteName );
		effect.TweenEffect( 8 );
		Assert.Equal( "combo_excellent", effect.sprite.spriteName );
	}

	[Fact]
	public void StageGame(){
		TestHost.Prepare();
		WorldManager.SetStageNumber( 1 );
		SaveData.instance.data.bombPoint = 1;
		BlockManager.startCreateBlocks.Add( BlockManager.Type.Bomb );
		TestHost.Load( "Stage" );
		// Stage 1: plates, hinders, a lock, an enemy and walls where its letters put them; the bomb item placed and spent.
		Assert.Equal( "N1HL1W2", Cell( 1, 1 ).Remove( 1, 1 ) + Cell( 2, 2 )[0] + Cell( 3, 4 )[0] + Cell( 4, 4 )[0] + Cell( 6, 1 )[0] + Cell( 7, 2 )[2] );
		Assert.Equal( 6, Board.plateTotal );
		Assert.Single( Board.blocks.Cast< Block >(), b => b.type == (int)BlockManager.Type.Bomb );
		Assert.Equal( 0, SaveData.instance.data.bombPoint );

		// A trace over a plate and beside a hinder: the plate is gone, the hinder broken, the enemy moved.
		SetType( BlockManager.Type.Normal, 1, 2 );
		SetType( BlockManager.Type.Normal, 1, 3 );
		Paint( 2, (1, 1), (1, 2), (1, 3) );
		Trace( (1, 1), (1, 2), (1, 3) );
		Assert.Equal( 5, Board.plateTotal );
		Assert.Equal( 0, Board.blocks[ 1, 1 ].plateLife );
		Assert.NotEqual( "H", Cell( 2, 2 ).Substring( 0, 1 ) );
		Assert.NotEqual( "1", Cell( 4, 4 ).Substring( 0, 1 ) );
		Assert.Equal( 1, Board.enemyTotal );
	}
}
