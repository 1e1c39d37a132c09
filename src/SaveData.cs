using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// The player's save data, kept in PlayerPrefs as JSON. Lives across scenes and gives the lives
/// back one at a time on a timer.
/// </summary>
public class SaveData : MonoBehaviour {

	public static SaveData instance;

	[System.Serializable]
	public class Data {
		public int addChance;				// lives bought above chanceMax
		public float addChanceTimer;		// seconds until the next life comes back
		public int bombPoint;
		public int chancePoint;				// lives
		public int continuePoint;
		public int crossPoint;
		public int diamondPoint;
		public int endressScore;
		public int hammerPoint;
		public bool muteFlag;
		public int rainbowPoint;
		public int slowPoint;
		public List< int > stageStars = new List< int >();	// stars of each cleared Normal stage, index = stage - 1
	}

	[System.Serializable]
	public class StageStarsData {
		public List< int > difficult = new List< int >();	// the same for the Difficult stages
	}

	const string dataSaveKey = "saveData";
	const string stageStarsSaveKey = "stageStarsData";

	public Data data;

	public StageStarsData stageStarsData;

	// The lives the timer fills up to, before the bought ones (addChance).
	public int chanceMax = 5;

	// Seconds for one life to come back.
	public float chanceInterval = 1800f;

	void Awake () {
		instance = this;
		DontDestroyOnLoad( gameObject );
		Load();
	}

	void Update () {
		// While lives are missing the timer counts down and each time it runs out gives one back;
		// when they are full it rests at the whole interval.
		if( data.chancePoint < chanceMax + data.addChance ){
			data.addChanceTimer -= Time.deltaTime;
			if( data.addChanceTimer <= 0f ){
				data.chancePoint++;
				data.addChanceTimer += chanceInterval;
			}
		}else{
			data.addChanceTimer = chanceInterval;
		}
	}

	void OnApplicationQuit () {
		Save();
	}

	// A new player starts with full lives.
	void Load () {
		string json = PlayerPrefs.GetString( dataSaveKey, string.Empty );
		if( string.IsNullOrEmpty( json ) ){
			data = new Data();
			data.chancePoint = chanceMax;
			data.addChanceTimer = chanceInterval;
		}else{
			data = JsonReader.Deserialize< Data >( json );
		}
		json = PlayerPrefs.GetString( stageStarsSaveKey, string.Empty );
		stageStarsData = string.IsNullOrEmpty( json ) ? new StageStarsData() : JsonReader.Deserialize< StageStarsData >( json );
	}

	public void Save () {
		PlayerPrefs.SetString( dataSaveKey, JsonWriter.Serialize( data ) );
		PlayerPrefs.SetString( stageStarsSaveKey, JsonWriter.Serialize( stageStarsData ) );
		PlayerPrefs.Save();
	}

	// Records the stars of a cleared stage (mode 0 Normal, 1 Difficult; stage from 1), keeping
	// the best, and saves. A stage past the end of the list adds its entry, earlier gaps as 0.
	public void StageSave ( int mode, int stageNumber, int stars ) {
		List< int > stageStars = mode == 0 ? data.stageStars : stageStarsData.difficult;
		while( stageStars.Count < stageNumber ){
			stageStars.Add( 0 );
		}
		stageStars[ stageNumber - 1 ] = Mathf.Max( stageStars[ stageNumber - 1 ], stars );
		Save();
	}
}
