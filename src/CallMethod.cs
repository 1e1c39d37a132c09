using UnityEngine;

/// <summary>
/// A method call kept for later: Send() sends methodName to gameObject, with param when one is set.
/// </summary>
[System.Serializable]
public class CallMethod {

	public GameObject gameObject;
	public string methodName;
	public string param;

	public CallMethod( GameObject gameObject, string methodName, string param ){
		this.gameObject = gameObject;
		this.methodName = methodName;
		this.param = param;
	}

	public void Send(){
		if( gameObject == null ){
			return;
		}
		if( string.IsNullOrEmpty( param ) ){
			gameObject.SendMessage( methodName );
		}else{
			gameObject.SendMessage( methodName, param );
		}
	}
}
