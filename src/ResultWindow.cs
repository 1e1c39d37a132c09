using UnityEngine;

/// <summary>
/// The result window: inactive while closed; InitOpenAnimation closes it and readies the next opening.
/// </summary>
public class ResultWindow : MonoBehaviour {

	public void InitOpenAnimation(){
		transform.localScale = Vector3.one;
		if( gameObject.activeSelf ){
			gameObject.SetActive( false );
		}
	}

	public void Open(){
		if( !gameObject.activeSelf ){
			gameObject.SetActive( true );
		}
	}
}
