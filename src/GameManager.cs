/*
 * Sets up a puzzle round and handles pausing. It registers a scoring handler with the block
 * manager, resets the score and time gauge, and hides the result logos. When blocks are released,
 * BlockReleaseBonus turns the manager's release count and combo into score, extra time and an
 * effect. Escape pauses the blocks and the time gauge, and opens the menu unless the result window
 * is showing.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    #region "変数定義"
    public BlockManager blockManager;
    public ResultWindow resultWindow;    //インスタンス
    public UISprite resultLogo;
    public UISprite clearLogo;
    public UISprite gameOverLogo;
    public Window menuWindow;   //ポーズメニュー
    private bool timeStopTemp;  //ポーズ画面の間のタイムゲージ再開の判定に使うメンバ

    public TimeGauge timeGauge;   //時間ゲージ
    public Score score; //スコア
    public Effect effect; //エフェクト
    public float timeBonus = 0.175f;
    #endregion "変数定義"
    #region "シーケンス"

    /// <summary>
    /// Init runs on every enable as well as from Start, so on first activation it runs twice.
    /// </summary>
    private void OnEnable()
    {
        Init();
    }

    private void Start()
    {
        Init();
    }
    /// <summary>
    /// 初期化
    /// </summary>
    protected void Init()
    {
        InitBlockManager();
        InitWindow();
        InitBlockReleaseBonus();
        InitAdmob();

        MainManager.instance.OpenInformationDialog(1);
    }

    protected void Update()
    {
        UpdateMenuWindow();
    }

    #endregion "シーケンス"

    #region "初期化"

    /// <summary>
    /// ブロックの生成位置を作る
    /// </summary>
    private void InitBlockManager()
    {
        blockManager.Init();
    }

    /// <summary>
    /// ポップアップウィンドウの開かれる順番を初期化
    /// </summary>
    private void InitWindow()
    {
        resultWindow.InitOpenAnimation();
        menuWindow.Init();
        //１フレーム見えてしまうので、いったん見えなくする。
        if (!resultLogo.gameObject.activeSelf)
        {
            resultLogo.gameObject.SetActive(true);
        }
        if (!clearLogo.gameObject.activeSelf)
        {
            clearLogo.gameObject.SetActive(true);
        }
        if (!gameOverLogo.gameObject.activeSelf)
        {
            gameOverLogo.gameObject.SetActive(true);
        }
        // All three logos end up active but fully transparent.
        resultLogo.alpha = 0;
        clearLogo.alpha = 0;
        gameOverLogo.alpha = 0;
    }

    //blockManager.blockReleaseFuncsに登録されている
    private void InitBlockReleaseBonus()
    {
        
        // Removing before adding keeps exactly one registration, however many times Init runs.
        blockManager.blockReleaseFuncs.Remove(BlockReleaseBonus);
        blockManager.blockReleaseFuncs.Add(BlockReleaseBonus);

        score.currentValue = 0;

        // A round starts with zero score and a stopped time gauge.
        timeGauge.stop = true;
    }
    private void BlockReleaseBonus()
    {
        // Score grows with the square of the release total times the combo. For 4 blocks in a 2
        // combo this adds 4×4×2 = 32 points, 4×0.175×2 = 1.4 on the time gauge, and an effect
        // value of 8.
        score.currentValue += blockManager.releaseTotal * blockManager.releaseTotal * blockManager.comboCount;
        timeGauge.AddTime(blockManager.releaseTotal * timeBonus * blockManager.comboCount);
        effect.TweenEffect(blockManager.releaseTotal * blockManager.comboCount);

    }
    //Windowの開閉
    private void UpdateMenuWindow()
    {
        //エスケープキー、戻るキーが押された時に起動する
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            //リザルトウィンドウが開いていない時
            if (!resultWindow.gameObject.activeSelf)
            {
                menuWindow.Open();
            }
            // Pausing happens on every press, even while the result window keeps the menu closed.
            Stop();
        }
    }

    private void InitAdmob()
    {
    }

    /// <summary>
    /// ポーズ処理
    /// </summary>
    private void Stop()
    {
        //ポーズ中に再び押された時は、ポーズ前のタイムゲージの状態を残す
        if (!blockManager.stopFlag)
        {
            // If this were saved again on a second press, timeStopTemp would become the
            // already-stopped value and StopFinish could not restore the gauge's earlier running
            // state.
            timeStopTemp = timeGauge.stop;
        }
        blockManager.stopFlag = true;
        timeGauge.stop = true;
    }

    /// <summary>
    /// ポーズ解除処理
    /// </summary>
    private void StopFinish()
    {
        blockManager.stopFlag = false;
        // Restores the gauge state recorded by Stop instead of simply restarting it.
        timeGauge.stop = timeStopTemp;
    }
    void OnApplicationPause()
    {
    }
    #endregion "ポーズ画面"
}
