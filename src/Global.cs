using UnityEngine;

/// <summary>
/// Values shared by every scene: the player's country and this device's id.
/// </summary>
public static class Global {

	// "JP" shows the Japanese texts; anything else the English ones.
	public static string country = System.Globalization.RegionInfo.CurrentRegion.TwoLetterISORegionName;

	const string deviceIdSaveKey = "deviceId";

	// Made once and kept in PlayerPrefs, so the game's server knows this device again.
	public static string deviceId {
		get {
			string id = PlayerPrefs.GetString( deviceIdSaveKey, string.Empty );
			if( string.IsNullOrEmpty( id ) ){
				id = System.Guid.NewGuid().ToString( "N" );
				PlayerPrefs.SetString( deviceIdSaveKey, id );
			}
			return id;
		}
	}
}
