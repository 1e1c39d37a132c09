using UnityEngine;

/// <summary>
/// Lives across scenes and loads them by name.
/// </summary>
public class SceneManager2 : MonoBehaviour {

	public static SceneManager2 instance;

	void Awake () {
		instance = this;
		DontDestroyOnLoad( gameObject );
	}

	public void Load( string sceneName ){
		Application.LoadLevel( sceneName );
	}
}
