using UnityEngine;

/// <summary>
/// The score, shown on its label.
/// </summary>
public class Score : MonoBehaviour {

	public int currentValue;

	public UILabel label;

	void Update () {
		label.text = currentValue.ToString();
	}
}
