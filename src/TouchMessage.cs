using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A button: a click sends each entry's method to its object, with stringParam when one is set.
/// </summary>
public class TouchMessage : MonoBehaviour {

	[System.Serializable]
	public class SendObject {
		public GameObject sendObject;
		public string methodName;
		public string stringParam;
	}

	public List< SendObject > sendObjects = new List< SendObject >();

	void OnClick () {
		// A copy, since a receiver may clear this list (an invited friend's button, say).
		foreach( SendObject send in new List< SendObject >( sendObjects ) ){
			if( send.sendObject == null ){
				continue;
			}
			if( string.IsNullOrEmpty( send.stringParam ) ){
				send.sendObject.SendMessage( send.methodName );
			}else{
				send.sendObject.SendMessage( send.methodName, send.stringParam );
			}
		}
	}
}
