/*
 * Runs the board of a tile-matching puzzle: CreateBlocks builds one attribute record per block
 * type and lays out a grid of Block clones from stage data, and Update then drives input and board
 * state each frame unless stopFlag is set. The player either drags a path through touching blocks
 * (CheckTouchLine, resolved in CheckTouchLineUp) or grabs and swaps two neighbours (Catch,
 * SwapJudge, SwapSuccess). Cleared cells are refilled by ReleaseFinish and BlockReleaseAndCreate,
 * which pull blocks down a column and spawn new ones at the top, while UpdateJudge fills empty
 * cells and slides blocks diagonally. The public counters swapTotal, fallTotal, releaseTotal and
 * releaseFinish decide when a cascade has settled, and that in turn starts the combo-end enemy
 * moves, the hint search and the registered CallMethod callbacks. A slow-motion mode changes
 * Time.timeScale for a set time.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockManager : MonoBehaviour
{
	/// <summary>
	/// ブロックの種類
	/// </summary>
	// ここを変更すると動かなくなるので注意
	public enum Type
	{
		/// <summary>
		/// Each value is cast to int and used directly as an index into blockAttributeList, which
		/// CreateBlocks fills in exactly this order, so inserting or reordering a value shifts
		/// every later type onto the wrong attribute record.
		/// </summary>
		Normal,								// 通常
		SameColorRelease,					// 虹ブロック				同色消し
		AutoReleaseSameColorRelease,		// 虹ブロック(自動で消す)	同色消し
		Bomb,								// 爆弾ブロック
		AutoReleaseBomb,					// 爆弾ブロック(自動で消す)
		LineXRelease,						// 横	ライン消しブロック
		LineYRelease,						// 縦	ライン消しブロック
		AutoReleaseLineXRelease,			// 横	ライン消しブロック(自動で消す)
		AutoReleaseLineYRelease,			// 縦	ライン消しブロック(自動で消す)
		CrossRelease,						// クロスブロック
		AutoReleaseCrossRelease,			// クロスブロック(自動で消す)
		AddTime,							// 時間追加ブロック
		Clear,								// 経由ブロック
		Hinder,								// 障害物ブロック
		Hinder2,							// 障害物ブロック(消えるたびに変化)
		Empty,								// 空
		Lock,								// ロックブロック
		Hide,								// 隠しブロック
		Wall,								// 背景がない壁
		SameColorReleaseBox,				// 箱ブロック 同色消し
		Enemy1,								// 移動する敵
		RandomBox,							// ランダム箱ブロック
		Slow,								// スローブロック
		SpecialBlockToHinder,				// 特殊ブロックを障害物に
		AutoColorChangeBlock,             //自動色変更ブロック
		Enemy2,								// 移動する敵2
		Enemy1_Boss,						// 移動する敵(ボス)
		Enemy2_Boss,						// 移動する敵2(ボス)
		Enemy3, 							// 移動する敵3
		Enemy3_Boss, 						// 移動する敵3(ボス)
		Enemy4,								// 入れ替わる敵4
		Enemy4_Boss,						// 入れ替わる敵4(ボス)
		Enemy5,								// 移動する敵5
		Enemy5_Boss,						// 移動する敵5(ボス)
		Enemy6,								// 入れ替わる敵6
		Enemy6_Boss,						// 入れ替わる敵6(ボス)
		/// <summary>
		/// Has no attribute record of its own; its value, 36, equals the number of records
		/// CreateBlocks adds.
		/// </summary>
		Total,
	}
	
	/// <summary>
	/// スワップにかかる時間
	/// </summary>
	public const float swapTime = 0.175f;
	
	/// <summary>
	/// 重力
	/// </summary>
	public const float gravity = -3000;

	/// <summary>
	/// Entries 2 to 5 supply the sprites of Enemy3 to Enemy6 and their bosses in CreateBlocks;
	/// Enemy1 and Enemy2 take their sprites from the private sprite-name fields instead.
	/// </summary>
	public static string[] spriteNameEnemys = new string[] {"block_23_1","block_26_1", // Enemy1 & Enemy2
															"block_27_1","block_28_1", // Enemy3 & Enemy4
															"block_29_1","block_30_1", // Enemy5 & Enemy6
	};

	/// <summary>
	/// Used both to raycast from the pointer in CheckTouchLine and to project block positions to
	/// screen space when finding the nearest block in Catch and SwapJudge.
	/// </summary>
	public Camera eyeCamera;							// カメラ
	public TimeGauge timeGauge;
	public LineReleaseEffect lineXReleaseEffect;
	public LineReleaseEffect lineYReleaseEffect;
	public NineReleaseEffect nineReleaseEffect;
	public RainbowBlockEffect rainbowBlockEffect;
	public DamageEffect damageEffect;
	public AudioSource bombSound;
	public AudioSource damageSound;
	public AudioSource lineReleaseSound;
	public AudioSource rainbowSound;
	public AudioSource EnemyExplosionSound;

	public int lineReleaseBlockProbability;				// ラインが消えたブロックからラインが消える確率
	public int sameColorReleaseBlockProbability;		// 同色が消えたブロックから虹ブロックが出現する確率
	public int bombBlockProbability;					// 爆弾が消えたブロックから爆弾ブロックが出現する確率
	/// <summary>
	/// Copied into the AddTime attribute's autoCreateProbability only while the attribute list is
	/// built on the first CreateBlocks call; changing this field later has no effect on that
	/// record.
	/// </summary>
	public int addTimeBlockProbability;					// 時間が消えたブロックから時間追加が出現する確率
	/// <summary>
	/// Indexed by colour in step with spriteNames, so it needs at least as many entries as
	/// spriteNames (five) or building the attribute list fails.
	/// </summary>
	public List<Material> particleMaterials;			// パーティクルマテリアル
	public Material sameColorReleaseParticeMaterial;	// パーティクルマテリアル
	public Material plateExplosionMaterial;
	public Material hinderExplosionMaterial;
	public Material hinder2ExplosionMaterial;
	public Material lockExplosionMaterial;
	public Material boxExplosionMaterial;
	public Material autoMoveBlockExplosionMaterial;
	public Material slowBlockExplosionMaterial;
	public Material autoColorChangeBlockExplosionMaterial;
	public Material autoLongSwapBlockExplosionMaterial;

	public AudioSource fallFinishSound;
	// ブロックの元
	public Block blockBase;
	// ブロックの二次元配列
	[HideInInspector]
	public Block[,] blocks;
	/// <summary>
	/// Number of cells whose stage layout character gave a plate life above zero; only counted
	/// while the first board of a numbered stage is built.
	/// </summary>
	[HideInInspector]
	public int plateTotal;
	/// <summary>
	/// Read from the stage record and then raised by one for each 'a' cell in the layout, so it
	/// ends as the quota from the record plus the clear blocks placed at the start.
	/// </summary>
	[HideInInspector]
	public int clearBlockATotal;
	[HideInInspector]
	public int clearBlockBTotal;
	[HideInInspector]
	public int clearBlockCTotal;
	/// <summary>
	/// Clear blocks of this colour currently on the board; BlockReleaseAndCreate only spawns
	/// another one while this stays below the matching total.
	/// </summary>
	[HideInInspector]
	public int clearBlockAExist;
	[HideInInspector]
	public int clearBlockBExist;
	[HideInInspector]
	public int clearBlockCExist;
	[HideInInspector]
	public int clearBlockExist;
	/// <summary>
	/// Upper limit on clear blocks of all colours present at once, checked against clearBlockExist
	/// before a refill may turn into a clear block.
	/// </summary>
	[HideInInspector]
	public int clearBlockExistMax;
	/// <summary>
	/// Raised for every enemy-flagged cell placed from the stage layout and lowered in
	/// ReleaseFinish for every enemy block that is released.
	/// </summary>
	[HideInInspector]
	public int enemyTotal;
	/// <summary>
	/// Set when the layout contains any boss letter ('o', 'p', 'r', 't', 'v' or 'x'); nothing in
	/// this class clears it again.
	/// </summary>
	[HideInInspector]
	public bool bossFlag;

	// スプライト名
	private List<string> spriteNamesValue = new List<string>() {
		// タップしていない時
		"block_1_1",		// 赤
		"block_2_1",		// 青
		"block_3_1",		// 黄
		"block_4_1",		// オレンジ
		"block_5_1",		// 緑
	};
	/// <summary>
	/// Its Count is the colour count of ordinary coloured types; BlockTouchActive and
	/// InitBlockRelease rely on it having exactly five entries, one per colour index 0 to 4.
	/// </summary>
	public List<string> spriteNames
	{
		get{ return spriteNamesValue; }
	}

	// スプライト名
	private readonly List<string> spriteNamesTouchActive = new List<string>() {
		// タップしている時
		"block_1_2",		// 赤
		"block_2_2",		// 青
		"block_3_2",		// 黄
		"block_4_2",		// オレンジ
		"block_5_2",		// 緑
	};
	// ブロックの色 スプライト名
	[HideInInspector]
	public List<string> spriteNamesClearBlock = new List<string>() {
		"block_8_1",		// 0
		"block_9_1",		// 1
		"block_10_1",		// 2
	};
	[HideInInspector]
	public List<string> plateSpriteNames = new List<string>() {
		"block_6_1",
		"block_6_2",
	};
	private string onSpriteNameLineXRelease = "block_18_1";
	private string onSpriteNameLineYRelease = "block_17_1";
	private string onSpriteNameCrossRelease = "block_14_1";
	private string onSpriteNameBomb = "block_16_1";
	[HideInInspector]
	public string spriteNameAddTime = "block_15_1";
	[HideInInspector]
	public string spriteNameHinderBlock = "block_11_1";
	[HideInInspector]
	public string spriteNameHinderBlock2 = "block_20_1";
	[HideInInspector]
	public string spriteNameLockBlock = "block_12_1";
	[HideInInspector]
	public string spriteNameHideBlock = "block_7_1";
	[HideInInspector]
	public string spriteNameSameColorRelease = "block_19_1";
	private string spriteNameBox = "block_22_1";
	private string spriteNameAutoMoveBlock = "block_23_1";
	private string spriteNameRandomBox = "block_24_1";
	private string spriteNameSlowBlock = "block_21_1";
	private string spriteNameSpecialBlockToHinder = "block_25_1";
	private string spriteNameAutoLongSwapBlock = "block_26_1";

	public List<Block.Attribute> blockAttributeList = new List<Block.Attribute>();

	// ブロックの色の総数
	public int blockColorTotal = 5;
	
	/// <summary>
	/// boxブロックスケール
	/// </summary>
	public readonly Vector3 specialBlockScale = new Vector3(67.0f, 67.0f, 1.0f);

	/// <summary>
	/// specialBlockScale*4/3
	/// </summary>
	public readonly Vector3 specialBlockScale2 = new Vector3(90.0f, 90.0f, 1.0f);

	public readonly Vector3 specialBlockScale3 = new Vector3(30.0f, 40.0f, 1.0f);
	
	/// <summary>
	/// ブロックのスプライトのデフォルトスケール
	/// </summary>
	public Vector3 blockSpriteDefaultScale
	{
		// Captured from the template block's sprite on the first CreateBlocks call;
		// BlockTouchActive enlarges from and restores to this value.
		get;
		set;
	}
	// ブロックの横の数
	public int blockTotalX = 9;
	// ブロックの縦の数
	public int blockTotalY = 9;
	// ブロックの横のオフセット
	public float blockOffsetX = 10.0f;	// 0だと配置できない
	// ブロックの縦のオフセット
	public float blockOffsetY = 10.0f;	// 0だと配置できない
	// 生成ブロックの高さ
	public float blockCreateHeight = 180.0f;
	/// <summary>
	/// While true, CreateBlocks builds the attribute list, resets every cell to Normal and applies
	/// stage data; after the first call it turns false, so later calls (the reshuffle in
	/// UpdateHint) only re-roll colours and keep every cell's type.
	/// </summary>
	[HideInInspector]
	public bool firstCreate = true;

	// タッチライン
	public GameObject touchLineOriginal;
	/// <summary>
	/// The blocks of the path being dragged, in drag order; element 0 sets the colour and type that
	/// later blocks must match.
	/// </summary>
	public List<Block> touchLineBlockList = new List<Block>();
	/// <summary>
	/// Pooled line objects that grow on demand and are never destroyed; entry k joins path blocks k
	/// and k+1, so only the first Count-1 entries are active.
	/// </summary>
	public List<GameObject> touchLineList = new List<GameObject>();
	/// <summary>
	/// Sent once after a dragged path of three or more blocks is released and once after each
	/// successful swap.
	/// </summary>
	public List<CallMethod> swapSuccessCallMethodList = new List<CallMethod>();
	// 何個で消えるか
	public int blockReleaseCount = 5;
	
	/// <summary>
	/// 初期化
	/// </summary>
	private void Start()
	{
		// Unity calls Start once, so Init runs here automatically when the component starts.
		Init();
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		// Must run first: the later Init steps and every Update step index blocks and
		// blockAttributeList, which CreateBlocks creates.
		CreateBlocks();
		
		InitStop();
		InitTouchLine();
		InitJudge();
		InitBlockRelease();
		InitCombo();
		InitHint();
		InitSlow();
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		// Halts all board logic for the frame, including input, refills, hints and the slow-motion
		// countdown.
		if (stopFlag) {
			return;
		}
		
		// Input is read before the fill and fall pass, and releases are settled before the combo
		// and hint checks, so each step sees the state the previous one left that frame.
		UpdateTouchLine();
		UpdateJudge();
		UpdateBlockRelease();
		UpdateCombo();
		UpdateHint();
		UpdateSlow();
	}
	
	/// <summary>
	/// ブロック生成
	/// </summary>
	public void CreateBlocks()
	{
		// Without a template no block can be cloned, so the whole build is skipped.
		if (blockBase == null) {
			Debug.LogError("blockBaseが指定されていません");
			return;
		}
		
		if (blockBase.sprite == null) {
			Debug.LogError("spriteが指定されていません");
		}

		// ブロック列挙
		if (firstCreate) {
			// Taken before any block has its type set, so it holds the template sprite's untouched
			// scale.
			blockSpriteDefaultScale = blockBase.sprite.transform.localScale;

			Block.Attribute blockAttribute;
			
			// 0 Normal 
			blockAttribute = new Block.Attribute();
			// Normal gets one sprite and one particle material per colour, so blockColor 0 to 4
			// indexes both lists.
			for (int j = 0; j < spriteNames.Count; j++) {
				blockAttribute.spriteNames.Add(spriteNames[j]);
				blockAttribute.particleMaterialList.Add(particleMaterials[j]);
			}
			blockAttributeList.Add(blockAttribute);
			
			// 1	SameColorRelease
			blockAttribute = new Block.Attribute();
			// A value of 5 makes this record eligible when a horizontal or vertical run of five or
			// more is turned into a special block in BlockReleaseStartX and BlockReleaseStartY.
			blockAttribute.specialCreateSameX = 5;
			blockAttribute.specialCreateSameY = 5;
			blockAttribute.sameCheckFlag = false;
			
			// どのブロックとスワップ出来るか
			blockAttribute.swapPossibleTypeList.Add((int)Type.Normal);
			// The types listed in swapPossibleTypeList may swap with this one without forming a
			// match, and in a dragged path a block of this type may follow a first block of any
			// listed type.
			blockAttribute.swapPossibleTypeList.Add((int)Type.AddTime);
			blockAttribute.swapPossibleTypeList.Add((int)Type.LineXRelease);
			blockAttribute.swapPossibleTypeList.Add((int)Type.LineYRelease);
			blockAttribute.swapPossibleTypeList.Add((int)Type.CrossRelease);
			blockAttribute.swapPossibleTypeList.Add((int)Type.Bomb);
			blockAttribute.swapPossibleTypeList.Add((int)Type.SameColorRelease);
			
			// 同色消しブロックとのスワップ判定
			// 通常ブロックとスワップすると...
			blockAttribute.swapReleaseTypeSameColorList.Add((int)Type.Normal);
			blockAttribute.swapReleaseTypeSameColorList.Add((int)Type.AddTime);
			// ラインブロックとスワップすると...
			blockAttribute.swapReleaseTypeSameColorLineReleaseList.Add((int)Type.LineXRelease);
			blockAttribute.swapReleaseTypeSameColorLineReleaseList.Add((int)Type.LineYRelease);
			blockAttribute.swapReleaseTypeSameColorLineReleaseList.Add((int)Type.CrossRelease);
			// 爆弾ブロックとスワップすると...
			blockAttribute.swapReleaseTypeDoubleSameColorReleaseList.Add((int)Type.Bomb);
			// 虹ブロックとスワップすると...
			blockAttribute.swapReleaseTypeAllReleaseList.Add((int)Type.SameColorRelease);
			
			// Every sprite and particle list here holds one entry, so this type is treated as
			// having a single colour.
			blockAttribute.bonusParticleMaterialList.Add(sameColorReleaseParticeMaterial);
	
			// タップしていない時
			blockAttribute.spriteNames.Add(spriteNameSameColorRelease);
			blockAttribute.particleMaterialList.Add(sameColorReleaseParticeMaterial);
			
			blockAttributeList.Add(blockAttribute);

			// 2	AutoReleaseSameColorRelease
			blockAttribute = new Block.Attribute();
			// Unlike type 1, this record has no swap list and no run-length value, so it never
			// forms from a match or a listed swap.
			blockAttribute.sameColorReleaseFlag = true;

			blockAttribute.sameCheckFlag = false;
			// Judge starts the release of every block whose type has autoRelease set, so these
			// types clear on the next judgement without a match.
			blockAttribute.autoRelease = true;
			
			blockAttribute.bonusParticleMaterialList.Add(sameColorReleaseParticeMaterial);
			
			// タップしていない時
			blockAttribute.spriteNames.Add(spriteNameSameColorRelease);
			blockAttribute.particleMaterialList.Add(sameColorReleaseParticeMaterial);
			
			blockAttributeList.Add(blockAttribute);
			
			// 3	Bomb
			blockAttribute = new Block.Attribute();
			// Lets BlockReleaseStartY turn a cell that lies in both a horizontal and a vertical
			// run into this type.
			blockAttribute.specialCreateCross = true;
			blockAttribute.nineReleaseFlag = true;
			
			// どのブロックとスワップ出来るか
			blockAttribute.swapPossibleTypeList.Add((int)Type.LineXRelease);
			blockAttribute.swapPossibleTypeList.Add((int)Type.LineYRelease);
			blockAttribute.swapPossibleTypeList.Add((int)Type.Bomb);
			
			// 爆弾ブロックとスワップ判定
			// ラインブロックとスワップすると...
			blockAttribute.swapReleaseTypeNineCrossReleaseList.Add((int)Type.LineXRelease);
			blockAttribute.swapReleaseTypeNineCrossReleaseList.Add((int)Type.LineYRelease);
			// 爆弾ブロックとスワップすると...
			blockAttribute.swapReleaseTypeNineBombList.Add((int)Type.Bomb);
			
			blockAttribute.onSpriteName = onSpriteNameBomb;
			
			// タップしていない時
			for (int j = 0; j < spriteNames.Count; j++) {
				// Colour lists identical to Normal's, so a bomb keeps the colour of the block it
				// replaced and still counts as five colours in BlockTouchActive.
				blockAttribute.spriteNames.Add(spriteNames[j]);
				blockAttribute.particleMaterialList.Add(particleMaterials[j]);
			}
			
			blockAttributeList.Add(blockAttribute);
			
			// 4	AutoReleaseBomb
			blockAttribute = new Block.Attribute();
			blockAttribute.nineReleaseFlag = true;
			blockAttribute.autoRelease = true;
			
			blockAttribute.onSpriteName = onSpriteNameBomb;
			
			// タップしていない時
			for (int j = 0; j < spriteNames.Count; j++) {
				blockAttribute.spriteNames.Add(spriteNames[j]);
				blockAttribute.particleMaterialList.Add(particleMaterials[j]);
				// The auto-release types also fill bonusParticleMaterialList per colour; the
				// player-made special types above leave it empty.
				blockAttribute.bonusParticleMaterialList.Add(particleMaterials[j]);
			}
			
			blockAttributeList.Add(blockAttribute);
			
			// 5	LineXRelease
			blockAttribute = new Block.Attribute();
			// Wider than tall, so the overlay stretches along the row; LineYRelease swaps the two
			// numbers.
			blockAttribute.onSpriteScale = new Vector3(161.0f, 85.0f, 1.0f);
			// Vertical runs of four or more may produce this horizontal line type, while
			// LineYRelease below uses specialCreateSameX so that horizontal runs produce the
			// vertical type.
			blockAttribute.specialCreateSameY = 4;
			blockAttribute.lineXReleaseFlag = true;
			
			// どのブロックとスワップ出来るか
			blockAttribute.swapPossibleTypeList.Add((int)Type.LineXRelease);
			blockAttribute.swapPossibleTypeList.Add((int)Type.LineYRelease);
			
			// ラインブロックとスワップ判定
			blockAttribute.swapReleaseTypeCrossReleaseList.Add((int)Type.LineXRelease);
			blockAttribute.swapReleaseTypeCrossReleaseList.Add((int)Type.LineYRelease);
			
			blockAttribute.onSpriteName = onSpriteNameLineXRelease;
			
			// タップしていない時
			for (int j = 0; j < spriteNames.Count; j++) {
				blockAttribute.spriteNames.Add(spriteNames[j]);
				blockAttribute.particleMaterialList.Add(particleMaterials[j]);
			}
			
			blockAttributeList.Add(blockAttribute);
			
			// 6	LineYRelease
			blockAttribute = new Block.Attribute();
			blockAttribute.onSpriteScale = new Vector3(85, 161.0f, 1.0f);
			// Horizontal runs of four or more may produce the vertical line type.
			blockAttribute.specialCreateSameX = 4;
			blockAttribute.lineYReleaseFlag = true;
			
			// どのブロックとスワップ出来るか
			blockAttribute.swapPossibleTypeList.Add((int)Type.LineYRelease);
			
			// ラインブロックとスワップ判定
			blockAttribute.swapReleaseTypeCrossReleaseList.Add((int)Type.LineYRelease);
			
			blockAttribute.onSpriteName = onSpriteNameLineYRelease;
			
			// タップしていない時
			for (int j = 0; j < spriteNames.Count; j++) {
				blockAttribute.spriteNames.Add(spriteNames[j]);
				blockAttribute.particleMaterialList.Add(particleMaterials[j]);
			}
			
			blockAttributeList.Add(blockAttribute);
			
			// 7	AutoReleaseLineXRelease
			blockAttribute = new Block.Attribute();
			blockAttribute.onSpriteScale = new Vector3(161.0f, 85.0f, 1.0f);
			
			blockAttribute.lineXReleaseFlag = true;
			blockAttribute.autoRelease = true;
			
			blockAttribute.onSpriteName = onSpriteNameLineXRelease;
			
			// タップしていない時
			for (int j = 0; j < spriteNames.Count; j++) {
				blockAttribute.spriteNames.Add(spriteNames[j]);
				blockAttribute.particleMaterialList.Add(particleMaterials[j]);
				blockAttribute.bonusParticleMaterialList.Add(particleMaterials[j]);
			}
			
			blockAttributeList.Add(blockAttribute);
			
			// 8	AutoReleaseLineYRelease
			blockAttribute = new Block.Attribute();
			blockAttribute.onSpriteScale = new Vector3(85.0f, 161.0f, 1.0f);
			
			blockAttribute.lineYReleaseFlag = true;
			blockAttribute.autoRelease = true;
			
			blockAttribute.onSpriteName = onSpriteNameLineYRelease;
			
			// タップしていない時
			for (int j = 0; j < spriteNames.Count; j++) {
				blockAttribute.spriteNames.Add(spriteNames[j]);
				blockAttribute.particleMaterialList.Add(particleMaterials[j]);
				blockAttribute.bonusParticleMaterialList.Add(particleMaterials[j]);
			}
			
			blockAttributeList.Add(blockAttribute);
			
			// 9	CrossRelease
			blockAttribute = new Block.Attribute();
			blockAttribute.onSpriteScale = new Vector3(161.0f, 161.0f, 1.0f);
			
			blockAttribute.lineXReleaseFlag = true;
			blockAttribute.lineYReleaseFlag = true;
			
			blockAttribute.onSpriteName = onSpriteNameCrossRelease;
			
			// タップしていない時
			for (int j = 0; j < spriteNames.Count; j++) {
				blockAttribute.spriteNames.Add(spriteNames[j]);
				blockAttribute.particleMaterialList.Add(particleMaterials[j]);
			}
			
			blockAttributeList.Add(blockAttribute);
			
			// 10	AutoReleaseCrossRelease
			blockAttribute = new Block.Attribute();
			blockAttribute.onSpriteScale = new Vector3(161.0f, 161.0f, 1.0f);
			
			blockAttribute.lineXReleaseFlag = true;
			blockAttribute.lineYReleaseFlag = true;
			blockAttribute.autoRelease = true;
			
			blockAttribute.onSpriteName = onSpriteNameCrossRelease;
			
			// タップしていない時
			for (int j = 0; j < spriteNames.Count; j++) {
				blockAttribute.spriteNames.Add(spriteNames[j]);
				blockAttribute.particleMaterialList.Add(particleMaterials[j]);
				blockAttribute.bonusParticleMaterialList.Add(particleMaterials[j]);
			}
			
			blockAttributeList.Add(blockAttribute);
			
			// 11	AddTime
			blockAttribute = new Block.Attribute();
			// Set from the inspector value at build time.
			blockAttribute.autoCreateProbability = addTimeBlockProbability;
			
			// BlockReleaseAndCreate sends every entry of this list when a block of this type is
			// cleared; this entry names AddTimeBlockBonus on this same object.
			blockAttribute.releaseFinishMethodList.Add(new CallMethod(gameObject, "AddTimeBlockBonus", string.Empty));
			
			blockAttribute.onSpriteName = spriteNameAddTime;
			
			// タップしていない時
			for (int j = 0; j < spriteNames.Count; j++) {
				blockAttribute.spriteNames.Add(spriteNames[j]);
				blockAttribute.particleMaterialList.Add(particleMaterials[j]);
			}
			
			blockAttributeList.Add(blockAttribute);
			
			// 12	Clear
			blockAttribute = new Block.Attribute();
			// Clear blocks take part in no colour match and cannot be released by a match; their
			// three sprite names come from spriteNamesClearBlock.
			blockAttribute.clearBlockFlag = true;
			blockAttribute.sameCheckFlag = false;
			blockAttribute.releasePossible = false;
			
			// Only three sprite names, so the colour-roll loop in CreateBlocks leaves the colour
			// of a clear block alone.
			for (int j = 0; j < spriteNamesClearBlock.Count; j++) {
				blockAttribute.spriteNames.Add(spriteNamesClearBlock[j]);
			}
			
			blockAttributeList.Add(blockAttribute);

			// 13	Hinder
			blockAttribute = new Block.Attribute();

			blockAttribute.sameCheckFlag = false;
			
			// Hinder neither falls nor swaps, so a column refill stops below it and
			// BlockReleaseAndCreate leaves an Empty cell there.
			blockAttribute.fallFlag = false;
			
			blockAttribute.swapPossible = false;
			
			// Side-release types lose life in ReleaseFinish when an orthogonal neighbour of a
			// non-side type is released next to them.
			blockAttribute.sideReleaseFlag = true;
			
			blockAttribute.spriteNames.Add(spriteNameHinderBlock);
			blockAttribute.explosionMaterial = hinderExplosionMaterial;

			blockAttributeList.Add(blockAttribute);
			
			// 14	Hinder2
			blockAttribute = new Block.Attribute();

			blockAttribute.sameCheckFlag = false;
			blockAttribute.fallFlag = false;
			blockAttribute.swapPossible = false;
			// A single entry, so a cleared Hinder2 always turns into a Hinder in place rather than
			// vanishing.
			blockAttribute.releaseChangeType.Add((int)Type.Hinder);
			blockAttribute.sideReleaseFlag = true;

			blockAttribute.spriteNames.Add(spriteNameHinderBlock2);
			blockAttribute.explosionMaterial = hinder2ExplosionMaterial;

			blockAttributeList.Add(blockAttribute);
			
			// 15	Empty
			blockAttribute = new Block.Attribute();
			
			// Empty cells are refilled by UpdateJudge and marked for release in every
			// ReleaseFinish; throughFlag lets a column refill look past them.
			blockAttribute.emptyFlag = true;
			blockAttribute.throughFlag = true;
			blockAttribute.sameCheckFlag = false;
			
			blockAttribute.fallFlag = false;
			
			blockAttribute.swapPossible = false;
			
			blockAttributeList.Add(blockAttribute);

			// 16	Lock
			blockAttribute = new Block.Attribute();
			blockAttribute.fallFlag = false;
			blockAttribute.swapPossible = false;
			
			// Clearing a Lock leaves a Normal block of the same colour in place.
			blockAttribute.releaseChangeType.Add((int)Type.Normal);
			
			blockAttribute.onSpriteName = spriteNameLockBlock;
			blockAttribute.explosionMaterial = lockExplosionMaterial;

			// タップしていない時
			for (int j = 0; j < spriteNames.Count; j++) {
				// Lock carries the five colour sprites but no particle materials.
				blockAttribute.spriteNames.Add(spriteNames[j]);
			}
			
			blockAttributeList.Add(blockAttribute);

			// 17	Hide
			blockAttribute = new Block.Attribute();
			blockAttribute.sameCheckFlag = false;
			// Hidden cells cannot be matched, released, moved or swapped, and refills look past
			// them like Empty cells.
			blockAttribute.releasePossible = false;

			blockAttribute.fallFlag = false;
			
			blockAttribute.swapPossible = false;

			blockAttribute.onSpriteName = spriteNameHideBlock;
			// A through cell is skipped when BlockReleaseAndCreate searches upward for a block to
			// drop, so blocks above can fall past it.
			blockAttribute.throughFlag = true;
			
			blockAttributeList.Add(blockAttribute);
			
			// 18 Wall
			blockAttribute = new Block.Attribute();
			blockAttribute.sameCheckFlag = false;
			blockAttribute.releasePossible = false;

			blockAttribute.fallFlag = false;
			
			blockAttribute.swapPossible = false;
			
			// Marks the cell as drawn without a board background; the checkerboard sprite in
			// CreateBlocks is still assigned to every cell.
			blockAttribute.backgroundUse = false;
			blockAttribute.throughFlag = true;
			
			blockAttributeList.Add(blockAttribute);
			
			// 19	SameColorReleaseBox
			blockAttribute = new Block.Attribute();
			
			blockAttribute.fallFlag = false;
			
			blockAttribute.swapPossible = false;
			
			blockAttribute.sameCheckFlag = false;
			
			blockAttribute.sideReleaseFlag = true;
			
			// Clearing the box leaves a SameColorRelease block in the same cell.
			blockAttribute.releaseChangeType.Add((int)Type.SameColorRelease);
			
			blockAttribute.onSpriteName = spriteNameBox;
			blockAttribute.explosionMaterial = boxExplosionMaterial;

			blockAttribute.spriteNames.Add(spriteNameSameColorRelease);
			
			blockAttributeList.Add(blockAttribute);

			// 20	Enemy1
			blockAttribute = new Block.Attribute();
			// After each settled combo, UpdateCombo moves every auto-move block one step into a
			// random swappable orthogonal neighbour.
			blockAttribute.autoMoveFlag = true;
			blockAttribute.sameCheckFlag = false;
			blockAttribute.sideReleaseFlag = true;

			blockAttribute.spriteNames.Add(spriteNameAutoMoveBlock);
			blockAttribute.particleMaterialList.Add(autoMoveBlockExplosionMaterial);
			blockAttribute.enemyFlag = true;
			
			blockAttributeList.Add(blockAttribute);
			
			// 21	RandomBox
			blockAttribute = new Block.Attribute();
			blockAttribute.fallFlag = false;
			blockAttribute.swapPossible = false;

			blockAttribute.sameCheckFlag = false;
			
			blockAttribute.sideReleaseFlag = true;
			// One of these six types is picked with equal chance, about 1 in 6 each, when the box
			// is cleared.
			blockAttribute.releaseChangeType.Add((int)Type.SameColorRelease);
			blockAttribute.releaseChangeType.Add((int)Type.Bomb);
			blockAttribute.releaseChangeType.Add((int)Type.CrossRelease);
			blockAttribute.releaseChangeType.Add((int)Type.Enemy1);
			blockAttribute.releaseChangeType.Add((int)Type.Hinder2);
			blockAttribute.releaseChangeType.Add((int)Type.Lock);
			
			blockAttribute.spriteNames.Add(spriteNameRandomBox);
			blockAttribute.particleMaterialList.Add(sameColorReleaseParticeMaterial);
			
			blockAttributeList.Add(blockAttribute);
			
			// 22	Slow
			blockAttribute = new Block.Attribute();

			blockAttribute.sameCheckFlag = false;
			
			// Stored on the record; this class does not read these two values itself, and
			// SlowStart receives its scale and length from the caller.
			blockAttribute.slowTime = 2.0f;
			blockAttribute.slowScale = 0.2f;
			// A block of this type may join any dragged path and may swap with any swappable
			// block, with or without a match.
			blockAttribute.swapPossibleAllFlag = true;
			blockAttribute.swapReleaseFlag = true;
			
			blockAttribute.spriteNames.Add(spriteNameSlowBlock);
			
			// One material only, while ReleaseFinish picks the big-particle material by the
			// block's colour index.
			blockAttribute.bigParticleMaterialList.Add(slowBlockExplosionMaterial);
			
			blockAttributeList.Add(blockAttribute);

			// 23	SpecialBlockToHinder
			blockAttribute = new Block.Attribute();
			blockAttribute.sameCheckFlag = false;
			// Having a non-empty specialBlockToHinderList makes ReleaseFinish hold this block back
			// and release it only after the rest of the cascade is settled.
			blockAttribute.sideReleaseFlag = true;
			blockAttribute.spriteNames.Add(spriteNameSpecialBlockToHinder);
			// 特殊条件を満たしたら、ブロックが障害物になる
			blockAttribute.specialBlockToHinderList.Add((int)Type.LineXRelease);
			blockAttribute.specialBlockToHinderList.Add((int)Type.LineYRelease);
			blockAttribute.specialBlockToHinderList.Add((int)Type.CrossRelease);
			blockAttribute.specialBlockToHinderList.Add((int)Type.Bomb);
			blockAttribute.specialBlockToHinderList.Add((int)Type.SameColorRelease);
			blockAttribute.specialBlockToHinderList.Add((int)Type.SameColorReleaseBox);
			blockAttribute.specialBlockToHinderList.Add((int)Type.Slow);
			
			blockAttributeList.Add(blockAttribute);

			// 24	自動色変更ブロック
			blockAttribute = new Block.Attribute();
			// UpdateCombo re-rolls the colour of these blocks after each settled combo and asks
			// for a new judgement.
			blockAttribute.autoColorChangeFlag = true;
			
			// タップしていない時
			for (int j = 0; j < spriteNames.Count; j++) {
				blockAttribute.spriteNames.Add(spriteNames[j]);
				blockAttribute.particleMaterialList.Add(particleMaterials[j]);
				// The same special material is added once per colour so bonusParticleMaterialList
				// can be indexed by any colour 0 to 4.
				blockAttribute.bonusParticleMaterialList.Add(autoColorChangeBlockExplosionMaterial);
			}
			
			blockAttributeList.Add(blockAttribute);
			
			// 25	Enemy2
			blockAttribute = new Block.Attribute();
			blockAttribute.autoMoveFlag = true;
			blockAttribute.sideReleaseFlag = true;
			blockAttribute.sameCheckFlag = false;
			// Unlike Enemy1, this enemy counts as a through cell, so refills treat it like an
			// Empty cell when looking upward.
			blockAttribute.throughFlag = true;

			blockAttribute.spriteNames.Add(spriteNameAutoLongSwapBlock);
			blockAttribute.particleMaterialList.Add(autoLongSwapBlockExplosionMaterial);
			blockAttribute.explosionMaterial = autoLongSwapBlockExplosionMaterial;
			// Each side release in ReleaseFinish takes one point, so with 2 points the first hit
			// only shows damage and the second clears it.
			blockAttribute.lifePoint = 2;
			blockAttribute.enemyFlag = true;
			
			blockAttributeList.Add(blockAttribute);
			
			// 26	Enemy1 Boss
			blockAttribute = new Block.Attribute();
			// Bosses use the larger 90 by 90 scale and more life points than their normal
			// counterparts.
			blockAttribute.spriteScale = specialBlockScale2;
			blockAttribute.autoMoveFlag = true;
			blockAttribute.sameCheckFlag = false;
			blockAttribute.sideReleaseFlag = true;

			blockAttribute.spriteNames.Add(spriteNameAutoMoveBlock);
			blockAttribute.particleMaterialList.Add(autoMoveBlockExplosionMaterial);
			blockAttribute.lifePoint = 5;
			blockAttribute.enemyFlag = true;

			blockAttributeList.Add(blockAttribute);
			
			// 27	Enemy2 Boss
			blockAttribute = new Block.Attribute();
			blockAttribute.spriteScale = specialBlockScale2;
			blockAttribute.autoMoveFlag = true;
			blockAttribute.sideReleaseFlag = true;
			blockAttribute.sameCheckFlag = false;
			blockAttribute.throughFlag = true;
			
			blockAttribute.spriteNames.Add(spriteNameAutoLongSwapBlock);
			blockAttribute.particleMaterialList.Add(autoLongSwapBlockExplosionMaterial);
			blockAttribute.explosionMaterial = autoLongSwapBlockExplosionMaterial;
			blockAttribute.lifePoint = 10;
			blockAttribute.enemyFlag = true;
			
			blockAttributeList.Add(blockAttribute);

			// 28	Enemy3
			blockAttribute = new Block.Attribute();
			blockAttribute.autoMoveFlag = true;
			blockAttribute.sameCheckFlag = false;
			// With sideReleaseFlag false, Enemy3 and its boss take no damage from neighbouring
			// releases in ReleaseFinish.
			blockAttribute.sideReleaseFlag = false;

			// Index 2 of the shared enemy sprite table.
			blockAttribute.spriteNames.Add(spriteNameEnemys[2]);
			blockAttribute.particleMaterialList.Add(autoLongSwapBlockExplosionMaterial);
			blockAttribute.explosionMaterial = autoLongSwapBlockExplosionMaterial;
			blockAttribute.lifePoint = 1;
			blockAttribute.enemyFlag = true;

			blockAttributeList.Add(blockAttribute);

			// 29	Enemy3 Boss
			blockAttribute = new Block.Attribute();
			blockAttribute.spriteScale = specialBlockScale2;
			blockAttribute.autoMoveFlag = true;
			blockAttribute.sameCheckFlag = false;
			blockAttribute.sideReleaseFlag = false;

			blockAttribute.spriteNames.Add(spriteNameEnemys[2]);
			blockAttribute.particleMaterialList.Add(autoLongSwapBlockExplosionMaterial);
			blockAttribute.explosionMaterial = autoLongSwapBlockExplosionMaterial;
			blockAttribute.lifePoint = 3;
			blockAttribute.enemyFlag = true;
			
			blockAttributeList.Add(blockAttribute);
			
			// 30	Enemy4
			blockAttribute = new Block.Attribute();
			// After each settled combo, UpdateCombo swaps this enemy with a random swappable cell
			// anywhere on the board, not just a neighbour.
			blockAttribute.autoLongSwapFlag = true;
			blockAttribute.sideReleaseFlag = true;
			blockAttribute.sameCheckFlag = false;
			
			blockAttribute.spriteNames.Add(spriteNameEnemys[3]);
			blockAttribute.particleMaterialList.Add(autoLongSwapBlockExplosionMaterial);
			blockAttribute.explosionMaterial = autoLongSwapBlockExplosionMaterial;
			blockAttribute.lifePoint = 2;
			blockAttribute.enemyFlag = true;
			
			blockAttributeList.Add(blockAttribute);

			// 31	Enemy4 Boss
			blockAttribute = new Block.Attribute();
			blockAttribute.spriteScale = specialBlockScale2;
			blockAttribute.autoLongSwapFlag = true;
			blockAttribute.sideReleaseFlag = true;
			blockAttribute.sameCheckFlag = false;
			
			blockAttribute.spriteNames.Add(spriteNameEnemys[3]);
			blockAttribute.particleMaterialList.Add(autoLongSwapBlockExplosionMaterial);
			blockAttribute.explosionMaterial = autoLongSwapBlockExplosionMaterial;
			blockAttribute.lifePoint = 10;
			blockAttribute.enemyFlag = true;
			
			blockAttributeList.Add(blockAttribute);

			// 32	Enemy5
			blockAttribute = new Block.Attribute();
			blockAttribute.autoMoveFlag = true;
			// Enemy5 and Enemy6 cannot be swapped by the player and do not fall, so refills stop
			// under them as under a Hinder.
			blockAttribute.swapPossible = false;
			blockAttribute.sideReleaseFlag = true;
			blockAttribute.sameCheckFlag = false;
			blockAttribute.fallFlag = false;
			
			blockAttribute.spriteNames.Add(spriteNameEnemys[4]);
			blockAttribute.particleMaterialList.Add(autoLongSwapBlockExplosionMaterial);
			blockAttribute.explosionMaterial = autoLongSwapBlockExplosionMaterial;
			blockAttribute.lifePoint = 3;
			blockAttribute.enemyFlag = true;
			
			blockAttributeList.Add(blockAttribute);
			
			// 33	Enemy5 Boss
			blockAttribute = new Block.Attribute();
			blockAttribute.spriteScale = specialBlockScale2;
			blockAttribute.autoMoveFlag = true;
			blockAttribute.swapPossible = false;
			blockAttribute.sideReleaseFlag = true;
			blockAttribute.sameCheckFlag = false;
			blockAttribute.fallFlag = false;
			
			blockAttribute.spriteNames.Add(spriteNameEnemys[4]);
			blockAttribute.particleMaterialList.Add(autoLongSwapBlockExplosionMaterial);
			blockAttribute.explosionMaterial = autoLongSwapBlockExplosionMaterial;
			blockAttribute.lifePoint = 15;
			blockAttribute.enemyFlag = true;
			
			blockAttributeList.Add(blockAttribute);
			
			// 34	Enemy6
			blockAttribute = new Block.Attribute();
			blockAttribute.autoLongSwapFlag = true;
			// Enemy6 combines the board-wide swap with no side damage, so it is not cleared by
			// neighbouring releases in ReleaseFinish.
			blockAttribute.swapPossible = false;
			blockAttribute.sideReleaseFlag = false;
			blockAttribute.sameCheckFlag = false;
			blockAttribute.fallFlag = false;
			
			blockAttribute.spriteNames.Add(spriteNameEnemys[5]);
			blockAttribute.particleMaterialList.Add(autoLongSwapBlockExplosionMaterial);
			blockAttribute.explosionMaterial = autoLongSwapBlockExplosionMaterial;
			blockAttribute.lifePoint = 2;
			blockAttribute.enemyFlag = true;
			
			blockAttributeList.Add(blockAttribute);
			
			// 35	Enemy6 Boss
			blockAttribute = new Block.Attribute();
			blockAttribute.spriteScale = specialBlockScale2;
			blockAttribute.autoLongSwapFlag = true;
			blockAttribute.swapPossible = false;
			blockAttribute.sideReleaseFlag = false;
			blockAttribute.sameCheckFlag = false;
			blockAttribute.fallFlag = false;
			
			blockAttribute.spriteNames.Add(spriteNameEnemys[5]);
			blockAttribute.particleMaterialList.Add(autoLongSwapBlockExplosionMaterial);
			blockAttribute.explosionMaterial = autoLongSwapBlockExplosionMaterial;
			blockAttribute.lifePoint = 5;
			blockAttribute.enemyFlag = true;
			
			blockAttributeList.Add(blockAttribute);
		}

		// A stage number of -1 means there is no stage record; the board is then filled with
		// random Normal blocks only.
		int stageNumber = WorldManager.GetStageNumber();
		string[] stageData = WorldManager.GetStageData();

		// 配列作成
		if (blocks == null) {
			// Rows come first: blocks[y, x], with y = 0 as the top row because positions move down
			// as y grows.
			blocks = new Block[blockTotalY, blockTotalX];
		}
		
		// Each stage occupies 13 consecutive strings of stageData, and stage numbers start at 1.
		if (stageNumber != -1 && firstCreate) {
			// For stage 3 this reads stageData[26], the first string of that stage's record;
			// fields 2 to 5 and 12 are read below, and fields 1 and 6 to 11 are not used here.
			blockColorTotal = int.Parse( stageData[(stageNumber-1) * 13 + 0] );
			plateTotal = 0;
			clearBlockAExist = 0;
			clearBlockBExist = 0;
			clearBlockCExist = 0;
			clearBlockExist = 0;
			clearBlockExistMax	= int.Parse( stageData[(stageNumber-1) * 13 + 2] );
			clearBlockATotal	= int.Parse( stageData[(stageNumber-1) * 13 + 3] );	
			clearBlockBTotal	= int.Parse( stageData[(stageNumber-1) * 13 + 4] );	
			clearBlockCTotal	= int.Parse( stageData[(stageNumber-1) * 13 + 5] );	
			enemyTotal = 0;
		}
		
		Vector3 position;
		// Row by row, left to right, so when a cell's colour is rolled, its left and upper
		// neighbours already have their colours.
		for (int i = 0; i < blockTotalY; i++) {
			for (int j = 0; j < blockTotalX; j++) {
				// 生成してない場合
				if (blocks[i, j] == null) {
					// 生成
					blocks[i, j] = ((GameObject)Instantiate(blockBase.gameObject)).GetComponent<Block>();
					// Clones share the template's parent, so the template's local position and the
					// offsets below place them in the same space.
					blocks[i, j].transform.parent = blockBase.transform.parent;
					blocks[i, j].name = "Block" + i + "_" + j;
				}
				
				position = blocks[i, j].transform.localPosition;
				// With the default 10-unit offsets, cell [2, 3] sits 30 units right of and 20
				// units below the template.
				position.x = blockBase.transform.localPosition.x + (blockOffsetX * j);
				position.y = blockBase.transform.localPosition.y - (blockOffsetY * i);
				blocks[i, j].transform.localPosition = position;
				
				blocks[i, j].transform.localScale = blockBase.transform.localScale;
				blocks[i, j].sprite.transform.localEulerAngles = Vector3.zero;

				// Every cell, new or reused, starts idle and not releasing, with indices matching
				// its array slot.
				blocks[i, j].releaseFlag = false;
				blocks[i, j].status = Block.Status.Wait;
				blocks[i, j].indexX = j;
				blocks[i, j].indexY = i;
				blocks[i, j].blockPos = Vector3.zero;

				// Only on the first build; a reshuffle keeps each cell's current type.
				if (firstCreate) {
					blocks[i, j].SetType((int)Type.Normal);
				}
				
				// Re-rolls the colour until it does not complete a run; after 101 rejected rolls
				// it logs and keeps the last colour.
				int tryCount = 0;
				while (true) {
					if (tryCount > 100) {
						Debug.Log("error");
						break;
					}
					tryCount++;
					
					// Types with three sprite names or fewer (clear blocks and single-sprite
					// types) keep their current colour.
					if (blockAttributeList[blocks[i, j].type].spriteNames.Count <= 3) {
						break;
					}
					
					// 色設定
					int blockColorTotalTemp = blockAttributeList[blocks[i, j].type].spriteNames.Count;
					if (blockColorTotalTemp > blockColorTotal) {
						blockColorTotalTemp = blockColorTotal;
					}
					
					blocks[i, j].ChangeBlockColor(UnityEngine.Random.Range(0, blockColorTotalTemp));
					
					// 何個目で消すか
					bool colorCheck = false;
					// Rejects the colour when the four cells to the left all share it, which with
					// blockReleaseCount 5 would place a ready-made run of five; k stops at the
					// first mismatch.
					for (int k = 1; k < blockReleaseCount; k++) {
						if (j - k >= 0 && blocks[i, j].blockColor == blocks[i, j - k].blockColor) {
							if (k >= blockReleaseCount - 1) {
								colorCheck = true;
							}
						} else {
							break;
						}
					}
					

					if (colorCheck) {
						continue;
					}

					// The same test against the four cells above.
					for (int k = 1; k < blockReleaseCount; k++) {
						if (i - k >= 0 && blocks[i, j].blockColor == blocks[i - k, j].blockColor) {
							if (k >= blockReleaseCount - 1) {
								colorCheck = true;
							}
						} else {
							break;
						}
					}
					

					if (colorCheck) {
						continue;
					}
					
					break;
				}

				// Stage cells are applied after the colour roll, so a layout type overrides the
				// rolled type but keeps the rolled colour, except for clear blocks.
				if (stageNumber != -1 && firstCreate) {
					// The layout string holds one character per cell in row-major order; on a
					// 9-wide board, cell [2, 4] reads character 4 + 2 × 9 = 22.
					char stageType = stageData[(stageNumber-1) * 13 + 12][j+i*blockTotalX];
					// Digits '0' to '2' put a plate of life 0 to 2 under a normal block; only
					// plates with life above zero are counted.
					if ('0' <= stageType && stageType <= '2') {
						int plateLife = stageType - '0';
						blocks[i, j].SetPlateLife(plateLife);
						if (plateLife > 0) {
							plateTotal++;
						}
					}
					else if ('3' <= stageType && stageType <= '5') {
						// '3' to '5' give the same plate lives 0 to 2 under a Hinder.
						int plateLife = stageType - '3';
						blocks[i, j].SetPlateLife(plateLife);
						if (plateLife > 0) {
							plateTotal++;
						}
						blocks[i, j].SetType((int)Type.Hinder);
					}
					else if ('d' <= stageType && stageType <= 'f') {
						// 'd' to 'f' give plate lives 0 to 2 under a Hinder2.
						int plateLife = stageType - 'd';
						blocks[i, j].SetPlateLife(plateLife);
						if (plateLife > 0) {
							plateTotal++;
						}
						blocks[i, j].SetType((int)Type.Hinder2);
					}
					else if ('a' <= stageType && stageType <= 'c') {
						// 'a' to 'c' place a clear block of colour 0, 1 or 2, replacing the rolled
						// colour.
						int colorIndex = stageType - 'a';
						blocks[i, j].ChangeBlockColor(colorIndex);
						blocks[i, j].SetType((int)Type.Clear);
						switch(stageType) {
						case 'a':
							// Both counters rise, so a placed clear block neither uses up the
							// stage quota nor lets the refill spawn more than the quota beyond it.
							clearBlockATotal++;
							clearBlockAExist++;
							break;
						case 'b':
							clearBlockBTotal++;
							clearBlockBExist++;
							break;
						case 'c':
							clearBlockCTotal++;
							clearBlockCExist++;
							break;
						}
						clearBlockExist++;
					}
					else if ('6' <= stageType && stageType <= '8') {
						// '6' to '8' give plate lives 0 to 2 under a Lock.
						int plateLife = stageType - '6';
						blocks[i, j].SetPlateLife(plateLife);
						if (plateLife > 0) {
							plateTotal++;
						}
						blocks[i, j].SetType((int)Type.Lock);
					}
					else {
						// Any character not listed in these branches leaves the cell as it was, a
						// Normal block with its rolled colour.
						switch(stageType) {
						case '*':
							blocks[i, j].SetType((int)Type.Hide);
							break;
						case 'g':
							blocks[i, j].SetType((int)Type.Wall);
							break;
						case 'h':
							blocks[i, j].SetType((int)Type.SameColorReleaseBox);
							break;
						case 'i':
							blocks[i, j].SetType((int)Type.Enemy1);
							break;
						case 'j':
							blocks[i, j].SetType((int)Type.RandomBox);
							break;
						case 'k':
							blocks[i, j].SetType((int)Type.Slow);
							break;
						case 'l':
							blocks[i, j].SetType((int)Type.SpecialBlockToHinder);
							break;
						case 'm':
							blocks[i, j].SetType((int)Type.AutoColorChangeBlock);
							break;
						case 'n':
							blocks[i, j].SetType((int)Type.Enemy2);
							break;
						case 'o':
							blocks[i, j].SetType((int)Type.Enemy1_Boss);
							// The boss letters are the only ones that set bossFlag.
							bossFlag = true;
							break;
						case 'p':
							blocks[i, j].SetType((int)Type.Enemy2_Boss);
							bossFlag = true;
							break;
						case 'q':
							blocks[i, j].SetType((int)Type.Enemy3);
							break;
						case 'r':
							blocks[i, j].SetType((int)Type.Enemy3_Boss);
							bossFlag = true;
							break;
						case 's':
							blocks[i, j].SetType((int)Type.Enemy4);
							break;
						case 't':
							blocks[i, j].SetType((int)Type.Enemy4_Boss);
							bossFlag = true;
							break;
						case 'u':
							blocks[i, j].SetType((int)Type.Enemy5);
							break;
						case 'v':
							blocks[i, j].SetType((int)Type.Enemy5_Boss);
							bossFlag = true;
							break;
						case 'w':
							blocks[i, j].SetType((int)Type.Enemy6);
							break;
						case 'x':
							blocks[i, j].SetType((int)Type.Enemy6_Boss);
							bossFlag = true;
							break;
						// A space in the layout becomes an Empty cell, which UpdateJudge refills
						// from above once play starts.
						case ' ':
							blocks[i, j].SetType((int)Type.Empty);
							break;
						}
					}

					// Checked after the type is final, so any layout letter that yields an
					// enemy-flagged type is counted once.
					if (blockAttributeList[blocks[i, j].type].enemyFlag) {
						enemyTotal++;
					}
				}

				
				// Alternates two backgrounds in a checkerboard: [0, 0] gets bg_block, [0, 1] and
				// [1, 0] get bg_block_2.
				blocks[i, j].background.transform.FindChild("Background").GetComponent<UISprite>().spriteName = (((j + i % 2) % 2 == 0) ? "bg_block" : "bg_block_2");
			}
		}
		
		// The template is hidden once the clones exist; later calls only reuse the clones, so the
		// hidden template is not cloned again.
		blockBase.gameObject.SetActive(false);

		// Each queued type replaces a randomly chosen Normal cell; if 1000 random picks find no
		// Normal cell, that entry is dropped without spending a point.
		for (int i = 0; i < startCreateBlocks.Count; i++) {
			for (int tryCount = 0; tryCount < 1000; tryCount++) {
				int j = Random.Range(0, blockTotalX);
				int k = Random.Range(0, blockTotalY);
				
				if (blocks[k, j].type != (int)Type.Normal) {
					continue;
				}
				
				blocks[k, j].SetType((int)startCreateBlocks[i]);
				
				// A point is taken from the saved counter only for the type actually placed, and
				// only for these four types.
				switch (startCreateBlocks[i]) {
				case Type.SameColorRelease:
					SaveData.instance.data.rainbowPoint--;
					break;
				case Type.Slow:
					SaveData.instance.data.slowPoint--;
					break;
				case Type.Bomb:
					SaveData.instance.data.bombPoint--;
					break;
				case Type.CrossRelease:
					SaveData.instance.data.crossPoint--;
					break;
				}
				
				break;
			}
		}

		// The queue is emptied even for dropped entries, so a later reshuffle does not place them
		// again.
		startCreateBlocks.Clear();

		// From here on CreateBlocks only repositions blocks and re-rolls colours.
		firstCreate = false;
	}

	/// <summary>
	/// Static, so it is shared by every instance and fills before a board is built; CreateBlocks
	/// consumes and clears it.
	/// </summary>
	public static List<Type> startCreateBlocks = new List<Type>();
	
	/// <summary>
	/// Named as the release method of the AddTime type, so it runs once for each AddTime block
	/// cleared.
	/// </summary>
	public void AddTimeBlockBonus() {
		timeGauge.AddTime(addTimeBlockBonus);
	}

	/// <summary>
	/// Seconds passed to TimeGauge.AddTime; with the default, each cleared AddTime block adds 20.
	/// </summary>
	public float addTimeBlockBonus = 20;
	
	/// <summary>
	/// タッチラインを1本準備
	/// </summary>
	private void InitTouchLine()
	{
		// The original stays hidden and serves only as the template that CheckTouchLine clones for
		// each segment.
		touchLineOriginal.gameObject.SetActive(false);
	}

	/// <summary>
	/// タッチライン更新
	/// </summary>
	private void UpdateTouchLine()
	{
		// The drag check runs before the release check, so a block touched in the frame the button
		// comes up is still part of the path.
		CheckTouchLine();
		
		CheckTouchLineUp();
	}

	/// <summary>
	/// タッチライン
	/// </summary>
	private void CheckTouchLine()
	{
		// Only while the primary button or touch is held.
		if (!Input.GetMouseButton(0)) {
			return;
		}
		
		RaycastHit hit;
		// The ray needs a collider on the Block object; a hit on anything without a Block
		// component is ignored.
		if (Physics.Raycast(eyeCamera.ScreenPointToRay(Input.mousePosition), out hit)) {
			
			Block block = hit.collider.GetComponent<Block>();
			if (block == null) {
				return;
			}
			
			bool sameCheck = false;
			bool swapCheck = false;
			
			// The first block of a path is accepted on both checks, whatever its type.
			if (touchLineBlockList.Count == 0) {
				sameCheck = true;
				swapCheck = true;
			}
			
			// A later block matches by colour only if its type takes part in colour matching.
			if (touchLineBlockList.Count > 0 &&
				blockAttributeList[block.type].sameCheckFlag && 
				block.blockColor == touchLineBlockList[0].blockColor) {
				sameCheck = true;
			}
			
			// A type with swapPossibleAllFlag (Slow) joins any path.
			if (blockAttributeList[block.type].swapPossibleAllFlag) {
				swapCheck = true;
			}
			else if (touchLineBlockList.Count > 0) {
				// A block whose type lists the path's first type may join and takes the first
				// block's colour, so the path stays one colour.
				for (int i = 0; i < blockAttributeList[block.type].swapPossibleTypeList.Count; i++) {
					if (blockAttributeList[block.type].swapPossibleTypeList[i] == touchLineBlockList[0].type) {
						swapCheck = true;
						// Only blockColor changes here; the sprite is left as it is until
						// BlockTouchActive updates it.
						block.blockColor = touchLineBlockList[0].blockColor;
						break;
					}
				}
			}
			
			// Neither rule let the block join, so the path is unchanged.
			if (!sameCheck && !swapCheck) {
				return;
			}
			
			// 1つ前のブロックに戻っていた場合は、戻る
			if (touchLineBlockList.Count >= 2 && 
				touchLineBlockList[touchLineBlockList.Count - 2] == block) {
				// Touching the second-to-last block steps back: the last segment is hidden, the
				// last block's highlight is cleared and it leaves the path.
				touchLineList[touchLineBlockList.Count - 2].gameObject.SetActive(false);
				BlockTouchActive(touchLineBlockList[touchLineBlockList.Count - 1], false);
				touchLineBlockList.Remove(touchLineBlockList[touchLineBlockList.Count - 1]);
				return;
			}
			
			if (touchLineBlockList.Count > 0) {
				Block tempBlock = touchLineBlockList[touchLineBlockList.Count - 1];
				// The next block must touch the last one, diagonals included; a block two cells
				// away in either direction is refused.
				if (Mathf.Abs(tempBlock.indexX - block.indexX) > 1 ||
					Mathf.Abs(tempBlock.indexY - block.indexY) > 1) {
					return;
				}
			}
			
			// リスト中にタッチしているブロックと同じものがあるか
			for (int i = 0; i < touchLineBlockList.Count; i++) {
				// A block already in the path cannot be added twice, which keeps the path from
				// crossing itself.
				if (touchLineBlockList[i] == block) {
					return;
				}
			}
			
			// リストに追加
			touchLineBlockList.Add(block);
			
			// タッチラインで描く
			if (touchLineBlockList.Count >= 2) {
				// A segment is drawn from the second block on; segment n joins blocks n and n+1.
				GameObject touchLine;
				// A new line object is cloned only when the pool has fewer lines than the path
				// needs, so each pooled line is reused by later drags.
				if (touchLineList.Count < touchLineBlockList.Count - 1) {
					touchLine = Instantiate(touchLineOriginal) as GameObject;
					touchLine.transform.parent = touchLineOriginal.transform.parent;
					touchLine.transform.localScale = touchLineOriginal.transform.localScale;
					touchLineList.Add(touchLine);
				}

				// With three blocks in the path this takes segment 1, joining blocks 1 and 2.
				touchLine = touchLineList[touchLineBlockList.Count - 2];
				touchLine.gameObject.SetActive(true);
				// The segment sits at the midpoint of the two blocks' local positions.
				touchLine.transform.localPosition =
					(touchLineBlockList[touchLineBlockList.Count - 1].transform.localPosition +
					touchLineBlockList[touchLineBlockList.Count - 2].transform.localPosition) * 0.5f;
				
				float angle = 0;
				int indexX = touchLineBlockList[touchLineBlockList.Count - 1].indexX -
					touchLineBlockList[touchLineBlockList.Count - 2].indexX;
				int indexY = touchLineBlockList[touchLineBlockList.Count - 1].indexY -
					touchLineBlockList[touchLineBlockList.Count - 2].indexY;
				// Vector2.Angle returns an unsigned 0 to 180 degrees: a step right or left gives
				// 90, a step of (1, 1) gives 45 and a step of (1, -1) gives 135.
				angle = Vector2.Angle(Vector2.up, new Vector2(indexX, indexY));
				// 逆回転用
				if (indexX < 0 &&
					indexY != 0) {
					// For (-1, 1) the angle becomes 45 + 90 = 135 and for (-1, -1) it becomes 135
					// + 90 = 225, so each diagonal gets the same angle, modulo 180, as the
					// opposite step along the same line.
					angle += 90.0f;
				}
				touchLine.transform.localEulerAngles = Vector3.forward * angle;
			}
			
			// Highlights the newly added block.
			BlockTouchActive(block, true);
		}
	}

	/// <summary>
	/// タッチライン
	/// </summary>
	private void CheckTouchLineUp()
	{
		// Acts only in the frame the button is released.
		if (!Input.GetMouseButtonUp(0)) {
			return;
		}
		
		for (int i = 0; i < touchLineList.Count; i++) {
			touchLineList[i].gameObject.SetActive(false);
		}
		
		// Paths of one or two blocks do nothing but drop their highlights.
		if (touchLineBlockList.Count < 3) {
			for (int i = 0; i < touchLineBlockList.Count; i++) {
				BlockTouchActive(touchLineBlockList[i], false);
			}
			touchLineBlockList.Clear();
			return;
		}
		
		// Every block in the path starts its release tween; no colour-match check is made here
		// because CheckTouchLine already limited the path.
		for (int i = 0; i < touchLineBlockList.Count; i++) {
			touchLineBlockList[i].ReleaseTweenStart();
		}

		int changeType = -1;
		// Longer paths earn a bigger reward: 5 gives a horizontal auto line, 6 a vertical one, 7 a
		// bomb, 8 a cross, 9 to 14 a rainbow block and 15 or more a slow block; 3 or 4 give
		// nothing.
		if (touchLineBlockList.Count >= 15) {
			changeType = (int)Type.Slow;
		} else if (touchLineBlockList.Count >= 9) {
			changeType = (int)Type.SameColorRelease;
		} else if (touchLineBlockList.Count >= 8) {
			changeType = (int)Type.CrossRelease;
		} else if (touchLineBlockList.Count >= 7) {
			changeType = (int)Type.Bomb;
		} else if (touchLineBlockList.Count >= 6) {
			changeType = (int)Type.AutoReleaseLineYRelease;
		} else if (touchLineBlockList.Count >= 5) {
			changeType = (int)Type.AutoReleaseLineXRelease;
		}
		if (changeType != -1) {
			// Candidates are idle, non-releasing Normal blocks anywhere on the board, not the
			// cells of the path.
			List<Block> selectList = new List<Block>();
			for (int i = 0; i < blockTotalY; i++) {
				for (int j = 0; j < blockTotalX; j++) {
					if (blocks[i, j].type == (int)Type.Normal && 
						blocks[i, j].status == Block.Status.Wait &&
						!blocks[i, j].releaseFlag) {
						selectList.Add(blocks[i, j]);
					}
				}
			}
			// One candidate is chosen uniformly and starts its change into the reward type.
			selectList[Random.Range(0, selectList.Count)].TypeChangeTweenStart(changeType);
		}
		
		// The path list is emptied while the line objects stay pooled for the next drag.
		touchLineBlockList.Clear();

		for (int i = 0; i < swapSuccessCallMethodList.Count; i++) {
			swapSuccessCallMethodList[i].Send();
		}
	}
	
	/// <summary>
	/// Acts only on types with exactly five sprite names, which are the coloured ones; other types
	/// keep their look when touched.
	/// </summary>
	private void BlockTouchActive(Block block, bool flag)
	{
		if (flag) {
			if (blockAttributeList[block.type].spriteNames.Count == 5) {
				block.sprite.spriteName = spriteNamesTouchActive[block.blockColor];
				// Enlarges the sprite by 1.09375, so a 64-unit sprite becomes 70 units while
				// touched.
				block.sprite.transform.localScale = blockSpriteDefaultScale * 1.09375f;
			}
		}
		else {
			if (blockAttributeList[block.type].spriteNames.Count == 5) {
				block.sprite.spriteName = spriteNames[block.blockColor];
				block.sprite.transform.localScale = blockSpriteDefaultScale;
			}
		}
	}

	// つかんでいるブロック
	public Block catchBlock { get; private set; }
	// スワップ先のブロック
	public Block swapBlock { get; private set; }
	/// <summary>
	/// Set at the end of SwapJudge to the last caught and target blocks; BlockReleaseStartX and
	/// BlockReleaseStartY compare run cells against them, so they must be set before those run.
	/// </summary>
	public Block catchBlockPrev { get; private set; }
	public Block swapBlockPrev { get; private set; }
	
	/// <summary>
	/// スワップ初期化
	/// </summary>
	private void InitSwap()
	{
		// Clears only the current pair; the previous pair is kept.
		catchBlock = null;
		swapBlock = null;
	}

	/// <summary>
	/// スワップ更新
	/// </summary>
	private void UpdateSwap()
	{
		// Steps 0.1 radians per call and jumps from π back to -π, so one full pulse takes about 63
		// calls.
		catchCurve = (catchCurve < Mathf.PI) ? catchCurve + 0.1f : -Mathf.PI;
		float scaleTemp = Mathf.Sin(catchCurve);
		
		// A new press picks a block; the pulse and the swap check below run only while a block is
		// held.
		if (Input.GetMouseButtonDown(0)) {
			Catch();
		}
		
		if (catchBlock != null) {
			// ブロックのスケール
			catchBlock.sprite.transform.localScale = blockAttributeList[catchBlock.type].spriteScale * (1.0f + (scaleTemp * 0.25f));
			
			// The caught block pulses between 0.75 and 1.25 times its type's sprite scale as sin
			// moves from -1 to 1.
			if (Input.GetMouseButton(0) || swapBlock != null) {
				SwapJudge();
			}
		}
	}
	
	/// <summary>
	/// Screen position of the press that caught the block; SwapJudge measures the drag direction
	/// from here.
	/// </summary>
	private Vector3 catchPos;
	[HideInInspector]
	public float catchCurve;
	/// <summary>
	/// ブロックをつかむ
	/// </summary>
	private void Catch()
	{
		Vector3 screenPosition = Input.mousePosition;
		// Starting value larger than any screen distance, so the first block checked always
		// becomes the nearest candidate.
		float catchBlockLenghtRecord = 1000000.0f;
		float catchBlockLenghtTemp;
		Block catchBlockTemp = null;
		
		// 一番近いブロック探索
		for (int idx = 0; idx < blockTotalX; idx++) {
			// Checks every cell and keeps the block whose projected centre is closest to the
			// pointer in screen pixels.
			for (int idy = 0; idy < blockTotalY; idy++) {
				catchBlockLenghtTemp = Vector2.Distance(eyeCamera.WorldToScreenPoint(blocks[idy, idx].transform.position), screenPosition);
				if (catchBlockLenghtTemp < catchBlockLenghtRecord) {
					catchBlockLenghtRecord = catchBlockLenghtTemp;
					catchBlockTemp = blocks[idy, idx];
				}
			}
		}
		
		// スワップの対象にならないなら
		if (!blockAttributeList[catchBlockTemp.type].swapPossible) {
			// A press nearest to a non-swappable block is ignored and leaves any caught block as
			// it was.
			return;
		}

		// もう1個タップ？
		if (catchBlock != null) {
			// catchBlockと添え字の差
			int indexoffset = Mathf.Abs(catchBlockTemp.indexX - catchBlock.indexX) + Mathf.Abs(catchBlockTemp.indexY - catchBlock.indexY);
			// 上下左右が候補？
			if (indexoffset <= 1) {
				// catchBlockと同じなら何もしない
				if( indexoffset == 0 ) {
					// Pressing the held block again changes nothing.
					return;
				}
				
				// スワップ候補を保存
				swapBlock = catchBlockTemp;
				// A second press on an orthogonal neighbour of the held block sets it as the
				// target, so tapping two blocks in turn swaps them like a drag.
				return;
			}
			
			// 先につかんだものがあるのでスケール戻す
			catchBlock.sprite.transform.localScale = blockAttributeList[catchBlock.type].spriteScale;
		}
		
		// A press farther away drops the old catch and its pulse and starts a new one here.
		catchPos = screenPosition;
		catchBlock = catchBlockTemp;
		
		// 待機中以外だったり、catchBlockLenghtRecordが大きかったらスワップ対象から除外
		if (catchBlock.status != Block.Status.Wait || catchBlock.releaseFlag || catchBlockLenghtRecord > blockOffsetX) {
			// The catch is cancelled for a moving or releasing block, or when the press lands more
			// than blockOffsetX screen pixels from the nearest centre.
			catchBlock = null;
		}
	}
	
	/// <summary>
	/// スワップ判定
	/// </summary>
	private void SwapJudge()
	{
		// Set when the drag points off the board edge; no swap is then tried, but the catch is
		// still dropped below.
		bool outside = false;
		
		// A target set by a tap in Catch skips the drag logic.
		if (swapBlock == null) {
			Vector3 screenPosition = Input.mousePosition;
			float catchBlockLenghtRecord = 1000000.0f;
			float catchBlockLenghtTemp;
			Block catchBlockTemp = null;
			
			// 一番近いブロック探索
			for (int idx = 0; idx < blockTotalX; idx++) {
				for (int idy = 0; idy < blockTotalY; idy++) {
					catchBlockLenghtTemp = Vector2.Distance(eyeCamera.WorldToScreenPoint(blocks[idy, idx].transform.position), screenPosition);
					if (catchBlockLenghtTemp < catchBlockLenghtRecord) {
						catchBlockLenghtRecord = catchBlockLenghtTemp;
						catchBlockTemp = blocks[idy, idx];
					}
				}
			}
			
			// catchBlockと同じなら何もしない
			if (catchBlockTemp != null && catchBlockTemp.indexX == catchBlock.indexX && catchBlockTemp.indexY == catchBlock.indexY) {
				// While the pointer is still nearest the held block, the catch stays and the check
				// repeats next frame.
				return;
			}
			
			// The larger component of the drag decides the axis; a drag of (30, -10) pixels picks
			// the right-hand neighbour.
			Vector3 swapPosition = Input.mousePosition - catchPos;
			if (Mathf.Abs(swapPosition.x) > Mathf.Abs(swapPosition.y)) {
				if (swapPosition.x < 0) {
					if (catchBlock.indexX - 1 < 0) {
						outside = true;
					} else {
						swapBlock = blocks[catchBlock.indexY, catchBlock.indexX - 1];
					}
				}
				else {
					if (catchBlock.indexX + 1 >= blockTotalX) {
						outside = true;
					} else {
						swapBlock = blocks[catchBlock.indexY, catchBlock.indexX + 1];
					}
				}
			}
			else {
				// Screen y grows upward while row indices grow downward, so an upward drag picks
				// row indexY - 1.
				if (swapPosition.y > 0) {
					if (catchBlock.indexY - 1 < 0) {
						outside = true;
					} else {
						swapBlock = blocks[catchBlock.indexY - 1, catchBlock.indexX];
					}
				}
				else {
					if (catchBlock.indexY + 1 >= blockTotalY) {
						outside = true;
					} else {
						swapBlock = blocks[catchBlock.indexY + 1, catchBlock.indexX];
					}
				}
			}
		}

		if (!outside) {
			// リリース中は何もしない
			if (releaseFlag) {
				// Returns before the catch is cleared, so catch and target stay set and the swap
				// is retried each frame until releaseFlag is false again.
				return;
			}
			
			// Both blocks must be idle and not releasing; otherwise the swap is silently dropped
			// and the catch cleared below.
			if (!(swapBlock.releaseFlag || swapBlock.status != Block.Status.Wait ||
				catchBlock.releaseFlag || catchBlock.status != Block.Status.Wait)) {
				// スワップの対象にならないなら
				if (!blockAttributeList[swapBlock.type].swapPossible) {
					// Also returns with catch and target still set.
					return;
				}

				// The data swap happens only for a valid swap; SwapStart then runs for both blocks
				// in either case, told whether the swap succeeded.
				bool swapJudge = SwapSuccess(catchBlock, swapBlock);
				if( swapJudge == true) {
					BlockSwap(catchBlock, swapBlock);

					for (int i = 0; i < swapSuccessCallMethodList.Count; i++) {
						swapSuccessCallMethodList[i].Send();
					}
				}
				// Each block is given its partner and the outcome.
				catchBlock.SwapStart(swapBlock, swapJudge);
				swapBlock.SwapStart(catchBlock, swapJudge);
			}
		}

		// The held block's scale is reset from its own type, since after a successful swap it
		// already carries the partner's type.
		catchBlock.sprite.transform.localScale = blockAttributeList[catchBlock.type].spriteScale;
		// Kept so that the next judgement can place a special block where the player's swap
		// happened.
		catchBlockPrev = catchBlock;
		catchBlock = null;
		
		swapBlockPrev = swapBlock;
		swapBlock = null;
	}
	
	/// <summary>
	/// Decides whether two blocks may swap: by their type lists, by swapPossibleAllFlag, or by a
	/// trial swap that has to form a run; the blocks end with the same data they started with.
	/// </summary>
	private bool SwapSuccess(Block blockA, Block blockB)
	{
		// Either block being fixed in place vetoes the swap.
		if (!blockAttributeList[blockA.type].swapPossible || 
			!blockAttributeList[blockB.type].swapPossible) {
			return false;
		}
		
		// ブロックそれぞれから俯瞰してスワップ出来るなら
		for (int i = 0; i < blockAttributeList[blockA.type].swapPossibleTypeList.Count; i++) {
			// A type listed by either block allows the swap without a match.
			if (blockAttributeList[blockA.type].swapPossibleTypeList[i] == blockB.type) {
				return true;
			}
		}
		
		for (int i = 0; i < blockAttributeList[blockB.type].swapPossibleTypeList.Count; i++) {
			if (blockAttributeList[blockB.type].swapPossibleTypeList[i] == blockA.type) {
				return true;
			}
		}
		
		// Slow blocks swap with anything swappable.
		if (blockAttributeList[blockA.type].swapPossibleAllFlag ||
			blockAttributeList[blockB.type].swapPossibleAllFlag) {
			return true;
		}

		// Swaps the data without changing sprites so SameCheck can look at the board as it would
		// be.
		BlockSwap(blockA, blockB, false);
		
		// The swap is valid if either moved block ends up inside a run long enough to clear.
		bool judgeSwap = SameCheck(blockA) || SameCheck(blockB);
		
		// A second identical call swaps the same fields back.
		BlockSwap(blockA, blockB, false);
		
		return judgeSwap;
	}
	
	/// <summary>
	/// 同じブロックの判定
	/// </summary>
	/// <returns>
	/// true  スワップ成立
	/// false スワップ不成立
	/// </returns>
	private bool SameCheck(Block center)
	{
		// Reports whether the centre block lies in a horizontal or vertical run of at least
		// blockReleaseCount same-coloured, idle, matchable and non-releasing blocks.
		Block block;
		int horCount = 0;
		int verCount = 0;
		
		// The window spans blockReleaseCount cells on each side; with 5, centre x = 2 gives xs =
		// -3, clamped to 0 below, and xe = 7.
		int xs = center.indexX - blockReleaseCount;
		int xe = center.indexX + blockReleaseCount;
		int ys = center.indexY - blockReleaseCount;
		int ye = center.indexY + blockReleaseCount;
		// Clamped to the board, so no index goes out of range.
		if (xs < 0) xs = 0;
		if (xe >= blockTotalX) xe = blockTotalX - 1;
		if (ys < 0) ys = 0;
		if (ye >= blockTotalY) ye = blockTotalY - 1;
		
		// Counts consecutive matching cells; a break resets the count unless a long enough run was
		// already found, which stops the scan.
		for (int j = xs; j <= xe; j++) {
			block = blocks[center.indexY, j];
			if (block.blockColor == center.blockColor &&
				block.status == Block.Status.Wait &&
				blockAttributeList[block.type].sameCheckFlag &&
				!block.releaseFlag) {
				horCount++;
			}
			else {
				// Any run of the centre's colour that reaches 5 inside this window must include
				// the centre, since the centre itself matches and a run beginning two cells away
				// would need cells beyond the window.
				if (horCount >= blockReleaseCount) {
					break;
				}
				else {
					horCount = 0;
				}
			}
		}
		
		// The same scan along the centre's column.
		for (int i = ys; i <= ye; i++) {
			block = blocks[i, center.indexX];
			if (block.blockColor == center.blockColor &&
				block.status == Block.Status.Wait &&
				blockAttributeList[block.type].sameCheckFlag &&
				!block.releaseFlag) {
				verCount++;
			}
			else {
				if (verCount >= blockReleaseCount) {
					break;
				}
				else {
					verCount = 0;
				}
			}
		}
		
		// Either direction is enough.
		if (horCount >= blockReleaseCount ||
			verCount >= blockReleaseCount) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Scratch fields reused by BlockSwap, BlockReleaseAndCreate and UpdateHint; each use writes
	/// them before reading, so no value carries between calls.
	/// </summary>
	private Vector3 vecTemp;
	private int intTemp;
	private Block.Status statusTemp;
	
	/// <summary>
	/// スワップ
	/// </summary>
	/// <param name="blockA">Block a</param>
	/// <param name="blockB">Block b</param>
	public void BlockSwap(Block blockA, Block blockB)
	{
		// Changes sprites together with the data.
		BlockSwap(blockA, blockB, true);
	}
	
	/// <summary>
	/// スワップ
	/// </summary>
	public void BlockSwap(Block blockA, Block blockB, bool spriteChangeFlag)
	{
		// blockColor変更
		intTemp = blockA.blockColor;
		// With spriteChangeFlag true, ChangeBlockColor is called for the new colours; with false
		// only the blockColor fields are exchanged, as SwapSuccess needs for its trial.
		if (spriteChangeFlag) {
			blockA.ChangeBlockColor(blockB.blockColor);
			blockB.ChangeBlockColor(intTemp);
		}
		else {
			blockA.blockColor = blockB.blockColor;
			blockB.blockColor = intTemp;
		}
		
		// Status and releaseFlag move with the block's content, so a falling or releasing block
		// stays so in its new cell.
		statusTemp = blockA.status;
		blockA.status = blockB.status;
		blockB.status = statusTemp;
		
		// Exchanged like status, so a releasing block's flag follows its content to the new cell.
		bool releaseFlagTemp = blockA.releaseFlag;
		blockA.releaseFlag = blockB.releaseFlag;
		blockB.releaseFlag = releaseFlagTemp;
		
		intTemp = blockA.changeType;
		blockA.changeType = blockB.changeType;
		blockB.changeType = intTemp;
		
		// blockPos belongs to the moving content, so an in-flight offset follows it to the new
		// cell.
		vecTemp = blockA.blockPos;
		blockA.blockPos = blockB.blockPos;
		blockB.blockPos = vecTemp;
		
		// The whole transform scale is exchanged too.
		vecTemp = blockA.transform.localScale;
		blockA.transform.localScale = blockB.transform.localScale;
		blockB.transform.localScale = vecTemp;
		
		// Life points follow the content, so a damaged enemy keeps its damage after moving.
		intTemp = blockA.lifePoint;
		blockA.lifePoint = blockB.lifePoint;
		blockB.lifePoint = intTemp;
		
		// type変更
		intTemp = blockA.type;
		// Type is set last, after every other field has been exchanged; indexX and indexY are
		// never swapped, so each Block object keeps its grid slot.
		blockA.SetType(blockB.type, spriteChangeFlag, false);
		blockB.SetType(intTemp, spriteChangeFlag, false);
	}

	/// <summary>
	/// Read here to decide when the board has settled; this class resets it but does not raise it.
	/// </summary>
	public int swapTotal { get; set; }
	/// <summary>
	/// True while a cascade is being resolved; UpdateJudge keeps running the fill and fall pass
	/// every frame until fallTotal and swapTotal reach zero.
	/// </summary>
	public bool judgeFlag { get; set; }
	/// <summary>
	/// Raised by BlockReleaseAndCreate for each idle block that starts to fall; UpdateJudge treats
	/// any value at or below zero as settled.
	/// </summary>
	public int fallTotal { get; set; }
	/// <summary>
	/// Sent once each time a cascade settles.
	/// </summary>
	public List<CallMethod> judgeTimingCallMethodList = new List<CallMethod>();
	private float judgeTimer;
	/// <summary>
	/// Outside a cascade the fill and fall pass runs once per second of scaled time, so at
	/// timeScale 0.2 it runs every 5 real seconds.
	/// </summary>
	private float judgeSpan = 1.0f;
	/// <summary>
	/// Scaled seconds spent waiting for a cascade to settle; after 20 UpdateJudge forces every
	/// block idle.
	/// </summary>
	private float fallWaitTime;
	
	/// <summary>
	/// 初期化
	/// </summary>
	private void InitJudge()
	{
		// A fresh board starts with no pending cascade.
		judgeFlag = false;
		fallTotal = 0;
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	private void UpdateJudge()
	{
		bool judge = false;
		
		// Scaled time, so slow motion slows the periodic check too.
		judgeTimer += Time.deltaTime;
		if (judgeTimer >= judgeSpan) {
			judgeTimer = 0.0f;
			judge = true;
		}
		
		// Runs on the periodic tick or every frame while a cascade is pending.
		if (judge || judgeFlag) {
			
			int idx, idy;
			Block swapBlockTemp = null;
			
			// 上からブロック生成
			for (idx = 0; idx < blockTotalX; idx++) {
				// Each idle Empty cell, bottom row first in every column, pulls down the block
				// above it or spawns a new one.
				for (idy = blockTotalY - 1; idy >= 0; idy--) {
					if (blockAttributeList[blocks[idy, idx].type].emptyFlag &&
						blocks[idy, idx].status == Block.Status.Wait) {
						BlockReleaseAndCreate(idx, idy);
					}
				}
			}
			
			// 上から落下
			for (idx = 0; idx < blockTotalX; idx++) {
				for (idy = blockTotalY - 1; idy >= 0; idy--) {
					// Blocks that cannot fall and blocks in the bottom row have nowhere to slide.
					if (!blockAttributeList[blocks[idy, idx].type].fallFlag ||
						idy >= blockTotalY - 1) {
						continue;
					}
					
					bool fallCheck = false;
					
					// 右下に下がるか
					if (idx < blockTotalX - 1 &&
						UnityEngine.Random.Range(0, 2) == 0) {
						// A coin flip decides whether to try down-right first; if that is not
						// chosen or fails, down-left gets its own coin flip, so a block may stay
						// put this pass even with a hole beside it.
						swapBlockTemp = blocks[idy + 1, idx + 1];
						// The diagonal cell must be an idle Empty cell, and the cell above that
						// hole must not already be falling into it.
						if (blockAttributeList[swapBlockTemp.type].emptyFlag &&
							swapBlockTemp.status == Block.Status.Wait &&
							blocks[idy, idx + 1].status != Block.Status.Fall) {
							fallCheck = true;
						}
					}

					// 左下に下がるか
					if (!fallCheck &&
						idx > 0 &&
						UnityEngine.Random.Range(0, 2) == 0) {
						// Same test on the down-left side.
						swapBlockTemp = blocks[idy + 1, idx - 1];
						if (blockAttributeList[swapBlockTemp.type].emptyFlag &&
							swapBlockTemp.status == Block.Status.Wait &&
							blocks[idy, idx - 1].status != Block.Status.Fall) {
							fallCheck = true;
						}
					}
					
					// Neither diagonal was chosen and free.
					if (!fallCheck) {
						continue;
					}
					
					// 斜めに落下
					if (blocks[idy, idx].status == Block.Status.Wait && swapBlockTemp.status == Block.Status.Wait) {
						// The block and the empty cell trade contents, so the block lands in the
						// diagonal slot and the Empty moves up to where the block was.
						BlockSwap(blocks[idy, idx], swapBlockTemp);
						// A linear ease gives the sideways slide a constant speed.
						blocks[idy, idx].SwapStart(swapBlockTemp, true, iTween.EaseType.linear);
						swapBlockTemp.SwapStart(blocks[idy, idx], true, iTween.EaseType.linear);
					}
				}
			}
		}
		
		// 最後のフレームの処理
		if (judgeFlag) {
			// The cascade counts as done once no falls or swaps remain; negative counters are
			// logged and reset to zero.
			if (fallTotal <= 0 && swapTotal <= 0) {
				if (fallTotal < 0) {
					Debug.LogError("fallTotal = " + fallTotal);
				}
				if (swapTotal < 0) {
					Debug.LogError("swapTotal = " + swapTotal);
				}
				// Counters are reset to zero, so a negative count does not carry into the next
				// cascade.
				fallTotal = 0;
				swapTotal = 0;
				fallWaitTime = 0;
				judgeFlag = false;
				
				// Runs only once per cascade because judgeFlag is cleared just above.
				for (int i = 0; i < judgeTimingCallMethodList.Count; i++) {
					judgeTimingCallMethodList[i].Send();
				}
			}
			// 念のため
			else {
				// Counts while falls or swaps are still pending.
				fallWaitTime += Time.deltaTime;
				float timeLimit = 20.0f;
				// After 20 scaled seconds all tweens are stopped and every block is forced idle;
				// judgeFlag stays set, so the next frame sees zero counters and finishes normally.
				if (fallWaitTime > timeLimit) {
					Debug.LogError("fallWaitTime > " + timeLimit);
					fallTotal = 0;
					swapTotal = 0;
					
					for (int idx = 0; idx < blockTotalX; idx++) {
						for (int idy = 0; idy < blockTotalY; idy++) {
							// Stopping the tweens leaves each block wherever its animation was.
							iTween.Stop(blocks[idy, idx].gameObject);
							blocks[idy, idx].status = Block.Status.Wait;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// 消えるブロックを判定する
	/// </summary>
	private void Judge()
	{
		// Run length and colour of the current run, shared across cells and reset at the end of
		// each row and column.
		int same = 0;
		int colorNo = 0;
		int idx, idy;
		
		// 事前に変化するブロック
		for (idy = 0; idy < blockTotalY; idy++) {
			for (idx = 0; idx < blockTotalX; idx++) {
				// Blocks with a pending type change begin it before any matching.
				if (blocks[idy, idx].changeTypeTemp != (int)Type.Normal) {
					blocks[idy, idx].TypeChangeTweenStart(blocks[idy, idx].changeTypeTemp);
				}
			}
		}
		
		// 自動で消えるブロック
		for (idy = 0; idy < blockTotalY; idy++) {
			for (idx = 0; idx < blockTotalX; idx++) {
				// Every auto-release type starts clearing at once, whether or not it is in a run.
				if (blockAttributeList[blocks[idy, idx].type].autoRelease) {
					blocks[idy, idx].ReleaseTweenStart();
				}
			}
		}
		
		for (idy = 0; idy < blockTotalY; idy++) {
			for (idx = 0; idx < blockTotalX; idx++) {
				// A new run takes its colour from its first cell.
				if (same == 0) {
					colorNo = blocks[idy, idx].blockColor;
				}
				
				// 同色なら
				if (blocks[idy, idx].blockColor == colorNo &&
					blocks[idy, idx].status == Block.Status.Wait &&
					blockAttributeList[blocks[idy, idx].type].sameCheckFlag) {
					// Only idle, matchable cells extend a run.
					same++;
				}
				else {
					// The run ended just before this cell, so it covers x - same to x - 1 and is
					// handled now.
					BlockReleaseStartX(idx, idy, same);
					// The breaking cell starts the next run when its type is matchable; otherwise
					// the run restarts at the next cell.
					same = (blockAttributeList[blocks[idy, idx].type].sameCheckFlag) ? 1 : 0;
					colorNo = blocks[idy, idx].blockColor;
				}
			}
			
			// 右端まできたら判定
			BlockReleaseStartX(idx, idy, same);
			// idx equals blockTotalX here, so the call above judged the run that reached the right
			// edge.
			same = 0;
		}
		
		// Columns are scanned the same way, top to bottom.
		for (idx = 0; idx < blockTotalX; idx++) {
			for (idy = 0; idy < blockTotalY; idy++) {
				if (same == 0) {
					colorNo = blocks[idy, idx].blockColor;
				}
				
				// 同色なら
				if (blocks[idy, idx].blockColor == colorNo &&
					blocks[idy, idx].status == Block.Status.Wait &&
					blockAttributeList[blocks[idy, idx].type].sameCheckFlag) {
					same++;
				}
				else {
					// Vertical runs are started straight away, and cells also in a horizontal run
					// can become a bomb here instead.
					BlockReleaseStartY(idx, idy, same);
					same = (blockAttributeList[blocks[idy, idx].type].sameCheckFlag) ? 1 : 0;
					colorNo = blocks[idy, idx].blockColor;
				}
			}
			
			// 下まできたら判定
			BlockReleaseStartY(idx, idy, same);
			same = 0;
		}
		
		// Horizontal matches were only flagged so the vertical pass could see crossings; they
		// start clearing here.
		for (idy = 0; idy < blockTotalY; idy++) {
			for (idx = 0; idx < blockTotalX; idx++) {
				// Each flag is cleared after use so the next judgement starts clean.
				if (blocks[idy, idx].xReleaseFlag) {
					blocks[idy, idx].ReleaseTweenStart();
				}
				blocks[idy, idx].xReleaseFlag = false;
			}
		}
		
		// The judgement is done until the next release sets judgeFlag again.
		judgeFlag = false;
	}

	/// <summary>
	/// ブロックが消える処理開始
	/// </summary> 
	private void BlockReleaseStartX(int x, int y, int same)
	{
		// Allows only one special block per run.
		bool flag = false;
		
		// Runs shorter than blockReleaseCount are ignored.
		if (same >= blockReleaseCount) {
			// i = 0 is the rightmost cell at x - 1 and i = same - 1 the leftmost.
			for (int i = 0; i < same; i++) {
				bool changeFlag = false;
				for (int j = 0; j < blockAttributeList.Count; j++) {
					// Attribute records are tried from index 0 upward, so the lowest type whose
					// specialCreateSameX fits the run length wins.
					if (blockAttributeList[j].specialCreateSameX <= same && !flag) {
						// The special block goes on the first cell from the right that was part of
						// the last swap; if no such cell is in the run, it goes on the leftmost
						// cell. For a run of five at x 2 to 6 without a swapped block, x = 2
						// changes and x 3 to 6 are flagged.
						if ((blocks[y, x - i - 1].indexX == swapBlockPrev.indexX &&
							blocks[y, x - i - 1].indexY == swapBlockPrev.indexY) ||
							(blocks[y, x - i - 1].indexX == catchBlockPrev.indexX &&
							blocks[y, x - i - 1].indexY == catchBlockPrev.indexY) ||
							i == same - 1
							) {
							// 色によって変化
							blocks[y, x - i - 1].TypeChangeTweenStart(j);
							flag = true;
							changeFlag = true;
							break;
						}
					}
				}
				
				// Cells that do not change are only flagged, and Judge starts their release after
				// the vertical pass.
				if (!changeFlag) {
					blocks[y, x - i - 1].xReleaseFlag = true;
				}
			}
		}
	}

	/// <summary>
	/// ブロックが消える処理開始
	/// </summary> 
	private void BlockReleaseStartY(int x, int y, int same)
	{
		// Same as the horizontal case, but for a run ending at row y - 1 and using
		// specialCreateSameY.
		bool flag = false;
		
		if (same >= blockReleaseCount) {
			for (int i = 0; i < same; i++) {
				bool changeFlag = false;
				for (int j = 0; j < blockAttributeList.Count; j++) {
					// Here i = 0 is the bottom cell at y - 1.
					if (blockAttributeList[j].specialCreateSameY <= same && !flag) {
						if ((blocks[y - i - 1, x].indexX == swapBlockPrev.indexX &&
							blocks[y - i - 1, x].indexY == swapBlockPrev.indexY) ||
							(blocks[y - i - 1, x].indexX == catchBlockPrev.indexX &&
							blocks[y - i - 1, x].indexY == catchBlockPrev.indexY) ||
							i == same - 1
							) {
							// 色によって変化
							blocks[y - i - 1, x].TypeChangeTweenStart(j);
							flag = true;
							changeFlag = true;
							break;
						}
					}
					
					// A cell also flagged by a horizontal run becomes the cross-creating type
					// (Bomb); this test does not check the one-per-run flag, so every crossing in
					// the column can change.
					if (blockAttributeList[j].specialCreateCross &&
						blocks[y - i - 1, x].xReleaseFlag) {
						blocks[y - i - 1, x].TypeChangeTweenStart(j);
						flag = true;
						changeFlag = true;
						break;
					}
				}
				
				// Unchanged vertical-run cells start clearing at once rather than being flagged.
				if (!changeFlag) {
					blocks[y - i - 1, x].ReleaseTweenStart();
				}
			}
		}
	}

	/// <summary>
	/// Resumes board updates after a new Init.
	/// </summary>
	private void InitStop()
	{
		stopFlag = false;
	}

	/// <summary>
	/// Cleared in ReleaseFinish; while it is true, SwapJudge holds back any new swap.
	/// </summary>
	public bool releaseFlag { get; set; }
	/// <summary>
	/// ReleaseFinish runs once this reaches releaseTotal; this class only compares the two and
	/// resets them.
	/// </summary>
	public int releaseFinish { get; set; }
	public int releaseTotal { get; set; }
	/// <summary>
	/// Called once for each cascade step in ReleaseFinish, after released cells have been refilled.
	/// </summary>
	public List<System.Action> blockReleaseFuncs = new List<System.Action>();
	public float blockReleaseTime = 0.2f;
	public Type debugCreateType;
	public int resetBlockCount { get; set; }

	// 色ごとの消えた数
	private List<int> colorReleaseCountsValue = new List<int>();
	/// <summary>
	/// Number of matchable blocks cleared per colour, counted in BlockReleaseAndCreate and indexed
	/// by colour 0 to 4.
	/// </summary>
	public List<int> colorReleaseCounts
	{
		get{ return colorReleaseCountsValue; }
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	private void InitBlockRelease()
	{
		// A fresh board starts with no pending release.
		releaseFlag = false;
		releaseFinish = 0;
		releaseTotal = 0;
		// Appends one zero per colour without clearing first, so the list must already be empty
		// for indices 0 to 4 to be this board's counts.
		for (int i = 0; i < spriteNames.Count; i++) {
			colorReleaseCounts.Add(0);
		}
	}

	/// <summary>
	/// Scaled seconds waited for pending releases to finish.
	/// </summary>
	private float releaseWaitTime;
	
	/// <summary>
	/// 更新
	/// </summary>
	private void UpdateBlockRelease()
	{
		// Waits until no swap animation is running and at least one release is pending.
		if (swapTotal == 0 && releaseTotal > 0) {
			// 消すブロックは0個ではないので
			if (releaseFinish >= releaseTotal) {
				// Every pending release has finished, so one step of the combo is counted and the
				// step is settled.
				releaseWaitTime = 0;
				// comboCount also sets the release sound's pitch in ReleaseFinish.
				comboCount++;
				ReleaseFinish();
			}
			// 消えない場合
			else {
				// Releases still pending.
				releaseWaitTime += Time.deltaTime;
				// After 3 scaled seconds the wait is given up: releaseFinish is set to
				// releaseTotal so the next frame finishes the step.
				if (releaseWaitTime > 3) {
					Debug.LogError("releaseWaitTime > 3");
					Debug.LogError("releaseFinish = " + releaseFinish);
					Debug.LogError("releaseTotal = " + releaseTotal);
					// Forces the equality the branch above needs.
					releaseFinish = releaseTotal;
				}
			}
		}
	}

	/// <summary>
	/// Played once per settled release step, with a pitch that rises with the combo count.
	/// </summary>
	public AudioSource releaseSound;

	/// <summary>
	/// Settles one release step: damages side-release blocks, plays explosions, refills every
	/// cleared cell, resets the release counters and asks for a new judgement; blocks that turn
	/// specials into hinders are cleared last.
	/// </summary>
	private void ReleaseFinish()
	{
		#region 横に広がる爆発
		{
			int idx, idy;
			// Created only if such a block is hit.
			List<Block> specialToHinderBlocks = null;
			for (idx = 0; idx < blockTotalX; idx++) {
				for (idy = 0; idy < blockTotalY; idy++) {
					// Only side-release types are hit this way.
					if (blockAttributeList[blocks[idy, idx].type].sideReleaseFlag) {
						// A hit needs an orthogonal neighbour that is releasing and is not itself
						// a side-release type, so blocks cleared by this damage do not pass damage
						// on in the same step.
						if ((idy > 0 &&
							blocks[idy - 1, idx].releaseFlag &&
							!blockAttributeList[blocks[idy - 1, idx].type].sideReleaseFlag) ||
							(idy < blockTotalY - 1 && 
							blocks[idy + 1, idx].releaseFlag &&
							!blockAttributeList[blocks[idy + 1, idx].type].sideReleaseFlag) ||
							(idx > 0 &&
							blocks[idy, idx - 1].releaseFlag &&
							!blockAttributeList[blocks[idy, idx - 1].type].sideReleaseFlag) || 
							(idx < blockTotalX - 1 && 
							blocks[idy, idx + 1].releaseFlag &&
							!blockAttributeList[blocks[idy, idx + 1].type].sideReleaseFlag)) {
							// These blocks are not damaged now; they are collected and released
							// after the counters are reset at the end.
							if (blockAttributeList[blocks[idy, idx].type].specialBlockToHinderList.Count > 0) {
								if (specialToHinderBlocks == null) {
									specialToHinderBlocks = new List<Block>();
								}
								specialToHinderBlocks.Add(blocks[idy, idx]);
							} else {
								// One hit per step, however many neighbours are releasing; a block
								// with 2 life points survives the first hit with damage shown and
								// clears on the second.
								blocks[idy, idx].AddLife(-1);
								if (blocks[idy, idx].lifePoint > 0) {
									damageEffect.Create(blocks[idy, idx]);
								} else {
									// A block whose life runs out is marked for release and
									// refilled in the loop below.
									blocks[idy, idx].releaseFlag = true;
									ReleaseEffect.Create(blocks[idy, idx]);
								}
							}
						}
					}
				}
			}
			#endregion
			
			#region 爆発開始
			// Only marked blocks explode.
			for (idx = 0; idx < blockTotalX; idx++) {
				for (idy = 0; idy < blockTotalY; idy++) {
					if (blocks[idy, idx].releaseFlag) {
						// 爆発
						if (blocks[idy, idx].particleFlag) {
							// The type's explosion material is played only when the block's
							// particleFlag is set and the type has one.
							if (blockAttributeList[blocks[idy, idx].type].explosionMaterial != null) {
								blocks[idy, idx].plateExplosion.renderer.material = blockAttributeList[blocks[idy, idx].type].explosionMaterial;
								blocks[idy, idx].plateExplosion.Play();
							}
							
							// The big particle material is picked by the block's colour index.
							if (blockAttributeList[blocks[idy, idx].type].bigParticleMaterialList.Count > 0) {
								blocks[idy, idx].bigParticle.renderer.material = blockAttributeList[blocks[idy, idx].type].bigParticleMaterialList[blocks[idy, idx].blockColor];
								blocks[idy, idx].bigParticle.Play();
							}
						}
						// Set for every released block, so the next release of this cell plays its
						// particles.
						blocks[idy, idx].particleFlag = true;
						
						// Every released enemy lowers enemyTotal and plays the enemy explosion.
						if (blockAttributeList[blocks[idy, idx].type].enemyFlag) {
							enemyTotal--;
							EnemyExplosion.Create(blocks[idy, idx]);
						}
					}
				}
			}
			#endregion
			
			#region 空が消される処理開始
			for (idx = 0; idx < blockTotalX; idx++) {
				for (idy = 0; idy < blockTotalY; idy++) {
					// Empty cells are marked too, so the refill below also reaches holes left by
					// non-falling blocks.
					if (blockAttributeList[blocks[idy, idx].type].emptyFlag) {
						blocks[idy, idx].releaseFlag = true;
					}
				}
			}
			#endregion
			
			#region 消える or 特定の色に変更 消えたブロックは上から
			// Bottom row first in each column, so blocks pulled down into lower holes have already
			// settled before higher holes are handled.
			for (idx = 0; idx < blockTotalX; idx++) {
				for (idy = blockTotalY - 1; idy >= 0; idy--) {
					if (blocks[idy, idx].releaseFlag) {
						// Refills the cell, either by changing its type in place or by pulling the
						// column down.
						BlockReleaseAndCreate(idx, idy);
						
						// Pulling down can bring another releasing block into this cell, since
						// BlockSwap moves releaseFlag with the content, so the cell is processed
						// until it holds a block that is not releasing.
						while (blocks[idy, idx].releaseFlag) {
							BlockReleaseAndCreate(idx, idy);
						}
					}
				}
			}
			#endregion

			// Runs after the refill.
			for (int i = 0; i < blockReleaseFuncs.Count; i++) {
				blockReleaseFuncs[i]();
			}
			
			// Pitch rises 0.1 per combo from 0.7: a combo of 1 gives 0.8, and from 6 on it stays
			// at the 1.3 cap.
			if (!SaveData.instance.data.muteFlag) {
				// Example: comboCount 8 gives 1.5, cut to 1.3 below.
				releaseSound.pitch = 0.7f + (0.1f * comboCount);
				if (releaseSound.pitch > 1.3f) {
					releaseSound.pitch = 1.3f;
				}
				releaseSound.PlayDelayed(0.1f);
			}
			// Resetting here lets UpdateBlockRelease wait for a fresh set of releases.
			releaseFinish = 0;
			releaseTotal = 0;
			releaseFlag = false;
			// Makes UpdateJudge run its fill and fall pass every frame until the board settles.
			judgeFlag = true;
			
			#region 特殊ブロックを障害物にするブロックを消す
			// Released only now, after the counters are reset, so their clearing counts toward the
			// next step.
			if (specialToHinderBlocks != null) {
				for (int i = 0; i < specialToHinderBlocks.Count; i++) {
					specialToHinderBlocks[i].ReleaseTweenStart();
				}
			}
			#endregion
		}
	}
	
	/// <summary>
	/// ブロック削除 + ブロック生成
	/// </summary>
	/// <param name="idxX">Idx.</param>
	/// <param name="idxY">Idy.</param>
	public void BlockReleaseAndCreate(int idxX, int idxY)
	{
		// The current type's release methods are sent first, before any type change, so a cleared
		// AddTime block adds time even when the cell changes type.
		for (int i = 0; i < blockAttributeList[blocks[idxY, idxX].type].releaseFinishMethodList.Count; i++) {
			blockAttributeList[blocks[idxY, idxX].type].releaseFinishMethodList[i].Send();
		}
		
		// 先に変化するブロックがあるなら
		if (blocks[idxY, idxX].changeType != (int)Type.Normal) {
			// A pending changeType wins: the cell becomes that type in place, nothing falls and
			// the pending change is cleared.
			blocks[idxY, idxX].releaseFlag = false;
			blocks[idxY, idxX].sprite.transform.localEulerAngles = Vector3.zero;
			blocks[idxY, idxX].sprite.transform.localScale = blockAttributeList[blocks[idxY, idxX].type].spriteScale;
			
			// Normal is the marker for no pending change, so a change back to Normal cannot be
			// stored here.
			blocks[idxY, idxX].SetType(blocks[idxY, idxX].changeType);
			blocks[idxY, idxX].changeType = (int)Type.Normal;
			return;
		// ランダムで変更できる先があるブロック
		} else if (blockAttributeList[blocks[idxY, idxX].type].releaseChangeType.Count > 0) {
			// Types with releaseChangeType turn into one of the listed types at random and stay in
			// the cell.
			int idx = UnityEngine.Random.Range(0, blockAttributeList[blocks[idxY, idxX].type].releaseChangeType.Count);
			
			blocks[idxY, idxX].releaseFlag = false;
			blocks[idxY, idxX].sprite.transform.localEulerAngles = Vector3.zero;;
			blocks[idxY, idxX].sprite.transform.localScale = blockAttributeList[blocks[idxY, idxX].type].spriteScale;
			
			// Hinder2, Lock, boxes and RandomBox end here and never leave a hole.
			blocks[idxY, idxX].SetType(blockAttributeList[blocks[idxY, idxX].type].releaseChangeType[idx]);
			return;
		}
		// 消えたブロックとして処理
		else {
			// Only matchable types count toward the per-colour totals.
			if (blockAttributeList[blocks[idxY, idxX].type].sameCheckFlag) {
				colorReleaseCounts[blocks[idxY, idxX].blockColor]++;
			}
		}
		
		// The hole that moves upward as blocks are pulled down.
		Block releaseBlock = blocks[idxY, idxX];
		
		// 空を取得する
		for (int i = idxY - 1; i >= 0; i--) {
			// Through cells (Empty, Hide, Wall, Enemy2 and its boss) are skipped, so blocks above
			// them can fall past.
			if (blockAttributeList[blocks[i, idxX].type].throughFlag) {
				continue;
			}
			else if (!blockAttributeList[blocks[i, idxX].type].fallFlag ||
				blocks[i, idxX].status == Block.Status.Swap) {
				// A block that cannot fall or is mid-swap blocks the column: the hole becomes
				// Empty, with its sprite placed at the blocker's blockPos, and waits for
				// UpdateJudge's diagonal slide or a later pass.
				releaseBlock.SetType((int)Type.Empty);
				releaseBlock.releaseFlag = false;
				releaseBlock.sprite.transform.localEulerAngles = Vector3.zero;;
				// Takes the blocker's blockPos.
				releaseBlock.sprite.transform.localPosition = blocks[i, idxX].blockPos;
				releaseBlock.sprite.transform.localScale = blockAttributeList[releaseBlock.type].spriteScale;
				return;
			} else {
				// The block above swaps into the hole and the hole moves up to row i.
				BlockSwap(releaseBlock, blocks[i, idxX]);
				// fallTotal is raised only for a block that was idle, so a block already falling
				// is not counted twice.
				if (releaseBlock.status == Block.Status.Wait) {
					fallTotal++;
				}
				releaseBlock.status = Block.Status.Fall;
				// Offsets the sprite by the rows it drops so it starts from where it was: a hole
				// at row 5 filled from row 3 adds 2 × blockOffsetY, 20 by default.
				releaseBlock.blockPosY += blockOffsetY * (releaseBlock.indexY - i);
				releaseBlock.sprite.transform.localEulerAngles = Vector3.zero;;
				releaseBlock.sprite.transform.localScale = blockAttributeList[releaseBlock.type].spriteScale;
				releaseBlock.sprite.transform.localPosition = releaseBlock.blockPos;
				vecTemp = releaseBlock.blockPos;
				vecTemp.z -= 2;
				releaseBlock.hideSprite.transform.localPosition = vecTemp;
				
				// Continues upward from the vacated cell.
				releaseBlock = blocks[i, idxX];
			}
		}
		
		// 新しく作る
		if (releaseBlock.status == Block.Status.Wait) {
			// The new block at the top counts as one more fall if it was idle.
			fallTotal++;
		}
		
		// A new block gets a random colour among the stage's colours and a random type from
		// TypeRandom.
		releaseBlock.ChangeBlockColor(UnityEngine.Random.Range(0, blockColorTotal));
		releaseBlock.TypeRandom();
		
		releaseBlock.status = Block.Status.Fall;
		releaseBlock.releaseFlag = false;
		// Added to the current blockPos so the new block appears blockOffsetY + blockCreateHeight
		// above, 190 units with the defaults, and falls in.
		releaseBlock.blockPosY += (blockOffsetY) + blockCreateHeight;
		releaseBlock.sprite.transform.localEulerAngles = Vector3.zero;;
		releaseBlock.sprite.transform.localPosition = releaseBlock.blockPos;
		releaseBlock.sprite.transform.localScale = blockAttributeList[releaseBlock.type].spriteScale;
		vecTemp = releaseBlock.blockPos;
		vecTemp.z -= 2;
		releaseBlock.hideSprite.transform.localPosition = vecTemp;
		
		// クリアブロックを出すか
		// 画面に存在する数が上限以上なら出さない
		if (clearBlockExist < clearBlockExistMax) {
			// Only colours still below their quota are candidates, and a new clear block only
			// appears while fewer than clearBlockExistMax are present.
			List<int> clearBlockType = new List<int>();
			if (clearBlockATotal > clearBlockAExist) {
				clearBlockType.Add(0);
			}
			if (clearBlockBTotal > clearBlockBExist) {
				clearBlockType.Add(1);
			}
			if (clearBlockCTotal > clearBlockCExist) {
				clearBlockType.Add(2);
			}
			if (clearBlockType.Count > 0) {
				// Picks a candidate colour with equal chance and turns the new block into a clear
				// block of that colour.
				int selectClearBlock = clearBlockType[Random.Range(0, clearBlockType.Count)];
				releaseBlock.ChangeBlockColor(selectClearBlock);
				releaseBlock.SetType((int)Type.Clear);
				
				switch(selectClearBlock) {
				case 0:
					clearBlockAExist++;
					break;
				case 1:
					clearBlockBExist++;
					break;
				case 2:
					clearBlockCExist++;
					break;
				}
				clearBlockExist++;
			}
		}
	}


	/// <summary>
	/// Raised once per settled release step in UpdateBlockRelease and reset when the whole cascade
	/// has settled.
	/// </summary>
	public int comboCount { get; set; }
	
	/// <summary>
	/// 初期化
	/// </summary>
	private void InitCombo()
	{
		// A fresh board starts with no combo.
		comboCount = 0;
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	private void UpdateCombo()
	{
		// Acts once when a cascade with at least one release step has fully settled.
		if (comboCount > 0 &&
			fallTotal == 0 &&
			releaseTotal == 0 &&
			swapTotal == 0
			) {
			// Reset first, so this block runs only once per cascade.
			comboCount = 0;
			// ブロックの動き
			for (int i = 0; i < blockTotalX; i++) {
				for (int j = 0; j < blockTotalY; j++) {
					// Enemy moves run only after a player-caused cascade, not every frame.
					if (blockAttributeList[blocks[j, i].type].autoMoveFlag &&
						blocks[j, i].status == Block.Status.Wait) {
						// Up to ten random directions are tried; a direction off the board or
						// toward a busy or non-swappable cell is skipped, and after ten failures
						// the enemy stays.
						for (int tryCount = 0; tryCount < 10; tryCount++) {
							Block blockTemp = blocks[j, i];
							Block swapBlockTemp = null;
							// 0 is up, 1 down, 2 left, 3 right.
							switch (Random.Range(0, 4)) {
							case 0:
								if (j > 0) {
									swapBlockTemp = blocks[j - 1, i];
								}
								break;
							case 1:
								if (j < blockTotalY - 1) {
									swapBlockTemp = blocks[j + 1, i];
								}
								break;
							case 2:
								if (i > 0) {
									swapBlockTemp = blocks[j, i - 1];
								}
								break;
							case 3:
								if (i < blockTotalX - 1) {
									swapBlockTemp = blocks[j, i + 1];
								}
								break;
							}
							
							if (swapBlockTemp == null) {
								continue;
							}
							
							// The target must be idle and swappable, so enemies cannot swap with
							// fixed blocks or with each other when those are not swappable.
							if (swapBlockTemp.status != Block.Status.Wait ||
								!blockAttributeList[swapBlockTemp.type].swapPossible) {
								continue;
							}
							
							// A real swap with animation, as for a player swap.
							BlockSwap(blockTemp, swapBlockTemp);
							blockTemp.SwapStart(swapBlockTemp, true);
							swapBlockTemp.SwapStart(blockTemp, true);
							break;
						}
					}
					
					// 色が自動で変わるブロック
					if (blockAttributeList[blocks[j, i].type].autoColorChangeFlag &&
						blocks[j, i].status == Block.Status.Wait) {
						// The colour range is the type's sprite count (five), not the stage's
						// colour count.
						blocks[j, i].ChangeBlockColor(UnityEngine.Random.Range(0, blockAttributeList[blocks[j, i].type].spriteNames.Count));
						blocks[j, i].UpdateParticle();
						blocks[j, i].bonusParticle.renderer.material = blockAttributeList[blocks[j, i].type].bonusParticleMaterialList[blocks[j, i].blockColor];
						blocks[j, i].particle.Play();
						// The new colour may form a run, so another judgement is requested.
						judgeFlag = true;
					}
					
					// ロングスワップエネミー
					if (blockAttributeList[blocks[j, i].type].autoLongSwapFlag &&
						blocks[j, i].status == Block.Status.Wait) {
						// The partner is any cell on the board, tried up to ten times until an
						// idle swappable one is found; it can be the enemy's own cell.
						for (int tryCount = 0; tryCount < 10; tryCount++) {
							Block blockTemp = blocks[j, i];
							// Row and column are drawn independently and uniformly.
							Block swapBlockTemp = blocks[Random.Range(0, blockTotalY), Random.Range(0, blockTotalX)];
							
							if (swapBlockTemp.status != Block.Status.Wait || 
								!blockAttributeList[swapBlockTemp.type].swapPossible) {
								continue;
							}
							
							// Plays the enemy's particle with its colour's material before the
							// swap.
							blockTemp.particle.renderer.material = blockAttributeList[blockTemp.type].particleMaterialList[blockTemp.blockColor];
							blockTemp.particle.Play();
							// スワップ開始
							BlockSwap(blockTemp, swapBlockTemp);
							blockTemp.SwapStart(swapBlockTemp, true);
							swapBlockTemp.SwapStart(blockTemp, true);
							break;
						}
					}
				}
			}

			// Sent once per settled cascade, after enemies have moved.
			for (int i = 0; i < comboFinishCallMethodList.Count; i++) {
				comboFinishCallMethodList[i].Send();
			}
		}
	}

	/// <summary>
	/// Callbacks sent at the end of UpdateCombo.
	/// </summary>
	public List<CallMethod> comboFinishCallMethodList = new List<CallMethod>();

	/// <summary>
	/// Marker placed between the two hint blocks.
	/// </summary>
	public UISprite hintMark;
	[HideInInspector]
	public Block hintBlockA;
	[HideInInspector]
	public Block hintBlockB;
	/// <summary>
	/// Scaled seconds the board has been idle since the last hint search.
	/// </summary>
	private float hintTimer;
	
	/// <summary>
	/// 初期化
	/// </summary>
	private void InitHint()
	{
		// Restores the scales of a previous hint pair before forgetting it.
		if (hintBlockA != null) {
			hintBlockA.sprite.transform.localScale = blockAttributeList[hintBlockA.type].spriteScale;
			hintBlockB.sprite.transform.localScale = blockAttributeList[hintBlockB.type].spriteScale;
			hintBlockA = null;
			hintBlockB = null;
		}
		
		if (hintMark.gameObject.activeSelf) {
			hintMark.gameObject.SetActive(false);
		}
		
		// The hint delay starts counting from zero again.
		hintTimer = 0;
	}

	/// <summary>
	/// True when the board has moved since the last hint search; the search runs once per idle
	/// period.
	/// </summary>
	private bool cantSameCheckFlag = true;

	/// <summary>
	/// Parallel lists: entry n of each forms one candidate pair.
	/// </summary>
	private List<Block> hintBlockAList = new List<Block>();
	private List<Block> hintBlockBList = new List<Block>();

	/// <summary>
	/// 更新
	/// </summary>
	private void UpdateHint()
	{
		// Hidden every frame and shown again below when due, so it is repositioned each frame it
		// shows.
		if (hintMark.gameObject.activeSelf) {
			hintMark.gameObject.SetActive(false);
		}
		
		// Hints are looked for only while nothing falls, releases or swaps.
		if (fallTotal == 0 &&
			releaseTotal == 0 &&
			swapTotal == 0) {

			// Every vertical and horizontal neighbour pair is tested once with SwapSuccess, which
			// trial-swaps the real blocks and swaps them back.
			if (cantSameCheckFlag) {
				bool hintTemp = false;
				// Starts at row 1 and pairs each cell with the one above.
				for (int i = 1; i < blockTotalY; i++) {
					for (int j = 0; j < blockTotalX; j++) {
						if (SwapSuccess(blocks[i, j], blocks[i - 1, j])) {
							hintBlockAList.Add(blocks[i, j]);
							hintBlockBList.Add(blocks[i - 1, j]);
							hintTemp = true;
						}
					}
				}
				
				// Starts at column 1 and pairs each cell with the one to its left.
				for (int i = 0; i < blockTotalY; i++) {
					for (int j = 1; j < blockTotalX; j++) {
						if (SwapSuccess(blocks[i, j], blocks[i, j - 1])) {
							hintBlockAList.Add(blocks[i, j]);
							hintBlockBList.Add(blocks[i, j - 1]);
							hintTemp = true;
						}
					}
				}
				
				if (hintTemp) {
					// One valid pair is chosen at random.
					int selectHint = UnityEngine.Random.Range(0, hintBlockAList.Count);
					hintBlockA = hintBlockAList[selectHint];
					hintBlockB = hintBlockBList[selectHint];
					hintBlockAList.Clear();
					hintBlockBList.Clear();
				}
				else {
					// 通常ブロックに変化エフェクトを出して作り直す
					for (int i = 0; i < blockTotalY; i++) {
						for (int j = 0; j < blockTotalX; j++) {
							if (blocks[i, j].type == (int)Type.Normal) {
								// With no valid swap left, Normal cells show a change effect and
								// CreateBlocks re-rolls colours; since firstCreate is false by
								// now, types stay.
								TypeChangeEffect.Create(blocks[i, j]);
							}
						}
					}
					
					// The reshuffle is not checked again here; the next move of the board sets
					// cantSameCheckFlag and the search runs again.
					CreateBlocks();
				}
				
				// Prevents a new search until the board moves again.
				cantSameCheckFlag = false;
			}
			
			// A hint shows only after hintTime scaled seconds of idleness, 3 by default.
			if (hintBlockA != null) {
				hintTimer += Time.deltaTime;
				// With slow motion at 0.2 the default 3 seconds take 15 real seconds.
				if (hintTimer >= hintTime) {
					if (!hintMark.gameObject.activeSelf) {
						hintMark.gameObject.SetActive(true);
						
						// Midway between the pair and 10 units nearer in z.
						vecTemp = (hintBlockA.transform.localPosition + hintBlockB.transform.localPosition) / 2;
						vecTemp.z += -10;
						hintMark.transform.localPosition = vecTemp;
						// 0 degrees for a vertical pair (same column) and 90 for a horizontal
						// pair.
						hintMark.transform.localEulerAngles = (hintBlockA.indexX - hintBlockB.indexX == 0) ? Vector3.zero : Vector3.forward * 90;
					}
					
					// Follows the same catchCurve as the caught-block pulse.
					float scaleTemp = Mathf.Sin(catchCurve);
					hintBlockA.sprite.transform.localScale = blockAttributeList[hintBlockA.type].spriteScale * (1.0f + (scaleTemp * 0.25f));
					hintBlockB.sprite.transform.localScale = blockAttributeList[hintBlockB.type].spriteScale * (1.0f + (scaleTemp * 0.25f));
					// Alpha runs from 0 to 1 as sin goes from -1 to 1.
					hintMark.color = new Color(1.0f, 1.0f, 1.0f, 0.5f + (scaleTemp * 0.5f));
				}
			}
		}
		else {
			// Any movement resets the search flag and the timer and clears a shown hint.
			cantSameCheckFlag = true;
			hintTimer = 0;
			if (hintBlockA != null) {
				hintBlockA.sprite.transform.localScale = blockAttributeList[hintBlockA.type].spriteScale;
				hintBlockB.sprite.transform.localScale = blockAttributeList[hintBlockB.type].spriteScale;
				hintBlockA = null;
				hintBlockB = null;
				if (hintMark.gameObject.activeSelf) {
					hintMark.gameObject.SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Scaled seconds of idleness before a hint shows.
	/// </summary>
	public float hintTime = 3;
	
	/// <summary>
	/// While true, Update does nothing; set by other code to freeze the board.
	/// </summary>
	[HideInInspector]
	public bool stopFlag;
	
	// スローブロック関連
	private float slowTime;
	/// <summary>
	/// Counts down the remaining slow motion in scaled seconds; zero means slow motion is off.
	/// </summary>
	private float slowTimer;
	public ParticleSystem slowParticle;
	public UISprite slowTimeLogo;
	public GameObject slowGauge;
	public GameObject slowUI;
	/// <summary>
	/// The gauge's scale at start-up, restored at the start of each slow motion with the gauge
	/// shown.
	/// </summary>
	private Vector3 defSlowGaugeScale;
	/// <summary>
	/// Whether the current slow motion drives the logo fade and the gauge.
	/// </summary>
	private bool showSlowGauge;
	/// <summary>
	/// Banner shown by SetMoves5Left.
	/// </summary>
	public GameObject Moves5Left;
	
	/// <summary>
	/// Hides the slow-motion interface and keeps the gauge's starting scale.
	/// </summary>
	private void InitSlow()
	{
		if (slowUI.gameObject.activeSelf) {
			slowUI.gameObject.SetActive(false);
		}
		
		// Read once, before any slow motion can scale the gauge.
		defSlowGaugeScale = slowGauge.transform.localScale;
	}
	
	/// <summary>
	/// Counts down slow motion, updates the gauge and restores normal time once it runs out.
	/// </summary>
	private void UpdateSlow()
	{
		if (slowTimer > 0.0f) {
			// Time.deltaTime is scaled, so at timeScale 0.2 a 2-second slow motion lasts 10 real
			// seconds.
			slowTimer -= Time.deltaTime;
			
			if (showSlowGauge) {
				// Falls 3 alpha per second of fixedDeltaTime: with 0.02, that is 0.06 per frame,
				// so from the start value of 4 it takes about 50 frames to reach 1.
				slowTimeLogo.color -= new Color(0, 0, 0, 3) * Time.fixedDeltaTime;	//Time.timeScaleの影響を受けないようデルタタイムを渡した
				// The gauge width is the remaining share: 1 second left of 2 gives an x scale of
				// 0.5.
				slowGauge.transform.localScale = new Vector3((slowTimer/slowTime), 1.0f, 1.0f);
			}
			
			// On expiry the timer is clamped to zero, the logo hidden and normal speed restored.
			if (slowTimer <= 0.0f) {
				slowTimer = 0.0f;
				slowTimeLogo.color = new Color(1.0f,1.0f,1.0f,0.0f);
				// Time.timeScale is global, so this restores the speed of every time-scaled
				// system, not only this board.
				Time.timeScale = 1.0f;
				slowParticle.Stop();
				if (slowUI.gameObject.activeSelf) {
					slowUI.gameObject.SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Starts slow motion without the gauge and logo.
	/// </summary>
	public void SlowStart(float timeScale, float time)
	{
		SlowStart(timeScale, time, false);
	}
	
	public void SlowStart(float timeScale, float time, bool showSlowGauge)
	{
		// Affects the whole game through Unity's global time scale.
		Time.timeScale = timeScale;
		// Both hold the full duration; slowTime stays fixed as the denominator for the gauge
		// ratio.
		slowTime = slowTimer = time;
		slowParticle.Play();
		this.showSlowGauge = showSlowGauge;
		
		if (showSlowGauge) {
			if (!slowUI.gameObject.activeSelf) {
				slowUI.gameObject.SetActive(true);
			}
			
			// Alpha 4 instead of 1 gives the fade in UpdateSlow a longer stretch before the logo
			// becomes see-through.
			slowTimeLogo.color = new Color(1.0f,1.0f,1.0f,4.0f);
			slowGauge.transform.localScale = defSlowGaugeScale;
		}
	}

	/// <summary>
	/// Shows the banner and restarts its scale and alpha tweens from the beginning.
	/// </summary>
	public void SetMoves5Left()
	{
		if(!Moves5Left.activeSelf)
		{
			Moves5Left.SetActive(true);
		}
		// Resetting before Play makes the tweens start over even if a previous run is still
		// playing.
		Moves5Left.GetComponent<TweenScale>().Reset();
		Moves5Left.GetComponent<TweenAlpha>().Reset();
		Moves5Left.GetComponent<TweenScale>().Play(true);
		Moves5Left.GetComponent<TweenAlpha>().Play(true);
	}

	/// <summary>
	/// Hides the banner if it is showing.
	/// </summary>
	private void FinishMoves5Left()
	{
		if(Moves5Left.activeSelf)
		{
			Moves5Left.SetActive(false);
		}
	}
}
