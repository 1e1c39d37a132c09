using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The icon window: the icons of one range of stages, made from stageIconOriginal. The range
/// lasts across scene loads, so the window opens again on the next visit until it is closed.
/// </summary>
public class StageIconManager : MonoBehaviour {

	// The range shown, both ends included; -1 when the window is closed.
	public static int stageNumberMin = -1;
	public static int stageNumberMax = -1;

	public MessageWindow iconWindow;

	public StageIcon stageIconOriginal;

	// The icons in the window, first stage first.
	public List< StageIcon > stageIcons = new List< StageIcon >();

	// Icons a row, and the steps to the next column and the next row.
	public int columnTotal = 5;
	public Vector3 columnOffset = new Vector3( 100f, 0f, 0f );
	public Vector3 rowOffset = new Vector3( 0f, -100f, 0f );

	// Opens the window again on the remembered range, if any.
	public void Create(){
		if( stageNumberMin < 0 ){
			return;
		}
		foreach( StageIcon icon in stageIcons ){
			Destroy( icon.gameObject );
		}
		stageIcons.Clear();
		for( int i = 0; i <= stageNumberMax - stageNumberMin; i++ ){
			StageIcon icon = ( Instantiate( stageIconOriginal.gameObject ) as GameObject ).GetComponent< StageIcon >();
			icon.transform.parent = stageIconOriginal.transform.parent;
			icon.transform.localScale = stageIconOriginal.transform.localScale;
			icon.transform.localPosition = stageIconOriginal.transform.localPosition + columnOffset * ( i % columnTotal ) + rowOffset * ( i / columnTotal );
			icon.name = ( stageNumberMin + i ).ToString( "000" );
			icon.gameObject.SetActive( true );
			icon.Init();
			stageIcons.Add( icon );
		}
		iconWindow.Open();
	}

	// range is "first,last", e.g. "61,160".
	public void Open( string range ){
		string[] numbers = range.Split( ',' );
		stageNumberMin = int.Parse( numbers[ 0 ] );
		stageNumberMax = int.Parse( numbers[ 1 ] );
		Create();
	}

	public void Close(){
		stageNumberMin = -1;
		stageNumberMax = -1;
		iconWindow.openFlag = false;
	}
}
