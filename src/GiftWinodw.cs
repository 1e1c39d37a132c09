/*
 * Shows the player's gifts in a scrolling panel: either the unclaimed list or the claim history,
 * both fetched from the same server by device id. Each fetch first destroys the current rows and
 * resets the panel's position and clip range to the values saved in Start. The success callback
 * then builds one GiftIndex per present, stacked indexHeight apart, and resizes the clip range and
 * drag collider to the row count. Both requests share the single jsonOperation field, so a success
 * callback reads whichever request last replaced it.
 */
using System.Collections.Generic;
using UnityEngine;
using ObveZa.MonoBehaviour.WWW.Json;

public class GiftWinodw : MonoBehaviour
{


    /// <summary>
    /// Vertical spacing of the rows; it is also the unit for the clip range and the drag collider
    /// size.
    /// </summary>
    private const float indexHeight = 105.0f;
    /// <summary>
    /// Captured once in Start and restored before every fetch, so each new list starts unscrolled.
    /// </summary>
    private Vector3 draggablePanelDefaultPosition;
    private Vector4 draggablePanelDefaultClipRange;

    public UIPanel draggablePanel;
    public UIDragPanelContents dragCollider;

    public UILabel giftTabLabel;
    public UILabel recordTabLabel;

    public GiftIndex indexOriginal;

    /// <summary>
    /// Rows currently shown; they are destroyed and cleared before each fetch.
    /// </summary>
    private List<GiftIndex> indexList = new List<GiftIndex>();
    private JsonOperation jsonOperation;

    public GameObject openButton;
    public UILabel newLabel;
	
