using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One cell of the board. BlockManager moves contents between cells (BlockSwap), so a Block is a
/// cell that shows whatever type and colour it holds; plates belong to the cell and stay.
/// </summary>
public class Block : MonoBehaviour
{
	public enum Status
	{
		Wait,
		Fall,
		Swap,
	}

	/// <summary>
	/// What a block type does, indexed by BlockManager.Type in BlockManager.blockAttributeList.
	/// </summary>
	[System.Serializable]
	public class Attribute
	{
		public List<string> spriteNames = new List<string>();
		public List<Material> particleMaterialList = new List<Material>();
		public List<Material> bonusParticleMaterialList = new List<Material>();
		public List<Material> bigParticleMaterialList = new List<Material>();
		public Material explosionMaterial;
		// Drawn over the block by hideSprite (line, bomb, lock marks, the hide cover).
		public string onSpriteName;
		// The normal block sprite's size, 64 pixels.
		public Vector3 spriteScale = new Vector3(64.0f, 64.0f, 1.0f);
		public Vector3 onSpriteScale = new Vector3(64.0f, 64.0f, 1.0f);
		// Run lengths that make this type in the swap game; larger than any run unless set.
		public int specialCreateSameX = 100;
		public int specialCreateSameY = 100;
		public bool specialCreateCross;
		public bool sameCheckFlag = true;
		public bool fallFlag = true;
		public bool swapPossible = true;
		public bool releasePossible = true;
		public bool backgroundUse = true;
		public bool swapPossibleAllFlag;
		public bool swapReleaseFlag;
		public bool autoRelease;
		public bool clearBlockFlag;
		public bool emptyFlag;
		public bool throughFlag;
		public bool sideReleaseFlag;
		public bool enemyFlag;
		public bool autoMoveFlag;
		public bool autoLongSwapFlag;
		public bool autoColorChangeFlag;
		public bool lineXReleaseFlag;
		public bool lineYReleaseFlag;
		public bool nineReleaseFlag;
		public bool sameColorReleaseFlag;
		// Percent chance that a new block is made of this type.
		public int autoCreateProbability;
		public int lifePoint;
		public float slowTime;
		public float slowScale;
		public List<int> swapPossibleTypeList = new List<int>();
		public List<int> releaseChangeType = new List<int>();
		public List<int> specialBlockToHinderList = new List<int>();
		public List<int> swapReleaseTypeSameColorList = new List<int>();
		public List<int> swapReleaseTypeSameColorLineReleaseList = new List<int>();
		public List<int> swapReleaseTypeDoubleSameColorReleaseList = new List<int>();
		public List<int> swapReleaseTypeAllReleaseList = new List<int>();
		public List<int> swapReleaseTypeNineCrossReleaseList = new List<int>();
		public List<int> swapReleaseTypeNineBombList = new List<int>();
		public List<int> swapReleaseTypeCrossReleaseList = new List<int>();
		public List<CallMethod> releaseFinishMethodList = new List<CallMethod>();
	}

	public BlockManager blockManager;
	public UISprite sprite;
	// The plate; its child "Background" is the cell's checkered ground.
	public UISprite background;
	public UISprite hideSprite;
	public ParticleSystem plateExplosion;
	public ParticleSystem bigParticle;
	public ParticleSystem particle;
	public ParticleSystem bonusParticle;

	[HideInInspector]
	public bool releaseFlag;
	[HideInInspector]
	public bool xReleaseFlag;
	[HideInInspector]
	public bool particleFlag;
	[HideInInspector]
	public Status status;
	[HideInInspector]
	public int indexX;
	[HideInInspector]
	public int indexY;
	// Offset of the sprite from the cell while it falls or moves.
	[HideInInspector]
	public Vector3 blockPos;
	[HideInInspector]
	public int type;
	[HideInInspector]
	public int blockColor;
	// The type this block turns into when its release finishes; Normal means none.
	[HideInInspector]
	public int changeType;
	[HideInInspector]
	public int changeTypeTemp;
	[HideInInspector]
	public int lifePoint;
	[HideInInspector]
	public int plateLife;

	private float fallSpeed;

	public float blockPosY
	{
		get { return blockPos.y; }
		set { blockPos.y = value; }
	}

	private Attribute attribute
	{
		get { return blockManager.blockAttributeList[type]; }
	}

