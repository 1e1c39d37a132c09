using UnityEngine;

/// <summary>
/// The life heart of the ready window: a life spent pops it, then the caller goes on.
/// </summary>
public class Heart : MonoBehaviour {

	public float time = 0.5f;

	// Pops the heart out from twice its size, then sends method to target.
	public void PlayAnimation( GameObject target, string method ){
		iTween.ScaleFrom( gameObject, iTween.Hash(
			"islocal", true,
			"scale", transform.localScale * 2f,
			"time", time,
			"easetype", iTween.EaseType.easeOutBounce,
			"oncomplete", method,
			"oncompletetarget", target
		));
	}
}
