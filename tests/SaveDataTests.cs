using System.IO;
using UnityEngine;
using Xunit;

// The save data (J8): kept between runs, lives back on the timer.
public class SaveDataTests {

	[Fact]
	public void SaveDataSurvivesARestart(){
		string prefs = Path.Combine( Path.GetTempPath(), "prefs-" + System.Guid.NewGuid().ToString( "N" ) + ".json" );
		TestHost.Start( "StageSelect000", prefs );
		Assert.Equal( 5, SaveData.instance.data.chancePoint );
		SaveData.instance.data.diamondPoint = 7;
		SaveData.instance.StageSave( 0, 1, 3 );
		SaveData.instance.StageSave( 0, 1, 1 );
		SaveData.instance.StageSave( 1, 1, 2 );
		SaveData.instance.data.chancePoint = 4;
		Host.Quit();

		// A copy of the file, so the prefs are read from it again.
		File.Copy( prefs, prefs + ".copy" );
		TestHost.Start( "StageSelect000", prefs + ".copy" );
		Assert.Equal( 7, SaveData.instance.data.diamondPoint );
		Assert.Equal( 4, SaveData.instance.data.chancePoint );
		Assert.Equal( new[] { 3 }, SaveData.instance.data.stageStars );
		Assert.Equal( new[] { 2 }, SaveData.instance.stageStarsData.difficult );
	}

	[Fact]
	public void LifeTimerGivesALifeAndRestsWhenFull(){
		TestHost.Start( "StageSelect000" );
		SaveData save = SaveData.instance;
		save.data.chancePoint = 4;
		save.data.addChanceTimer = 1;
		Assert.Equal( "Timer \"00:00\"", TestHost.Run( "frames 30", "show Timer" ).Trim() );
		TestHost.Run( "frames 40" );
		Assert.Equal( 5, save.data.chancePoint );
		TestHost.Run( "frames 1" );
		Assert.Equal( save.chanceInterval, save.data.addChanceTimer );

		// Bought lives raise the limit the timer fills up to.
		save.data.addChance = 1;
		TestHost.Run( "frames 1" );
		Assert.True( save.data.addChanceTimer < save.chanceInterval );
	}
}