	private void Update()
	{
		if (status != Status.Fall || blockManager.stopFlag) {
			return;
		}

		fallSpeed += BlockManager.gravity * Time.deltaTime;
		blockPos.y += fallSpeed * Time.deltaTime;
		if (blockPos.y <= 0.0f) {
			blockPos = Vector3.zero;
			fallSpeed = 0.0f;
			status = Status.Wait;
			blockManager.fallTotal--;
			if (!SaveData.instance.data.muteFlag) {
				blockManager.fallFinishSound.Play();
			}
		}
		sprite.transform.localPosition = blockPos;
		hideSprite.transform.localPosition = blockPos + Vector3.back * 2;
	}

	public void SetType(int type)
	{
		SetType(type, true, true);
	}

	/// <summary>
	/// lifeReset is false when BlockSwap moves contents; a real change of type also takes the
	/// type's life and keeps the colour within the type's sprites.
	/// </summary>
	public void SetType(int type, bool spriteChange, bool lifeReset)
	{
		this.type = type;
		if (lifeReset) {
			lifePoint = attribute.lifePoint;
			if (blockColor >= attribute.spriteNames.Count && attribute.spriteNames.Count > 0) {
				blockColor = 0;
			}
		}
		if (spriteChange) {
			UpdateSprite();
		}
	}

	public void ChangeBlockColor(int blockColor)
	{
		this.blockColor = blockColor;
		UpdateSprite();
	}

	private void UpdateSprite()
	{
		Attribute a = attribute;
		sprite.gameObject.SetActive(a.spriteNames.Count > 0);
		if (a.spriteNames.Count > 0) {
			sprite.spriteName = a.spriteNames[Mathf.Min(blockColor, a.spriteNames.Count - 1)];
		}
		sprite.transform.localScale = a.spriteScale;
		hideSprite.gameObject.SetActive(!string.IsNullOrEmpty(a.onSpriteName));
		hideSprite.spriteName = a.onSpriteName;
		hideSprite.transform.localScale = a.onSpriteScale;
		background.gameObject.SetActive(a.backgroundUse);
		UpdateParticle();
	}

	public void UpdateParticle()
	{
		Material material = Pick(attribute.particleMaterialList);
		if (material != null) {
			particle.renderer.material = material;
		}
		material = Pick(attribute.bonusParticleMaterialList);
		if (material != null) {
			bonusParticle.renderer.material = material;
		}
	}

	private Material Pick(List<Material> materials)
	{
		return materials.Count > 0 ? materials[Mathf.Min(blockColor, materials.Count - 1)] : null;
	}

	public void SetPlateLife(int plateLife)
	{
		this.plateLife = plateLife;
		background.spriteName = plateLife > 0 ? blockManager.plateSpriteNames[Mathf.Min(plateLife, blockManager.plateSpriteNames.Count) - 1] : string.Empty;
		background.alpha = plateLife > 0 ? 1.0f : 0.0f;
	}

	public void AddLife(int add)
	{
		lifePoint += add;
	}

	/// <summary>
	/// A new block: Normal, or a type whose autoCreateProbability (percent) comes up.
	/// </summary>
	public void TypeRandom()
	{
		for (int i = 0; i < blockManager.blockAttributeList.Count; i++) {
			int probability = blockManager.blockAttributeList[i].autoCreateProbability;
			if (probability > 0 && Random.Range(0, 100) < probability) {
				SetType(i);
				return;
			}
		}
		SetType((int)BlockManager.Type.Normal);
	}

	/// <summary>
	/// Starts the release: counted in BlockManager.releaseTotal, spins and shrinks the sprite, and
	/// fires what the type does. A plate under it loses one life.
	/// </summary>
	public void ReleaseTweenStart()
	{
		if (releaseFlag || !attribute.releasePossible) {
			return;
		}
		releaseFlag = true;
		blockManager.releaseFlag = true;
		blockManager.releaseTotal++;

		hideSprite.gameObject.SetActive(false);
		iTween.RotateTo(sprite.gameObject, iTween.Hash("z", 360, "time", blockManager.blockReleaseTime));
		iTween.ScaleTo(sprite.gameObject, iTween.Hash("scale", Vector3.zero, "time", blockManager.blockReleaseTime, "oncomplete", "ReleaseTweenFinish", "oncompletetarget", gameObject));
		UpdateParticle();
		particle.Play();

		if (plateLife > 0) {
			SetPlateLife(plateLife - 1);
			if (plateLife == 0) {
				blockManager.plateTotal--;
			}
		}

		Fire();
	}

