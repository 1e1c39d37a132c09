using UnityEngine;

/// <summary>
/// The pause menu: closed by Init, shown by Open, closed again by its resume button.
/// </summary>
public class Window : MonoBehaviour {

	public void Init(){
		Close();
	}

	public void Open(){
		if( !gameObject.activeSelf ){
			gameObject.SetActive( true );
		}
	}

	// Sent by the menu's resume button.
	void Close(){
		if( gameObject.activeSelf ){
			gameObject.SetActive( false );
		}
	}
}
