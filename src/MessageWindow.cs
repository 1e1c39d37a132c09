using UnityEngine;

/// <summary>
/// A pop-up window: shown while openFlag is set, with its text on label.
/// </summary>
public class MessageWindow : MonoBehaviour {

	public UILabel label;

	public bool openFlag {
		get { return gameObject.activeSelf; }
		set {
			if( gameObject.activeSelf != value ){
				gameObject.SetActive( value );
			}
		}
	}

	public string text {
		get { return label != null ? label.text : string.Empty; }
		set {
			if( label != null ){
				label.text = value;
			}
		}
	}

	public void Open(){
		openFlag = true;
	}

	// Sent by a window's close button.
	void Close(){
		openFlag = false;
	}
}
