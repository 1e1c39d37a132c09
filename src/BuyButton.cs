using UnityEngine;

/// <summary>
/// A shop button; its Category also names the types of the presents from the game's server.
/// </summary>
public class BuyButton : MonoBehaviour {

	public enum Category {
		ContinueTicket,
		LifeUp,
		Hammer,
		Rainbow,
		LifeLimitPlus,
		Diamond_1,
		StageUnlock,
		DifficultStageUnlock,
	}
}
