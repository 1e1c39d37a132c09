using UnityEngine;

/// <summary>
/// Breathes: the object's scale swells and shrinks by a little, while enabled.
/// </summary>
public class BreathMove : MonoBehaviour {

	public float speed = 1f;	// breaths a second
	public float depth = 0.05f;	// how far the scale swells, e.g. 0.05 is 5%

	Vector3 baseScale;
	float timer;

	void Start () {
		baseScale = transform.localScale;
	}

	void Update () {
		timer += Time.deltaTime;
		transform.localScale = baseScale * ( 1f + depth * Mathf.Sin( timer * Mathf.PI * 2f * speed ) );
	}
}
