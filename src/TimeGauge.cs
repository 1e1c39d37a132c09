using UnityEngine;

/// <summary>
/// Time left: counts down while not stopped and shows what is left as the gauge's width.
/// </summary>
public class TimeGauge : MonoBehaviour {

	public float timeMax = 60.0f;
	public float time;
	public bool stop;
	public GameObject gauge;

	void Awake () {
		time = timeMax;
	}

	void Update () {
		if( !stop ){
			time = Mathf.Max( 0.0f, time - Time.deltaTime );
		}
		gauge.transform.localScale = new Vector3( time / timeMax, 1.0f, 1.0f );
	}

	public void AddTime( float addTime ){
		time = Mathf.Min( timeMax, time + addTime );
	}
}