	// Use this for initialization
	void Start () {

        giftTabLabel.text = Global.country == "JP" ? "プレゼント" : "GIFT"; 
		
        recordTabLabel.text = Global.country == "JP" ? "りれき" : "RECORD"; 
        // The template is hidden so only clones appear; CreateIndex activates each clone.
        if (indexOriginal.gameObject.activeSelf)
        {
            indexOriginal.gameObject.SetActive(false);
        }
        draggablePanelDefaultPosition = draggablePanel.transform.localPosition;
        draggablePanelDefaultClipRange = draggablePanel.clipRange;
        GetList();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    //プレゼント一覧の取得
    void GetList()
    {
        for (int i = 0; i < indexList.Count; i++)
        {
            Destroy(indexList[i].gameObject);
        }
        indexList.Clear();

        // An active SpringPanel would keep moving the panel toward its own target, so it is
        // disabled before the position is reset.
        if (draggablePanel.GetComponent<SpringPanel>() != null)
        {

            draggablePanel.GetComponent<SpringPanel>().enabled = false;
        }

        draggablePanel.transform.localPosition = draggablePanelDefaultPosition;
        draggablePanel.clipRange = draggablePanelDefaultClipRange;
        jsonOperation = JsonManager.Create(
            "http://203.0.113.10:8080/puzzlelineweb/rest/user/requestPresentList",
            GetListSuccess,
            new string[] { "device_id", Global.deviceId });
        jsonOperation.Start();
    }
    void GetListSuccess()
    {
        // Reads the response of the request that just finished into Data.
        Data data = jsonOperation.GetJson<Data>();
        CreateIndex(data);

        for (int i = 0; i < indexList.Count; i++)
        {
            // The claim-time label is blanked on every row of the unclaimed list.
            indexList[i].getTimeLabel.text = string.Empty;
        }

        UpdatePanelClipRange();
        UpdateDragCollider();
        // The new marker shows only when at least one gift is waiting, and a non-empty list also
        // stores 1 under plesentIconActive.
        bool isActive = indexList.Count > 0;
        if (newLabel.gameObject.activeSelf != isActive)
        {
            newLabel.gameObject.SetActive(isActive);
        }

        if (indexList.Count > 0)
        {
            PlayerPrefs.SetInt("plesentIconActive", 1); 
        }

        if (openButton.gameObject.activeSelf != isActive)
        {
        }
    }
    //記録の取得
    void GetHistory()
    {
        for (int i = 0; i < indexList.Count; i++)
        {
            Destroy(indexList[i].gameObject);
        }
        indexList.Clear();
        if (draggablePanel.GetComponent<SpringPanel>() != null)
        {

            draggablePanel.GetComponent<SpringPanel>().enabled = false;
        }
        draggablePanel.transform.localPosition = draggablePanelDefaultPosition;
        draggablePanel.clipRange = draggablePanelDefaultClipRange;
        jsonOperation = JsonManager.Create(
            "http://203.0.113.10:8080/puzzlelineweb/rest/user/requestPresentHistory",
            GetHistorySuccess,
            new string[] { "device_id", Global.deviceId });
        jsonOperation.Start();
    }
    void GetHistorySuccess()
    {
        Data data = jsonOperation.GetJson<Data>();
        CreateIndex(data);
        for (int i = 0; i < indexList.Count; i++)
        {
            // Hide greys history rows and removes their button, and only the claim time is shown.
            indexList[i].Hide();
            indexList[i].insertTimeLabel.text = string.Empty;
        }

        UpdatePanelClipRange();
        UpdateDragCollider();
    }
    //プレゼントの情報一個分を作る
    private void CreateIndex(Data data)
    {
        for (int i = 0; i < data.present_list.Length; i++)
        {
            GiftIndex index = GameObject.Instantiate(indexOriginal) as GiftIndex;

            index.transform.parent = indexOriginal.transform.parent;
            index.transform.localScale = indexOriginal.transform.localScale;
            // Rows are placed by the count built so far: the third row (count 2) sits 210 units
            // below the template.
            index.transform.localPosition = indexOriginal.transform.localPosition + Vector3.down * indexHeight * indexList.Count;
            index.gameObject.SetActive(true);
            index.textLabel.text = data.present_list[i].userMessage;
            index.insertTimeLabel.text = data.present_list[i].insertDatetime;
            index.getTimeLabel.text = data.present_list[i].presentGetTime;
            index.id = data.present_list[i].id;
            index.presentType = data.present_list[i].presentType;
            index.elementId = data.present_list[i].elementId;
            index.elementVolume = data.present_list[i].elementVolume;
            index.getCountLabel.text = index.elementVolume.ToString();
            // Picks the icon sprite by gift type, using the same categories that GiftIndex.GetGift
            // applies.
            switch ((BuyButton.Category)index.presentType)
            {
                //コンティニューチケット
                case BuyButton.Category.ContinueTicket:
                    index.icon.spriteName = "continue";
                    break;
                //ライフアップ
                case BuyButton.Category.LifeUp:
                    index.icon.spriteName = "life";
                    break;
                //ピコハン
                case BuyButton.Category.Hammer:
                    index.icon.spriteName = "sword";
                    break;
                //レインボー
                case BuyButton.Category.Rainbow:
                    index.icon.spriteName = "block_19_1";
                    break;
                //ライフリミットプラス
                case BuyButton.Category.LifeLimitPlus:
                    index.icon.spriteName = "add_life";
                    break;
                //ダイヤモンド
                case BuyButton.Category.Diamond_1:
                    index.icon.spriteName = "diamond_3";
                    break;
                //ステージアンロック
                case BuyButton.Category.StageUnlock:
                    index.icon.spriteName = "frame_6_1";
                    break;
                //難しいステージアンロック
                case BuyButton.Category.DifficultStageUnlock:
                    index.icon.spriteName = "frame_6_6";
                    break;
                // A row of an unknown type is kept but loses its button, so it cannot be claimed.
                default:
                    //定義してないバージョンが来た場合は受け取れないようにする
                    index.textLabel.text = Global.country == "JP" ? "バージョン未対応" : "Version not supported";
                    Destroy(index.getButton.gameObject);
                    break;
            }
            indexList.Add(index);
        }
    }
    private void UpdatePanelClipRange()
    {
        // With fewer than five rows, the clip shrinks to fit them. For 2 rows the centre is
        // 105×2×-0.5+15 = -90 and the height is 105×2+30 = 240. From five rows on, the clip range
        // restored before the fetch is kept.
        if (indexList.Count < 5)
        {
            draggablePanel.clipRange = new Vector4(draggablePanel.clipRange.x, indexHeight * indexList.Count * -0.5f + 15.0f, draggablePanel.clipRange.z, indexHeight * indexList.Count + 30.0f);
        }
    }
    private void UpdateDragCollider()
    {
        // The drag area is 105 high per row, so an empty list gives a zero-height collider.
        dragCollider.transform.localScale = new Vector3(dragCollider.transform.localScale.x, indexHeight * indexList.Count, dragCollider.transform.localScale.z);
    }
    void ClickOpenButton()
    {
        // Opening hides the new marker and fetches the list again.
        if (newLabel.gameObject.activeSelf)
        {
            newLabel.gameObject.SetActive(false);
        }
        GetList();
    }

    [System.Serializable]
    public class Data
    {

        private int page_max;
        /// <summary>
        /// Field names follow the server's JSON keys; this class reads only present_list.
        /// </summary>
        public Present[] present_list;

        //プレゼント情報
        [System.Serializable]
        public class Present
        {
            public int id;
            public int userId;
            public int senderId;
            public int presentType;
            public int elementId;
            public int elementVolume;
            public int isPending;
            public string insertDatetime;
            public string presentGetTime;
            public string userMessage;
        }
    }

}
