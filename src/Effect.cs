/*
 * Pops up a combo effect: TweenEffect finds the effectLevel band holding the combo, shows that
 * entry's sprite at its atlas pixel size, and grows the object from near zero to full size over
 * TIME with iTween. iTween's oncomplete message then calls FinishScale, which re-enables the color
 * tween that TweenEffect reset and disabled.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Effect : MonoBehaviour {

	public const float TIME = 0.3f;
	public const float DELAY = 0.3f;

	[System.Serializable]
	public class EffectLevel{
		public int combo;
		public string spriteName;
	}

	public List< EffectLevel > effectLevel;

	public UISprite sprite;
	public TweenColor color;

	public void TweenEffect( int combo ){
		if( effectLevel == null || effectLevel.Count == 0 ){
			return;
		}

		if( effectLevel[0].combo > combo ){
			return;
		}

		if( sprite == null ){
			return;
		}

		for( int i = 0 ; i < effectLevel.Count - 1 ; ++i ){
			if( effectLevel[i] == null || effectLevel[i+1] == null ){
				continue;
			}

			// The last pair also matches combos at or above the final threshold, which show the
			// last entry's sprite.
			if( ( effectLevel[i].combo <= combo && combo < effectLevel[i+1].combo ) || ( i == effectLevel.Count - 2 && effectLevel[i+1].combo <= combo )){
				// With thresholds 5, 10, 20: combo 12 matches i=1 and picks level 1; combo 25
				// matches the last pair and picks level 2; combo 3 has already returned.
				int level = ( effectLevel[i+1].combo <= combo ) ? i + 1 : i;

				if( sprite != null ){
					color.Reset();
					color.enabled = false;
					sprite.spriteName = effectLevel[level].spriteName;

					sprite.gameObject.transform.localScale = new Vector3( sprite.outerUV.width * sprite.mainTexture.width, sprite.outerUV.height * sprite.mainTexture.height, sprite.gameObject.transform.localScale.z );
					sprite.alpha = 1;

					gameObject.transform.localScale = Vector3.one * 0.0001f;
					iTween.ScaleTo( gameObject, iTween.Hash( 
						"x", 1,
						"y", 1,
						"z", 1,
						"time", TIME,
						"islocal", true,
						"oncomplete", "FinishScale"
					) );
				}

				return;
			}


		}
	}

	void FinishScale(){
		if( color == null ){
			return;
		}
		color.enabled = true;
	}

}
