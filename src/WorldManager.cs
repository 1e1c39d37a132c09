using System.Collections.Generic;

/// <summary>
/// The mode and world being played, the current stage, and each mode's stage data and cleared
/// stages.
/// </summary>
public static class WorldManager {

	public enum Mode {
		Normal,
		Difficult,
		Saturday_Sunday,
		Monday,
		Tuesday,
		Wednesday,
		Thursday,
		Friday,
		Event1,
	}

	static Mode worldModeValue = Mode.Normal;

	// 100 stages a world; -1 until the stage select picks one.
	static int worldNumber = -1;

	static Dictionary< Mode, string[] > stageDataCache = new Dictionary< Mode, string[] >();

	// A change of mode forgets the world, so the stage select picks the new mode's own.
	public static Mode worldMode {
		get { return worldModeValue; }
		set {
			if( worldModeValue != value ){
				worldModeValue = value;
				worldNumber = -1;
			}
		}
	}

	// The stage to play next, counted from 1.
	public static int GetStageNumber(){
		return StageData.stageNumber;
	}

	public static void SetStageNumber( int stageNumber ){
		StageData.stageNumber = stageNumber;
	}

	public static int GetWorldNumber(){
		return worldNumber;
	}

	public static void SetWorldNumber( int number ){
		worldNumber = number;
	}

	// Stars of each cleared stage of the current mode. Only Normal and Difficult keep them; the
	// day and event modes start from their first stage.
	static List< int > GetStageStars(){
		switch( worldMode ){
		case Mode.Normal:
			return SaveData.instance.data.stageStars;
		case Mode.Difficult:
			return SaveData.instance.stageStarsData.difficult;
		default:
			return new List< int >();
		}
	}

	// Cleared stages of the current mode.
	public static int GetStageStarsCount(){
		return GetStageStars().Count;
	}

	// Stars of the current mode, added up.
	public static int getStageStarsNum(){
		int total = 0;
		foreach( int stars in GetStageStars() ){
			total += stars;
		}
		return total;
	}

	public static int GetStageTotal(){
		return GetStageData().Length / 13;
	}

	// Every field of the current mode's stages, 13 a stage: stage n's field k is at (n-1)*13+k.
	// Read from the embedded file StageData.<Mode>.txt, one stage a line, fields split by commas.
	public static string[] GetStageData(){
		string[] stageData;
		if( stageDataCache.TryGetValue( worldMode, out stageData ) ){
			return stageData;
		}
		List< string > fields = new List< string >();
		using( System.IO.Stream stream = typeof( WorldManager ).Assembly.GetManifestResourceStream( "StageData." + worldMode + ".txt" ) )
		using( System.IO.StreamReader reader = new System.IO.StreamReader( stream ) ){
			string line;
			while( ( line = reader.ReadLine() ) != null ){
				// Only line ends are dropped: a space in the layout is an empty cell.
				if( line.Length > 0 ){
					fields.AddRange( line.Split( ',' ) );
				}
			}
		}
		stageData = fields.ToArray();
		stageDataCache[ worldMode ] = stageData;
		return stageData;
	}

	// Normal has a background a world; the other modes one each.
	public static string GetBackgroundSpriteName(){
		if( worldMode == Mode.Normal ){
			return "bg_world_" + ( worldNumber + 1 );
		}
		return "bg_" + worldMode.ToString().ToLower();
	}
}