	private void Fire()
	{
		Attribute a = attribute;
		bool sound = !SaveData.instance.data.muteFlag;

		if (a.lineXReleaseFlag) {
			blockManager.lineXReleaseEffect.Create(this);
			for (int x = 0; x < blockManager.blockTotalX; x++) {
				blockManager.blocks[indexY, x].ReleaseTweenStart();
			}
		}
		if (a.lineYReleaseFlag) {
			blockManager.lineYReleaseEffect.Create(this);
			for (int y = 0; y < blockManager.blockTotalY; y++) {
				blockManager.blocks[y, indexX].ReleaseTweenStart();
			}
		}
		if ((a.lineXReleaseFlag || a.lineYReleaseFlag) && sound) {
			blockManager.lineReleaseSound.Play();
		}
		if (a.nineReleaseFlag) {
			blockManager.nineReleaseEffect.Create(this);
			for (int y = Mathf.Max(0, indexY - 1); y <= Mathf.Min(blockManager.blockTotalY - 1, indexY + 1); y++) {
				for (int x = Mathf.Max(0, indexX - 1); x <= Mathf.Min(blockManager.blockTotalX - 1, indexX + 1); x++) {
					blockManager.blocks[y, x].ReleaseTweenStart();
				}
			}
			if (sound) {
				blockManager.bombSound.Play();
			}
		}
		if (a.sameColorReleaseFlag) {
			blockManager.rainbowBlockEffect.Create(this);
			foreach (Block block in blockManager.blocks) {
				if (block.blockColor == blockColor && blockManager.blockAttributeList[block.type].sameCheckFlag) {
					block.ReleaseTweenStart();
				}
			}
			if (sound) {
				blockManager.rainbowSound.Play();
			}
		}
		if (a.slowTime > 0.0f) {
			blockManager.SlowStart(a.slowScale, a.slowTime, true);
		}
	}

	private void ReleaseTweenFinish()
	{
		blockManager.releaseFinish++;
	}

	/// <summary>
	/// Counted like a release: when the wave finishes, BlockReleaseAndCreate turns this block into
	/// changeType where it stands.
	/// </summary>
	public void TypeChangeTweenStart(int changeType)
	{
		if (releaseFlag) {
			return;
		}
		this.changeType = changeType;
		releaseFlag = true;
		blockManager.releaseFlag = true;
		blockManager.releaseTotal++;

		TypeChangeEffect.Create(this);
		iTween.ScaleFrom(sprite.gameObject, iTween.Hash("scale", sprite.transform.localScale * 1.5f, "time", blockManager.blockReleaseTime, "oncomplete", "ReleaseTweenFinish", "oncompletetarget", gameObject));
	}

	public void SwapStart(Block block, bool success)
	{
		SwapStart(block, success, iTween.EaseType.easeOutQuad);
	}

	/// <summary>
	/// The contents are already exchanged: the sprite comes home from the other cell, or goes there
	/// and back when the swap failed.
	/// </summary>
	public void SwapStart(Block block, bool success, iTween.EaseType easeType)
	{
		status = Status.Swap;
		blockManager.swapTotal++;

		Vector3 from = blockPos + (block.transform.localPosition - transform.localPosition);
		if (success) {
			iTween.MoveFrom(hideSprite.gameObject, iTween.Hash("position", from + Vector3.back * 2, "islocal", true, "time", BlockManager.swapTime, "easetype", easeType));
			iTween.MoveFrom(sprite.gameObject, iTween.Hash("position", from, "islocal", true, "time", BlockManager.swapTime, "easetype", easeType, "oncomplete", "SwapFinish", "oncompletetarget", gameObject));
		} else {
			iTween.MoveTo(sprite.gameObject, iTween.Hash("position", from, "islocal", true, "time", BlockManager.swapTime * 0.5f, "easetype", easeType, "oncomplete", "SwapBack", "oncompletetarget", gameObject));
		}
	}

	private void SwapBack()
	{
		iTween.MoveTo(sprite.gameObject, iTween.Hash("position", blockPos, "islocal", true, "time", BlockManager.swapTime * 0.5f, "oncomplete", "SwapFinish", "oncompletetarget", gameObject));
	}

	private void SwapFinish()
	{
		status = Status.Wait;
		blockManager.swapTotal--;
	}
}
