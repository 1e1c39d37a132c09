/*
 * Builds the gift box under the given root: a GiftWinodw with a clipped, draggable panel, two tab
 * buttons and an open button. One present row inside the panel is kept as indexOriginal.
 */
using UnityEngine;

/// <summary>
/// The gift box of `ModeSelect`: the present list from the game's server, its tabs and the open button.
/// </summary>
public static partial class Scenes {

	public static void BuildGiftWindow( Transform parent ){
		GiftWinodw gift = Ui.Add< GiftWinodw >( "GiftWindow", parent );
		GameObject window = gift.gameObject;
		gift.draggablePanel = Ui.Add< UIPanel >( "DraggablePanel", gift.transform );
		// NGUI's clipRange gives the centre and then the size, so this is a 560 by 500 area
		// centred on the panel.
		gift.draggablePanel.clipRange = new Vector4( 0, 0, 560, 500 );
		gift.dragCollider = Ui.Add< UIDragPanelContents >( "DragCollider", gift.draggablePanel.transform );
		gift.dragCollider.gameObject.AddComponent< BoxCollider >();

		// Both tabs and the open button send their methods to the gift window object; the tab
		// labels start empty.
		gift.giftTabLabel = Ui.Label( "Label", Ui.Button( "GiftTab", gift.transform, window, "GetList" ).transform, string.Empty );
		gift.recordTabLabel = Ui.Label( "Label", Ui.Button( "RecordTab", gift.transform, window, "GetHistory" ).transform, string.Empty );
		// The open button and its NEW label go under parent rather than inside the gift window.
		gift.openButton = Ui.Button( "OpenButton", parent, window, "ClickOpenButton" ).gameObject;
		gift.newLabel = Ui.Label( "NewLabel", gift.openButton.transform, "NEW" );

		// One present: the template that the list copies.
		GiftIndex index = Ui.Add< GiftIndex >( "GiftIndex", gift.draggablePanel.transform );
		index.transform.localPosition = new Vector3( 0, 200, 0 );
		index.background = Ui.Sprite( "Background", index.transform, "gift_frame" );
		index.icon = Ui.Sprite( "Icon", index.transform, string.Empty );
		index.textLabel = Ui.Label( "Text", index.transform, string.Empty );
		index.insertTimeLabel = Ui.Label( "InsertTime", index.transform, string.Empty );
		index.getTimeLabel = Ui.Label( "GetTime", index.transform, string.Empty );
		index.getCountLabel = Ui.Label( "Count", index.transform, string.Empty );
		// GetButton sends OnClick to its own row.
		index.getButton = Ui.Button( "GetButton", index.transform, index.gameObject, "OnClick" );
		Ui.Label( "Label", index.getButton.transform, string.Empty );
		gift.indexOriginal = index;
	}
}
