using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lives across scenes and owns the shared message window.
/// </summary>
public class MainManager : MonoBehaviour {

	public static MainManager instance;

	public MessageWindow messageWindow;

	// Texts of the information dialogs, by number; an empty entry shows nothing.
	public List< string > informationTexts = new List< string >();

	void Awake () {
		instance = this;
		DontDestroyOnLoad( gameObject );
	}

	public void OpenInformationDialog( int number ){
		if( number < 0 || number >= informationTexts.Count || string.IsNullOrEmpty( informationTexts[ number ] ) ){
			return;
		}
		messageWindow.text = informationTexts[ number ];
		messageWindow.Open();
	}
}
