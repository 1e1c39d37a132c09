/*
 * One row of the gift list. Claiming it applies the gift to the save data by type, reports the
 * claim to the server and greys the row out. presentType is read as a BuyButton.Category. Item
 * counts grow by elementVolume, while stage unlocks write elementId as a minimum value for the
 * first elementVolume stages and then reload the current scene. GiftWinodw fills the public fields
 * when it builds the row, and it calls Hide directly on history rows.
 */
using UnityEngine;

public class GiftIndex : MonoBehaviour
{

    //変数
    public UILabel textLabel;
    public UILabel insertTimeLabel;
    public UILabel getTimeLabel;
    public UILabel getCountLabel;
    public UISprite icon;
    public UISprite background;
    public TouchMessage getButton;
    public int id;
    public int presentType;
    public int elementId;
    public int elementVolume;
    public int isPending;
    private ObveZa.MonoBehaviour.WWW.Json.JsonOperation jsonOperation;

    // Use this for initialization
    void Start()
    {
        //受け取りボタンのテキスト設定
        UILabel label = null;
        // The button and a child label may both be absent, so each is checked before the label
        // text is set.
        if (getButton != null)
        {
            label = getButton.GetComponentInChildren<UILabel>();
        }
        if (label != null)
        {
            label.text = Global.country == "JP" ? "受け取る" : "Get";
        }

    }

    // Update is called once per frame
    void Update()
    {

    }
    void OnClick()
    {
        // Applies the gift first, then greys the row and removes its button so the row cannot be
        // claimed again.
        GetGift();
        Hide();
    }
    private void GetGift()
    {
        switch ((BuyButton.Category)presentType)
        {
            //コンティニューチケット
            case BuyButton.Category.ContinueTicket:
                SaveData.instance.data.continuePoint += elementVolume;
                break;
            //ライフアップ
            case BuyButton.Category.LifeUp:
                SaveData.instance.data.chancePoint += elementVolume;
                break;
            //ピコハン
            case BuyButton.Category.Hammer:
                SaveData.instance.data.hammerPoint += elementVolume;
                break;
            //レインボー
            case BuyButton.Category.Rainbow:
                SaveData.instance.data.rainbowPoint += elementVolume;
                break;
            //ライフリミットプラス
            case BuyButton.Category.LifeLimitPlus:
                // Raises addChance and chancePoint by the same amount.
                SaveData.instance.data.addChance += elementVolume;
                SaveData.instance.data.chancePoint += elementVolume;
                break;
            //ダイヤモンド
            case BuyButton.Category.Diamond_1:
                SaveData.instance.data.diamondPoint += elementVolume;
                break;
            //ステージアンロック
            case BuyButton.Category.StageUnlock:
                WorldManager.worldMode = WorldManager.Mode.Normal;
                // Stages 1 to elementVolume get a value of at least elementId, and higher values
                // are kept. For example, elementVolume 3, elementId 2 and stageStars [3] give [3,
                // 2, 2], and StageSave runs for stages 1, 2 and 3.
                for (int stageNumber = 0; stageNumber < elementVolume; stageNumber++)
                {
                    if (SaveData.instance.data.stageStars.Count < stageNumber + 1)
                    {
                        SaveData.instance.data.stageStars.Add(elementId);
                    }
                    else if (SaveData.instance.data.stageStars[stageNumber] < elementId)
                    {
                        SaveData.instance.data.stageStars[stageNumber] = elementId;
                    }
                    SaveData.instance.StageSave(0, stageNumber+1, SaveData.instance.data.stageStars[stageNumber]);
                }
                // Reloads the scene that is currently loaded, by its name.
                SceneManager2.instance.Load(Application.loadedLevelName);
                break;
            //難しいステージアンロック
            case BuyButton.Category.DifficultStageUnlock:
                // Same steps on the difficult list, saved with 1 instead of 0 as the first
                // StageSave argument.
                WorldManager.worldMode = WorldManager.Mode.Difficult;
                for (int stageNumber = 0; stageNumber < elementVolume; stageNumber++)
                {
                    if (SaveData.instance.stageStarsData.difficult.Count < stageNumber + 1)
                    {
                        SaveData.instance.stageStarsData.difficult.Add(elementId);
                    }
                    else if (SaveData.instance.stageStarsData.difficult[stageNumber] < elementId)
                    {
                        SaveData.instance.stageStarsData.difficult[stageNumber] = elementId;
                    }
                    SaveData.instance.StageSave(1, stageNumber+1, SaveData.instance.stageStarsData.difficult[stageNumber]);
                }
                SceneManager2.instance.Load(Application.loadedLevelName);
                break;
        }

        // Runs for every type, including one that no case matched. It reports the claim with the
        // device id and this gift's id and does not wait for a result.
        jsonOperation = ObveZa.MonoBehaviour.WWW.Json.JsonManager.Create(
            "http://203.0.113.10:8080/puzzlelineweb/rest/user/requestPresentItem", new string[] { "device_id", Global.deviceId, "present_id", id.ToString()});
        jsonOperation.Start();

    }

    public void Hide()
    {
        // A half-grey icon and background mark the gift as taken, and destroying the button
        // prevents further claims.
        icon.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
        background.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);

        Destroy(getButton.gameObject);
    }
}
