using UnityEngine;

/// <summary>
/// Small helpers with which the scenes build their objects in code, as the scene files would hold them.
/// </summary>
public static class Ui {

	public static GameObject Obj( string name, Transform parent ){
		GameObject go = new GameObject( name );
		if( parent != null ){
			go.transform.parent = parent;
		}
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		return go;
	}

	public static T Add< T >( string name, Transform parent ) where T : Component {
		return Obj( name, parent ).AddComponent< T >();
	}

	public static UISprite Sprite( string name, Transform parent, string spriteName ){
		UISprite sprite = Add< UISprite >( name, parent );
		sprite.spriteName = spriteName;
		return sprite;
	}

	public static UILabel Label( string name, Transform parent, string text ){
		UILabel label = Add< UILabel >( name, parent );
		label.text = text;
		return label;
	}

	// A clickable object that sends method (with param when set) to target.
	public static TouchMessage Button( string name, Transform parent, GameObject target, string method, string param = null ){
		TouchMessage button = Add< TouchMessage >( name, parent );
		button.gameObject.AddComponent< BoxCollider >();
		if( target != null ){
			button.sendObjects.Add( new TouchMessage.SendObject { sendObject = target, methodName = method, stringParam = param } );
		}
		return button;
	}

	public static ParticleSystem Particle( string name, Transform parent ){
		ParticleSystem particle = Add< ParticleSystem >( name, parent );
		particle.gameObject.AddComponent< MeshRenderer >();
		return particle;
	}
}
