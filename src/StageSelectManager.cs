/*
 * Runs the stage select screen. On Start it clones a grid of stage icons for the current world,
 * sizes the drag area and scrolls the camera to the chosen stage. After that, each Update
 * refreshes the life timer, shop counts and diamond count from SaveData. Button handlers change
 * WorldManager's world number or mode and set the static firstFlag, which StartDragCamera reads on
 * a later Start. The static autoNextStageOpen flag, set through SetNextStageMotion, makes the next
 * Start play an unlock animation whose iTween callbacks chain PlayStageParticle and then
 * SetNextStageReadyWindow.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageSelectManager : MonoBehaviour {
    //ステージを表示するアイコンの総数
    public const int stageIconTotal = 1000;
    //極みが開放されるステージ数
    public const int difficultUnlockStage = 50;
    //イベントが開放されるステージ数
    public const int eventUnlockStage = 15;
    //ブロックのアンロック数
    private const int UNLOCK_RAINBOW_BLOCK = 20;
    /// <summary>
    /// Each block threshold is a stage number. The item counts as unlocked once the cleared count +
    /// 1 reaches it, and CheckUnlock grants one of that item when the current stage number equals
    /// it. The six thresholds in this class all differ, so a stage matches at most one unlock case.
    /// </summary>
    private const int UNLOCK_SLOW_BLOCK = 25;
    private const int UNLOCK_BOMB_BLOCK = 5;
    private const int UNLOCK_CROSS_BLOCK = 10;

    private Vector3 vecTemp; //ベクトル作っとけ君

    /// <summary>
    /// Button i covers stageButtonStartStages[i] through stageButtonStartStages[i+1]-1, e.g.
    /// 61..160. The last entry only closes the final range, so stageButtonList must hold fewer
    /// entries than this array.
    /// </summary>
    public static int[] stageButtonStartStages = { 1, 61, 161, 301, 441, 581, 801 }; //ステージ選択のステージごとに見せる位置の設定をする場所

    /// <summary>
    /// Static, so it keeps its value across scene loads; every world-switch method sets it back to
    /// true.
    /// </summary>
    public static bool firstFlag = true; //プログラム自体が起動してから初めてかどうか

    public UISprite background;

    public UISprite backButton;

    public StageIconManager stageIconManager;

    public UnityEngine.GameObject stageButtons;

    public UIPanel stagePanel;

    public List<TouchMessage> stageButtonList;

    /// <summary>
    /// Set on the first Update so that LateInit runs once per instance of this screen.
    /// </summary>
    private bool lateInitSuccess = false; //LateInitの処理が出来たかどうかの判定

    public UIDraggableCamera dragCamera;

    public UIDragCamera cameraDragCollider;

    public UILabel timerLabel;

    public BuyDiamondButton lifePointBuyButton;

    public MessageWindow shopWindow;

    public List<UILabel> shopLifeText;
    public List<UILabel> shopHammerText;
    public List<UILabel> shopContinueText;
    public List<UILabel> shopRainbowText;
    public List<UILabel> shopLifeLimitPlusText;
    public List<UILabel> shopSlowText;
    public List<UILabel> shopBombText;
    public List<UILabel> shopCrossText;

    public MessageWindow diamondShopWindow;

    public List<StageIcon> stageIcons; //クローンされて配置されている一個目のステージアイコン配列
    /// <summary>
    /// Receives every clone made by InitStageIcon; its count feeds the drag area height in
    /// StartDragCamera.
    /// </summary>
    public List<StageIcon> stageIconsAll; //すべてのステージアイコン。

    //次回のステージ選択で次ステージ開放の演出を行うかどうか
    private static bool autoNextStageOpen = false;

    //アイコンを配置するときに、次のアイコンを配置する場所のオフセットとなるＹ値
    public float copyOffsetY;

	public GameObject nextWorldButton;

	public GameObject prevWorldButton;

	public GameObject difficultWorldButton;

    public MessageWindow readyWindow;

    public Heart heart;

    public UnityEngine.GameObject treasureWindow;

    public UISprite treasureSprite;

    public UISprite treasureItem;

    public UILabel treasureNum;

    /// <summary>
    /// checkSprite and the three references below are scratch fields, overwritten on each
    /// checkItemLock or UseItem call.
    /// </summary>
    private GameObject checkSprite;

    private UILabel titleLabel;

    private UISprite itemSprite;

    private UISprite lockSprite;

    public GameObject animeFilter;

    public ParticleSystem stageParticle;

    /// <summary>
    /// Found by InitNextStageMotion and read by the iTween callbacks that follow it; stays null
    /// when no icon matches the stage number.
    /// </summary>
    private StageIcon nextStageIcon;

    public MessageWindow unlockWindow;

    public UILabel diamondNum;

    public UILabel stageStarNum;

    private void Awake () {

    }

	// Use this for initialization
	void Start () {
        // InitStageIcon must run before StartDragCamera, because the drag area reads stageIconsAll
        // and the camera looks up icons by the names InitStageIcon gives them.
        stageIconManager.Create();
        InitStageIcon();
        StartDragCamera();
        InitLife();
        InitNextStageMotion();
        InitDiamond();

        for(int i = 0; i < stageButtonList.Count; i++) {
            // For i = 1 the text is "61,160". The button shows once the stars count reaches 60,
            // one less than the range's first stage, so a range appears as soon as its first stage
            // is the next to play.
            stageButtonList[i].sendObjects[0].stringParam = string.Empty + stageButtonStartStages[i] + "," + (stageButtonStartStages[i + 1] - 1);
            stageButtonList[i].gameObject.SetActive(WorldManager.GetStageStarsCount() >= stageButtonStartStages[i] - 1);
        }
    }

    private void LateInit () {
        // Outside Normal mode the range buttons are hidden, clipping is removed and the icon
        // manager opens every stage at once, using the same "first,last" string format as the
        // buttons.
        if (WorldManager.worldMode != WorldManager.Mode.Normal) 
        {
            stageButtons.gameObject.SetActive(false);
            stagePanel.clipping = UIDrawCall.Clipping.None;
            stageIconManager.Open("1," + WorldManager.GetStageTotal());
        }
    }

    private void SetScoreSuccess (bool result) {
        Debug.Log("AAAAAAA5_" + result);
    }

    // Update is called once per frame
    void Update () {
        // Running this from the first Update rather than from Start means every object's Start in
        // the scene has already run.
        if (!lateInitSuccess) {
            lateInitSuccess = true;
            LateInit();
        }
        UpdateLife();
        UpdateShop();
        UpdateDiamond();
    }

    private void StartDragCamera () {
        if (firstFlag) {
            // Only on the first visit since launch, or after a mode switch sets firstFlag
            // again: the next stage to play, cleared count + 1 (stage 1 for a new player).
            WorldManager.SetStageNumber(WorldManager.GetStageStarsCount() + 1);
            firstFlag = false;
        }

        //放置されているステージアイコンの数によってスクロール可能な箇所の大きさを調整する
        vecTemp = cameraDragCollider.transform.localScale;
        // Example with 36 original icons and 108 clones: the height grows by copyOffsetY * 36 *
        // 1.08, i.e. about 38.9 row offsets, and the width becomes 1.5 screen widths.
        vecTemp.x = UnityEngine.Screen.width * 1.5f;
        vecTemp.y += copyOffsetY * (stageIcons.Count * (stageIconsAll.Count / 100.0f));
        cameraDragCollider.transform.localScale = vecTemp;

        // Icons are named with three digits by InitStageIcon, so stage 7 is looked up as "007".
        UnityEngine.GameObject targetObj = UnityEngine.GameObject.Find(WorldManager.GetStageNumber().ToString("000"));

        // When no object has that name, the camera keeps its current position.
        if (targetObj == null)
        {
            return;
        }

        Vector3 vec = dragCamera.transform.localPosition;

        vec.y = targetObj.transform.localPosition.y;

        dragCamera.transform.localPosition = vec;
    }

    private void SetCameraTargetIcon (string index) {
        // int.Parse throws on text that is not a whole number, so the message parameter must be
        // digits only.
        WorldManager.SetStageNumber(int.Parse(index));
    }

    private void InitLife () {
    }

    private void UpdateLife () {
        // The timer is in seconds; 125 shows as "02:05". The int cast drops any fraction before
        // the division and the remainder.
        timerLabel.text = ((int)SaveData.instance.data.addChanceTimer / 60).ToString("00") + ":" + ((int)SaveData.instance.data.addChanceTimer % 60).ToString("00");
    }

    public void OpenLifePointBuyWindow () {
        lifePointBuyButton.OpenBuyWindow();
    }

    private void OpenShopWindow () {
        shopWindow.openFlag = true;
    }

    private void OpenDiamondShopWindow () {
        diamondShopWindow.openFlag = true;
    }

    private void UpdateShop () {
        // Runs every frame, so each label follows SaveData without any change notice.
        for (int i = 0 ; i < shopLifeText.Count; i++) {
            // Shows only the lives above chanceMax, e.g. 7 → "+2". A space is shown otherwise.
            if (SaveData.instance.data.chancePoint > SaveData.instance.chanceMax) {
                shopLifeText[i].text = "+" + (SaveData.instance.data.chancePoint - SaveData.instance.chanceMax);
            } else {
                shopLifeText[i].text = " ";
            }
        }

        for (int i = 0 ; i < shopHammerText.Count; i++) {
            shopHammerText[i].text = "x" + SaveData.instance.data.hammerPoint;
        }

        for (int i = 0 ; i < shopContinueText.Count; i++) {
            shopContinueText[i].text = "x" + SaveData.instance.data.continuePoint;
        }

        for (int i = 0 ; i < shopRainbowText.Count; i++) {
            shopRainbowText[i].text = "x" + SaveData.instance.data.rainbowPoint;
        }

        for (int i = 0 ; i < shopLifeLimitPlusText.Count; i++) {
            // Shows the current life limit: the base maximum plus the bought extra.
            shopLifeLimitPlusText[i].text = "x" + (SaveData.instance.chanceMax + SaveData.instance.data.addChance);
        }


        for (int i = 0; i < shopSlowText.Count; i++) {
            shopSlowText[i].text = "x" + SaveData.instance.data.slowPoint;
        }

        for (int i = 0; i < shopBombText.Count; i++) {
            shopBombText[i].text = "x" + SaveData.instance.data.bombPoint;
        }

        for (int i = 0; i < shopCrossText.Count; i++) {
            shopCrossText[i].text = "x" + SaveData.instance.data.crossPoint;
        }
    }

    //全部で何個のステージアイコンを使うか決める
    private void InitStageIcon () {
        // A negative world number means none is chosen yet, so the world is derived from progress.
        // For example, 250 stars gives world 2.
        if (WorldManager.GetWorldNumber() < 0) {
            WorldManager.SetWorldNumber(WorldManager.GetStageStarsCount() / 100);
            // When every stage is cleared and the count is a multiple of 100, the division points
            // one past the last world. With 300 stars out of 300 stages it gives 3, which is
            // stepped back to 2.
            if(WorldManager.GetStageStarsCount() >= WorldManager.GetStageTotal() && WorldManager.GetStageStarsCount() % 100 == 0) {
                WorldManager.SetWorldNumber(WorldManager.GetWorldNumber() - 1);
            }
        }

        //左のボタンを表示するか否かの判定
        if (WorldManager.GetWorldNumber() <= 0) {
            WorldManager.SetWorldNumber(0);
            if(prevWorldButton.activeSelf) {
                prevWorldButton.SetActive(false);
            }
        }

        //右のボタンを表示するか否かの判定
        //設定しているステージナンバーが、現在のワールドの最大値＜＝解放されているステージナンバーである時に右のボタンを表示する
		if(WorldManager.GetStageStarsCount() < (WorldManager.GetWorldNumber() + 1) * 100 || WorldManager.GetWorldNumber() + 1 > (WorldManager.GetStageTotal() - 1) / 100) {
			if(nextWorldButton.activeSelf) {
				nextWorldButton.SetActive(false);
			}
		}

		//表示するアイコンを何個作るか決める
		int totalNumberInWorld = 100;
		//アイコンを少なめにしたい
		if(WorldManager.GetStageTotal() < (100 * (WorldManager.GetWorldNumber() + 1))) {
			totalNumberInWorld = WorldManager.GetStageTotal() % 100;
		}

		Debug.Log("ステージトータル" + WorldManager.GetStageTotal());
		Debug.Log("ワールドトータル" + WorldManager.GetStageTotal() / 100);
		Debug.Log("ワールドナンバー" + WorldManager.GetWorldNumber());
		Debug.Log("スタートータル" + WorldManager.GetStageStarsCount());
		Debug.Log("ワールドステージトータル" + totalNumberInWorld);

        if (WorldManager.worldMode == WorldManager.Mode.Normal) {
            Debug.Log("通常ステージ");
        }
        else if (WorldManager.worldMode == WorldManager.Mode.Difficult) {
            Debug.Log("極みステージ");
        }

		// The row count is a ceiling division. 50 stages with 36 originals gives 49/36 + 1 = 2
		// rows, or 72 icons, so the last row can carry icons numbered past the world's stages.
		for (int j = 0; j < (totalNumberInWorld - 1) / stageIcons.Count + 1; j++) {
			for(int i = 0; i < stageIcons.Count; i++) {
				//ステージアイコンを複製し、座標を調整する。
				StageIcon tempStageIcon = (Instantiate(stageIcons[i].gameObject) as GameObject).GetComponent<StageIcon>();
				tempStageIcon.transform.parent = stageIcons[i].transform.parent;
				tempStageIcon.transform.localScale = stageIcons[i].transform.localScale;
				// Each row j sits j * copyOffsetY above the originals, keeping their layout inside
				// the row.
				tempStageIcon.transform.localPosition = stageIcons[i].transform.localPosition + Vector3.up * j * copyOffsetY;
                
				//ステージアイコンの配置に応じてステージナンバーを設定
				tempStageIcon.name = (j * stageIcons.Count + i + 1 + 100 * (WorldManager.GetWorldNumber())).ToString("000");

				// Init runs after the name is set, which the numbering may rely on.
				tempStageIcon.Init();

                stageIconsAll.Add(tempStageIcon);
            }
        }

        //大元は３６で表示しちゃダメだし、表示してたら配置がおかしくなっちゃうので消滅させる。
        for (int i = 0; i < stageIcons.Count; i++) {
            // The originals stay only as templates; left active, they would overlap the first row
            // of clones.
            stageIcons[i].gameObject.SetActive(false);
        }

        //極みステージを開放する。
        if (WorldManager.worldMode == WorldManager.Mode.Normal) {
            // In Normal mode the special world button is usable once 49 stages have stars.
            // Otherwise it is made invisible, its collider is off, its parent's BreathMove stops
            // and an "Unlock" child is shown.
            if ((SaveData.instance.data.stageStars.Count) >= difficultUnlockStage - 1) {
                difficultWorldButton.GetComponent<UISprite>().spriteName = "f_special";
                difficultWorldButton.GetComponent<BoxCollider>().enabled = true;
            } else {
                difficultWorldButton.GetComponent<UISprite>().alpha = 0;
                difficultWorldButton.GetComponent<BoxCollider>().enabled = false;
                difficultWorldButton.transform.parent.GetComponent<BreathMove>().enabled = false;
                difficultWorldButton.transform.parent.FindChild("Unlock").gameObject.SetActive(true);
            }

            if (!backButton.gameObject.activeSelf) {
                backButton.gameObject.SetActive(true);
            }
        } else
        {
            // In any other mode the same button switches back to Normal, and the back button is
            // hidden.
            difficultWorldButton.GetComponent<UISprite>().spriteName = "f_normal";
            difficultWorldButton.GetComponent<BoxCollider>().enabled = true;
            if (backButton.gameObject.activeSelf) {
                backButton.gameObject.SetActive(false);
            }
        }

        background.spriteName = WorldManager.GetBackgroundSpriteName();
    }

	private void SetNextWorld() {
		// Removing the colliders from all three world buttons stops them taking further presses on
		// this screen while the world change takes effect.
		Destroy(nextWorldButton.GetComponent<BoxCollider>());
		Destroy(prevWorldButton.GetComponent<BoxCollider>());
		Destroy(difficultWorldButton.GetComponent<BoxCollider>());
		// Only the world number changes here. The icons already built are not rebuilt by this
		// method.
		WorldManager.SetWorldNumber(WorldManager.GetWorldNumber() + 1);
	}

	private void SetPrevWorld() {

		// The filter is turned on before the switch. SetNextStageReadyWindow is the only method
		// here that turns it off.
		if(!animeFilter.activeSelf) {
			animeFilter.SetActive(true);
		}

        Destroy(nextWorldButton.GetComponent<BoxCollider>());
		Destroy(prevWorldButton.GetComponent<BoxCollider>());
		Destroy(difficultWorldButton.GetComponent<BoxCollider>());

		WorldManager.SetWorldNumber(WorldManager.GetWorldNumber() - 1);
	}

	private void SetDifficultWorld () {

		if (!animeFilter.activeSelf) {
			animeFilter.SetActive(true);
		}

		Destroy(nextWorldButton.GetComponent<BoxCollider>());
		Destroy(prevWorldButton.GetComponent<BoxCollider>());
		Destroy(difficultWorldButton.GetComponent<BoxCollider>());

        // Toggles between Normal and Difficult. Going back to Normal also resets
        // StageIconManager's static stageNumberMin and stageNumberMax to -1.
        if (WorldManager.worldMode == WorldManager.Mode.Normal)
        {
            WorldManager.worldMode = WorldManager.Mode.Difficult;
        }
        else
        {
            WorldManager.worldMode = WorldManager.Mode.Normal;
            StageIconManager.stageNumberMin = -1;
            StageIconManager.stageNumberMax = -1;
        }

		// Makes StartDragCamera pick the next stage to play again next time.
		firstFlag = true;
	}

	private void SetSundayWorld() {

		if (!animeFilter.activeSelf) {
			animeFilter.SetActive(true);
		}

        // The day and event switches below only set the mode and firstFlag; they leave the world
        // number and the buttons' colliders as they are.
        WorldManager.worldMode = WorldManager.Mode.Saturday_Sunday;

		firstFlag = true;
	}

	private void SetMondayWorld() {

		if (!animeFilter.activeSelf) {
			animeFilter.SetActive(true);
		}

		WorldManager.worldMode = WorldManager.Mode.Monday;

		firstFlag = true;
	}

	private void SetTuesdayWorld() {

		if (!animeFilter.activeSelf) {
			animeFilter.SetActive(true);
		}

		WorldManager.worldMode = WorldManager.Mode.Tuesday;

		firstFlag = true;
	}

	private void SetWednesdayWorld() {

		if (!animeFilter.activeSelf) {
			animeFilter.SetActive(true);
		}

		WorldManager.worldMode = WorldManager.Mode.Wednesday;

		firstFlag = true;
	}

	private void SetThursdayWorld() {
		if(!animeFilter.activeSelf) {
			animeFilter.SetActive(true);
		}

		WorldManager.worldMode = WorldManager.Mode.Thursday;

		firstFlag = true;
	}

	private void SetFridayWorld() {
		if(!animeFilter.activeSelf) {
			animeFilter.SetActive(true);
		}

		WorldManager.worldMode = WorldManager.Mode.Friday;

		firstFlag = true;
	}

    private void SetEvent1World()
    {
        if (!animeFilter.activeSelf)
        {
            animeFilter.SetActive(true);
        }

        WorldManager.worldMode = WorldManager.Mode.Event1;

        firstFlag = true;
    }


    /// <summary>
    /// clearFlag only affects the treasure display in Difficult mode. The unlock checks for the
    /// four item blocks run in every mode.
    /// </summary>
    public void OpenReadyWindow (bool clearFlag) {
        readyWindow.openFlag = true;

        //アイテムのアンロックチェック

        //レインボーブロックのアンロックチェック
        checkItemLock(readyWindow.transform.FindChild("Panel/DraggablePanel/RainbowBlock").gameObject, UNLOCK_RAINBOW_BLOCK, SaveData.instance.data.rainbowPoint, BlockManager.Type.SameColorRelease);
        //スローブロックのアンロックチェック
        checkItemLock(readyWindow.transform.FindChild("Panel/DraggablePanel/SlowBlock").gameObject, UNLOCK_SLOW_BLOCK, SaveData.instance.data.slowPoint, BlockManager.Type.Slow);
        //爆弾ブロックのアンロックチェック
        checkItemLock(readyWindow.transform.FindChild("Panel/DraggablePanel/BombBlock").gameObject, UNLOCK_BOMB_BLOCK, SaveData.instance.data.bombPoint, BlockManager.Type.Bomb);
        //クロスブロックのアンロックチェック
        checkItemLock(readyWindow.transform.FindChild("Panel/DraggablePanel/CrossBlock").gameObject, UNLOCK_CROSS_BLOCK, SaveData.instance.data.crossPoint, BlockManager.Type.CrossRelease);

        // The treasure window exists only in Difficult mode and is hidden in the others.
        if (WorldManager.worldMode == WorldManager.Mode.Difficult) {
            if(!treasureWindow.activeSelf) {
                treasureWindow.SetActive(true);
            }
            // A cleared stage shows frame_6_6 centred with no item or count. An uncleared one
            // shows frame_6_5 moved 64 units left so the item and its count fit beside it.
            if (clearFlag) {
                treasureSprite.spriteName = "frame_6_6";
                treasureSprite.transform.localPosition = Vector3.zero;
                if(treasureItem.gameObject.activeSelf) {
                    treasureItem.gameObject.SetActive(false);
                }
                if(treasureNum.gameObject.activeSelf) {
                    treasureNum.gameObject.SetActive(false);
                }

            } else { 
                treasureSprite.spriteName = "frame_6_5";
                Vector3 tempVec = Vector3.zero;
                tempVec.x = -64f;
                treasureSprite.transform.localPosition = tempVec;
                if(!treasureItem.gameObject.activeSelf) {
                    treasureItem.gameObject.SetActive(true);
                }
                if (!treasureNum.gameObject.activeSelf) {
                    treasureNum.gameObject.SetActive(true);
                }
            }
        } else {
            if(treasureWindow.activeSelf) {
                treasureWindow.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sets up one item slot of the ready window from the children named Title, Sprite, Lock and
    /// Check under itemObject.
    /// </summary>
    private void checkItemLock(GameObject itemObject, int unlockStageNum, int itemNum, BlockManager.Type itemNo) {
        titleLabel = itemObject.transform.FindChild("Title").transform.GetComponent<UILabel>();
        itemSprite = itemObject.transform.FindChild("Sprite").GetComponent<UISprite>();
        lockSprite = itemObject.transform.FindChild("Lock").GetComponent<UISprite>();
        checkSprite = itemObject.transform.FindChild("Check").gameObject;

        // Unlocked when the next stage number reaches the threshold, or in any mode other than
        // Normal. For example, with the bomb threshold of 5, four cleared stages make the item
        // usable.
        if (SaveData.instance.data.stageStars.Count + 1 >= unlockStageNum || WorldManager.worldMode != WorldManager.Mode.Normal) {
            titleLabel.text = "x" + itemNum.ToString();
            itemSprite.alpha = 256;
            if (lockSprite.gameObject.activeSelf) {
                lockSprite.gameObject.SetActive(false);
            }

            // An unlocked item with none left is taken out of the starting blocks and unchecked,
            // so it cannot stay selected from an earlier visit.
            if (itemNum <= 0) {
                BlockManager.startCreateBlocks.Remove(itemNo);
                if (checkSprite.gameObject.activeSelf) {
                    checkSprite.gameObject.SetActive(false);
                }

            } 
        } else {
            // A locked item shows no count, is dimmed and shows the lock icon. It is always
            // removed from the starting blocks.
            titleLabel.text = " ";
            itemSprite.alpha = 0.3f;
            if (lockSprite.gameObject.activeSelf == false) {
                lockSprite.gameObject.SetActive(true);
            }
            BlockManager.startCreateBlocks.Remove(itemNo);
            if (checkSprite.gameObject.activeSelf) {
                checkSprite.gameObject.SetActive(false);
            }
        }
    }

    private void Play()
    { //プレイボタンでいい気がする
        // A stage costs one life. Without lives, the buy window opens instead, but only if its
        // button is active in the hierarchy.
        if (SaveData.instance.data.chancePoint > 0)
        {
            // The method name "PlayStage" is handed to the heart animation together with this
            // object.
            heart.PlayAnimation(this.gameObject, "PlayStage");
        }
        else
        {
            if (lifePointBuyButton.gameObject.activeInHierarchy)
            {
                lifePointBuyButton.OpenBuyWindow();
            }
        }
    }

    private void PlayStage () {
        // The life is spent before the Stage scene is loaded.
        SaveData.instance.data.chancePoint--;
        SceneManager2.instance.Load("Stage");
    }

    private void UseItem(string itemNo) {

        // The message parameter is the numeric value of a BlockManager.Type.
        int itemNum = int.Parse(itemNo);


        int itemNumInt = 0;
        BuyDiamondButton buyDiamondButton = null;
        checkSprite = null;

        switch ((BlockManager.Type)itemNum) {
            case (BlockManager.Type.SameColorRelease):
                    // In Normal mode a locked item ignores the press. The threshold tests match
                    // the ones used in checkItemLock.
                    if (SaveData.instance.data.stageStars.Count + 1 < UNLOCK_RAINBOW_BLOCK && WorldManager.worldMode == WorldManager.Mode.Normal) {
                        return;
                    }
                itemNumInt = SaveData.instance.data.rainbowPoint;
                buyDiamondButton = readyWindow.transform.FindChild("Panel/DraggablePanel/RainbowBlock").transform.GetComponent<BuyDiamondButton>();
                break;

            case (BlockManager.Type.Slow):
                    if (SaveData.instance.data.stageStars.Count + 1 < UNLOCK_SLOW_BLOCK && WorldManager.worldMode == WorldManager.Mode.Normal) {
                        return;
                    }
                itemNumInt = SaveData.instance.data.slowPoint;
                buyDiamondButton = readyWindow.transform.FindChild("Panel/DraggablePanel/SlowBlock").transform.GetComponent<BuyDiamondButton>();
                break;

            case (BlockManager.Type.Bomb):
                    if (SaveData.instance.data.stageStars.Count + 1 < UNLOCK_BOMB_BLOCK && WorldManager.worldMode == WorldManager.Mode.Normal) {
                        return;
                    }
                itemNumInt = SaveData.instance.data.bombPoint;
                buyDiamondButton = readyWindow.transform.FindChild("Panel/DraggablePanel/BombBlock").transform.GetComponent<BuyDiamondButton>();
                break;

            case (BlockManager.Type.CrossRelease):
                    if (SaveData.instance.data.stageStars.Count + 1 < UNLOCK_CROSS_BLOCK && WorldManager.worldMode == WorldManager.Mode.Normal) {
                        return;
                    }
                itemNumInt = SaveData.instance.data.crossPoint;
                buyDiamondButton = readyWindow.transform.FindChild("Panel/DraggablePanel/CrossBlock").transform.GetComponent<BuyDiamondButton>();
                break;
        }

        //アイテムのチェックが入っているかどうか

        checkSprite = buyDiamondButton.transform.FindChild("Check").gameObject;

        // With items in stock the press toggles the check mark. With none left it opens that
        // slot's buy window instead.
        if (itemNumInt > 0) {

            //アンチェックをチェック済みにする
            if (!checkSprite.activeSelf) {
                if (!checkSprite.gameObject.activeSelf) {
                    checkSprite.gameObject.SetActive(true);
                }
                // Removing before adding keeps the type in startCreateBlocks at most once, even
                // after repeated presses.
                BlockManager.startCreateBlocks.Remove((BlockManager.Type)itemNum);
                BlockManager.startCreateBlocks.Add((BlockManager.Type)itemNum);

            } else { //チェックをアンチェック済みにする
                if (checkSprite.gameObject.activeSelf) {
                    checkSprite.gameObject.SetActive(false);
                }
                BlockManager.startCreateBlocks.Remove((BlockManager.Type)itemNum);
            }
        } else {
            buyDiamondButton.OpenBuyWindow();
        }
    }

    private void InitNextStageMotion () {

        // The flag is consumed here, so the animation plays only on the first Start after
        // SetNextStageMotion.
        if (!autoNextStageOpen) {
            return;
        }
        autoNextStageOpen = false;

        int stageNum = WorldManager.GetStageNumber();

        for (int i = 0; i < stageIconManager.stageIcons.Count; i++) {

            // Matches the icon whose stageIndex equals the current stage number, which must
            // already be set when this runs.
            if (stageIconManager.stageIcons[i].stageIndex == stageNum) {
                nextStageIcon = stageIconManager.stageIcons[i];
                //一旦ループを抜ける
                break;
            }
        }

        // With no matching icon, no animation plays and the filter is left as it was.
        if (nextStageIcon == null) {
            return;
        }
        if (!(nextStageIcon.lockIcon.gameObject.activeSelf)) {
            nextStageIcon.lockIcon.gameObject.SetActive(true);
        }
        if (nextStageIcon.sprite.gameObject.activeSelf) {
            nextStageIcon.sprite.gameObject.SetActive(false);
        }

        if (!animeFilter.gameObject.activeSelf) {
            animeFilter.SetActive(true);
        }

        // The lock spins two full turns, 720 degrees, over 1 second after a 0.5 second delay.
        // iTween then calls PlayStageParticle on this object by name.
        iTween.RotateTo(nextStageIcon.lockIcon.gameObject, iTween.Hash("z", 720, "time", 1f, "delay", 0.5f, "oncomplete", "PlayStageParticle", "oncompletetarget", gameObject));
        // The shrink ends at 2 seconds, half a second after the spin ends, so the particles start
        // while the lock is still shrinking.
        iTween.ScaleTo(nextStageIcon.lockIcon.gameObject, iTween.Hash("x", 0, "y", 0, "z", 0, "time", 1.5f, "delay", .5f));

    }

    private void PlayStageParticle() {
        // The particle system is moved to the icon's local position, so both are expected to share
        // the same parent space.
        stageParticle.transform.localPosition = nextStageIcon.transform.localPosition;
        stageParticle.Play();

        if (!nextStageIcon.sprite.gameObject.activeSelf) {
            nextStageIcon.sprite.gameObject.SetActive(true);
        }

        // The icon sprite's current scale is saved, set to zero and then bounced back to the saved
        // value over 1.5 seconds.
        Vector3 tempVec = nextStageIcon.sprite.transform.localScale;

        nextStageIcon.sprite.transform.localScale = Vector3.zero;

        iTween.ScaleTo(nextStageIcon.sprite.gameObject, iTween.Hash("x", tempVec.x, "y", tempVec.y, "z", tempVec.z, "time", 1.5f, "oncomplete", "SetNextStageReadyWindow", "oncompletetarget", gameObject, "easetype", iTween.EaseType.easeOutBounce));

    }

    private void SetNextStageReadyWindow() {

        if (animeFilter.gameObject.activeSelf) {
            animeFilter.SetActive(false);
        }
        CheckUnlock();
        OpenReadyWindow(false);
        // The lock is reset to the template's scale and to zero rotation before being hidden,
        // which undoes the shrink and spin for later use.
        nextStageIcon.lockIcon.transform.localScale = stageIconManager.stageIconOriginal.lockIcon.transform.localScale;
        nextStageIcon.lockIcon.transform.localEulerAngles = Vector3.zero;
        nextStageIcon.lockIcon.gameObject.SetActive(false);


    }

    public static void SetNextStageMotion () {
        // Sets the flag that the next InitNextStageMotion reads; being static, it carries over to
        // the next load of this screen.
        autoNextStageOpen = true;
    }

    public void OpenUnlockWindow(string unlockItemSpriteName, string unlockItemItemName, string unlockPowerText) {
        unlockWindow.transform.FindChild("UnlockItemSprite").GetComponent<UISprite>().spriteName = unlockItemSpriteName;
        unlockWindow.transform.FindChild("UnlockItemName").GetComponent<UILabel>().text = unlockItemItemName;
        unlockWindow.transform.FindChild("UnlockPowerText").GetComponent<UILabel>().text = unlockPowerText;

        // The sprite name and both texts are written before Open is called.
        unlockWindow.Open();
    }

    public void CheckUnlock() {
        // Unlock rewards are given only in Normal mode.
        if (WorldManager.worldMode != WorldManager.Mode.Normal) {
            return;
        }
        // Keyed on the stage number just opened. Each item case adds one of that item as the
        // unlock gift before the notice opens; the special and event cases only show a notice.
        switch (WorldManager.GetStageNumber()) {
            case UNLOCK_BOMB_BLOCK: 
                SaveData.instance.data.bombPoint ++;
                // Global.country selects Japanese text for "JP" and English text for any other
                // value.
                OpenUnlockWindow("block_16_1", ((Global.country == "JP" ? "爆弾ブロック" : "BombBlock")), (Global.country == "JP" ? "消えると周りのブロックを巻き込みます" : "The inclusion of the block around it disappears"));
                break;
            case UNLOCK_CROSS_BLOCK:
                SaveData.instance.data.crossPoint ++;
                OpenUnlockWindow("block_14_1", ((Global.country == "JP" ? "クロスブロック" : "CrossBlock")), (Global.country == "JP" ? "十字にブロックを破壊します" : "I will destroy the block to cross"));
                break;
            case UNLOCK_RAINBOW_BLOCK:
                SaveData.instance.data.rainbowPoint ++;
                OpenUnlockWindow("block_19_1", ((Global.country == "JP" ? "レインボーブロック" : "RainbowBlock")), (Global.country == "JP" ? "一種類のブロックを全て消します" : "I turn off all the blocks of one type"));
                break;
            case UNLOCK_SLOW_BLOCK:
                SaveData.instance.data.slowPoint ++;
                OpenUnlockWindow("block_21_1", ((Global.country == "JP" ? "スローブロック" : "SlowBlock")), (Global.country == "JP" ? "スローになりMovesが減らなくなります" : "Moves will not reduce it becomes slow"));
                break;
            case difficultUnlockStage:
                OpenUnlockWindow("stage_icon_2", ((Global.country == "JP" ? "スペシャルステージ開放！" : "Special Stage open!")), (Global.country == "JP" ? "クリア報酬のある\nスペシャルステージが開放されました！" : "Special stage with a \n clear reward has been unlocked!"));
                break;
            case eventUnlockStage:
                OpenUnlockWindow("stage_icon_3", ((Global.country == "JP" ? "イベントステージ開放！" : "Event Stage open!")), (Global.country == "JP" ? "イベントステージが開放されました！" : "Event stage has been unlocked!"));
                break;
        }
        // "Refresh" is broadcast after every call in Normal mode, even when no case matched.
        NGUITools.Broadcast("Refresh");
    }

    private void InitDiamond() {
        // The star total is read once in Start, unlike the diamond count, which is refreshed every
        // frame.
        stageStarNum.text = WorldManager.getStageStarsNum().ToString();
    }

    private void UpdateDiamond() {
        diamondNum.text = SaveData.instance.data.diamondPoint.ToString();
    }

    private void SetRankingToStage() {
        // Sets a static flag on RankingManager for the ranking screen to read.
        RankingManager.stageSelectToRankingFlag = true;
    }

	private void BackButton() {
        // Back first closes an open icon window. Only when none is open does it leave for the
        // ModeSelect scene.
        if (stageIconManager.iconWindow.openFlag)
        {
            stageIconManager.Close();
        }
        else
        {
            SceneManager2.instance.Load("ModeSelect");
        }
    }
}
