using UnityEngine;

/// <summary>
/// An effect at a block: a copy of this object, or a new sprite, grows in there and is removed when done.
/// </summary>
public class BlockEffect : MonoBehaviour {

	public float time = 0.4f;

	// Shows a copy of this effect at the block.
	public void Create( Block block ){
		GameObject effect = (GameObject)Instantiate( gameObject );
		effect.transform.parent = block.transform.parent;
		effect.transform.localScale = transform.localScale;
		Show( effect, block, time );
	}

	// Shows the sprite of that name at the block, for the effects that have no object of their own.
	public static void Create( string spriteName, Block block ){
		GameObject effect = new GameObject( spriteName );
		effect.AddComponent< UISprite >().spriteName = spriteName;
		effect.AddComponent< BlockEffect >();
		effect.transform.parent = block.transform.parent;
		effect.transform.localScale = block.sprite.transform.localScale;
		Show( effect, block, 0.4f );
	}

	static void Show( GameObject effect, Block block, float time ){
		effect.transform.localPosition = block.transform.localPosition + Vector3.back * 5;
		effect.SetActive( true );
		iTween.ScaleFrom( effect, iTween.Hash( "scale", Vector3.zero, "time", time, "oncomplete", "Finish" ) );
	}

	void Finish(){
		Destroy( gameObject );
	}
}
