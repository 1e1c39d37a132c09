using UnityEngine;

/// <summary>
/// A shop entry bought with diamonds: opens its buy window.
/// </summary>
public class BuyDiamondButton : MonoBehaviour {

	public MessageWindow buyWindow;

	public void OpenBuyWindow(){
		buyWindow.Open();
	}
}
