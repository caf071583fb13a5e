/*
 * Plays the gacha draw movie and then hands control back to the gacha screen's result menu.
 * SetData stores the draw parameters and starts Create. Create spawns one hidden prize model per
 * prize, picks a premium or free presentation from the best prize rarity, and primes the animator
 * bools and m_MovieRarity. The movie controller calls back CreateGachaItem, which reveals the
 * prizes one by one and starts a whole-second timer, and StartResultEffect, which picks the
 * closing effect. Update swaps textures and models as animator states are reached and calls Finish
 * once the timer runs out; the skip button calls Finish directly, which fades out, stops the
 * pre-draw sound and opens the result menu.
 */
using System;
using UnityEngine;
using System.Collections;
using Cosmicball;

public class GachaMovieScene : AppWindowBase {

	/// <summary>
	/// Receives the spawned skip-button object and keeps it hidden until OnTouchScreen shows it.
	/// Its BoxCollider is re-enabled here because OnClickButtonSkip turns it off to block repeat
	/// taps.
	/// </summary>
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param) {
		m_ObjSkip = param.gmo;
		m_ObjSkip.SafeActive (false);

		var component = param.gmo.GetComponentInChildren<BoxCollider> ();
		if (component != null) {
			component.enabled = true;
		}
	}

	/// <summary>
	/// Seconds from the first revealed prize to the automatic Finish. Update compares it against
	/// whole seconds, so a value of 2 can fire after little more than 1 real second.
	/// </summary>
	[SerializeField]
	[DisplayName("フェード開始までの時間(秒)")]
	private float m_FeadStartTime = 2;

	/// <summary>
	/// Must run before the movie starts: Create reads m_CtrlParam, and yieldChangeFade reactivates
	/// _object when the movie ends.
	/// </summary>
	public void SetData(GachaScene.GachaCtrlParam _ctrlParam, GameObject _object) {
		m_CtrlParam = _ctrlParam;
		m_ObjGacha = _object;

		StartCoroutine (Create ());
	}

	protected IEnumerator Create() {
		// With no prizes given, builds ten random dummy units of rarity 3. Each one is added to
		// the saved unit list with the next unitCount as its id. Category 132 is set so that the
		// premium presentation is used.
		if (m_CtrlParam.prizeUnitArray == null) {
			m_CtrlParam.currentGacha = new GachaData ();
			m_CtrlParam.currentGacha.gacha_payment_group_id = POPUP_DEPTH;

			m_CtrlParam.prizeUnitArray = new UnitData[10];
			for (int i = 0; i < m_CtrlParam.prizeUnitArray.Length; i++) {
				m_CtrlParam.prizeUnitArray [i] = new UnitData ();
				var playData = SaveDataAccessor<SDPlayData>.Data;

				int data_count = UnitDummyData.GetCount();
				m_CtrlParam.prizeUnitArray [i] = new UnitData ();
				// Random.Range with ints excludes the upper bound, so index + 1 runs from 1 to
				// data_count.
				int index = UnityEngine.Random.Range (0, data_count);
				UnitData unit = UnitDummyData.ConvertData (index + 1);
				if (unit != null) {
					unit.level = 1;
					unit.isNew = true;
					unit.rarity = 3;
					m_CtrlParam.prizeUnitArray [i] = unit;

					playData.unitCount++;
					unit.unit_id = playData.unitCount;

					playData.unitList.Add (unit);
				}
			}

			m_CtrlParam.currentButton = new GachaData.GachaButton ();
			m_CtrlParam.currentButton.item = new ItemData ();
			m_CtrlParam.currentButton.item.category = 132;
		}

		// Hands the movie controller its two callbacks: CreateGachaItem reveals the next prize and
		// StartResultEffect picks the closing effect.
		if (m_MovieCtrl != null) {
			m_MovieCtrl.SetData (
				() => { CreateGachaItem (); },
				() => { StartResultEffect (); }
			);
		}

		// Stays hidden until Update sees the Result01_Start state with an SR movie rarity.
		m_ObjSREffect.SafeActive (false);

		int count = m_CtrlParam.prizeUnitArray.Length;
		// A single pull places its model under m_ObjItem; multiple pulls need at least one
		// m_ObjItems slot per prize. Prefab names are indexed by rarity - 1, so rarity 1 loads
		// m_ItemPrefabName[0].
		if (count == 1) {
			// 単発の場合はprefabを複製する必要がない
			string path = AppUtil.GetPathGachaPrefab (m_ItemPrefabName [m_CtrlParam.prizeUnitArray [0].rarity - 1]);
			GameObject prefab = CMNResources.Load (path) as GameObject;
			GameObject gmo = CMNUtil.InstantiatePrefub (prefab, "model", m_ObjItem.transform);
			if (gmo != null) {
				gmo.transform.localPosition = Vector3.zero;
				// Moves each spawned model to layer 13 and hides its holder, so that
				// CreateGachaItem can reveal it later.
				gmo.SetLayer (13);
				m_ObjItem.SafeActive (false);
			} 
			else {
				CMNDebug.Log ("missing " + path);
			}
		} else {
			for (int i = 0; i < m_CtrlParam.prizeUnitArray.Length; i++) {
				string path = AppUtil.GetPathGachaPrefab (m_ItemPrefabName [m_CtrlParam.prizeUnitArray [i].rarity - 1]);
				GameObject prefab = CMNResources.Load (path) as GameObject;
				GameObject gmo = CMNUtil.InstantiatePrefub (prefab, "model", m_ObjItems [i].transform);
				if (gmo != null) {
					gmo.transform.localPosition = Vector3.zero;
					gmo.SetLayer (13);
					m_ObjItems[i].SafeActive (false);
				} 
				else {
					CMNDebug.Log ("missing " + path);
				}
			}
		}

		// プレゼント箱内ガチャかどうか
		int maxUnitRarity = 1;
		// Finds the highest rarity among the prizes, starting from 1. For rarities {1, 3, 2} this
		// gives 3, which selects the case in the presentation setup.
		foreach (var unit in m_CtrlParam.prizeUnitArray ) {
			if( unit.rarity > maxUnitRarity ) {
				maxUnitRarity = unit.rarity;
			}
		}
		// Categories 131 and 132, and category 301 with the premium ticket id, get the premium
		// presentation and model 1. All other categories get the free presentation and model 0.
		switch (m_CtrlParam.currentButton.item.category) {
		case 131:// プレゼント箱ガチャ
		case 132:// プレゼント箱チケットガチャ
			SetPremiumEstablishment (maxUnitRarity);
			ChangeModel (1);
			break;
		case 301:
			// チケットガチャ
			// プレミアムチケットかどうか
			if (m_CtrlParam.currentButton.item.item_id == PREMIUM_TICKET_ID) {
				SetPremiumEstablishment (maxUnitRarity);
				ChangeModel (1);
			} else {
				SetFreeEstablishment (maxUnitRarity);
				ChangeModel (0);
			}
			break;
		default:
			SetFreeEstablishment (maxUnitRarity);
			ChangeModel (0);
			break;
		}

		// Applies the texture set at index 0 until the Result00_Join state swaps in the textures
		// for m_MovieRarity.
		SetModelTexture (0);

		// タッチスクリーン表示
		m_ObjTouch.SafeActive (true);

		// ガチャ前演出SE
		m_SoundSe = ElveVia.SEPlayer.Play("se_gacha_1_befor", 1f, 1f, true);

		// Create does all of its work in a single frame before this yield.
		yield return null;
	}

	private const int PREMIUM_TICKET_ID = 301000001;

	/// <summary>
	/// Used both as the index into the texture-name arrays and as the ChangeModel argument: N 0, R
	/// 1, SR 2, GR 3.
	/// </summary>
	public enum MOVIE_RARITY: int {
		N = 0,
		R,
		SR,
		GR,
	}

	[SerializeField]
	[DisplayName("GachaMovie")]
	private GachaMovie m_MovieCtrl;


	[SerializeField]
	[DisplayName("再生するアニメーション")]
	private Animator m_Animator;

	[SerializeField]
	[DisplayName("タッチスクリーン")]
	private GameObject m_ObjTouch;
	
	[SerializeField]
	[DisplayName("アイテムPrefab名")]
	private string[] m_ItemPrefabName;
	[SerializeField]
	[DisplayName("生成したアイテムを付与するオブジェクト")]
	GameObject m_ObjItem;
	[SerializeField]
	[DisplayName("生成したアイテムを付与するオブジェクト(複数)")]
	GameObject[] m_ObjItems;
	
	/// <summary>
	/// Each texture-name array is indexed by movie rarity 0 to 3, so it needs four entries.
	/// </summary>
	[SerializeField]
    [DisplayName("スキン")]
	[BeginGroup("背景")]
	SkinnedMeshRenderer m_SkinBack;
	[SerializeField]
    [DisplayName("テクスチャ名")]
	[EndGroup]
	string[] m_BackName;

	[SerializeField]
    [DisplayName("スキン")]
	[BeginGroup("ボール")]
	SkinnedMeshRenderer m_SkinBall;
	[SerializeField]
    [DisplayName("テクスチャ名")]
	[EndGroup]
	string[] m_BallName;

	[SerializeField]
    [DisplayName("スキン")]
	[BeginGroup("ビーム")]
	SkinnedMeshRenderer m_SkinBeam;
	[SerializeField]
    [DisplayName("スキン2")]
	SkinnedMeshRenderer m_SkinBeamSecond;
	[SerializeField]
    [DisplayName("テクスチャ名")]
	[EndGroup]
	string[] m_BeamName;

	[SerializeField]
    [DisplayName("スキン")]
	[BeginGroup("エネルギー")]
	SkinnedMeshRenderer m_SkinEnergy;
	[SerializeField]
    [DisplayName("スキン2")]
	SkinnedMeshRenderer m_SkinEnergySecond;
	[SerializeField]
    [DisplayName("テクスチャ名")]
	[EndGroup]
	string[] m_EnergyName;

	[SerializeField]
    [DisplayName("スキン")]
	[BeginGroup("ガチャ")]
	SkinnedMeshRenderer m_SkinGacha;
	[SerializeField]
    [DisplayName("スキン2")]
	SkinnedMeshRenderer m_SkinGachaSecond;
	[SerializeField]
    [DisplayName("テクスチャ名")]
	[EndGroup]
	string[] m_GachaName;

	[SerializeField]
    [DisplayName("スキン")]
	[BeginGroup("ゲート")]
	SkinnedMeshRenderer m_SkinGate;
	[SerializeField]
    [DisplayName("スキン2")]
	SkinnedMeshRenderer m_SkinGateSecond;
	[SerializeField]
    [DisplayName("スキン3")]
	SkinnedMeshRenderer m_SkinGateThird;
	[SerializeField]
    [DisplayName("スキン4")]
	SkinnedMeshRenderer m_SkinGateFourth;
	[SerializeField]
    [DisplayName("テクスチャ名")]
	[EndGroup]
	string[] m_GateName;

	[SerializeField]
    [DisplayName("ノーマルモデルオブジェクト")]
	[BeginGroup("モデル")]
	GameObject m_ObjNormalModel;
	[SerializeField]
    [DisplayName("レアモデルオブジェクト")]
	GameObject m_ObjRareModel;
	[SerializeField]
    [DisplayName("Gレアモデルオブジェクト")]
	[EndGroup]
	GameObject m_ObjGRareModel;

	[SerializeField]
    [DisplayName("Animator")]
	Animator m_AnimatorEffect;
	[SerializeField]
    [DisplayName("SE限定エフェクトオブジェクト")]
	GameObject m_ObjSREffect;

	GachaScene.GachaCtrlParam m_CtrlParam;

	/// <summary>
	/// Movie rarity 0 to 3 chosen by the presentation setup. It stays at 3 (GR) if the maximum
	/// prize rarity falls outside 1 to 4.
	/// </summary>
	int m_MovieRarity = 3;
	/// <summary>
	/// Handle to the pre-draw sound, stopped and destroyed in yieldChangeFade.
	/// </summary>
	ElveVia.SoundObject m_SoundSe;
	/// <summary>
	/// Whole seconds of realtimeSinceStartup when the first prize appeared; 0 means the auto-finish
	/// timer is not running.
	/// </summary>
	int m_StartTime;
	int m_TimeElapsed;
	/// <summary>
	/// Number of prizes revealed so far, which is also the index of the next m_ObjItems slot to
	/// show.
	/// </summary>
	int m_CreateItemNum;
	
	public void Update() {
		var stateInfo = m_Animator.GetCurrentAnimatorStateInfo (0);

		// Reapplied every frame while the join state plays, switching textures and model to the
		// chosen movie rarity.
		if (stateInfo.IsName ("Result00_Join")) {
			SetModelTexture (m_MovieRarity);
			ChangeModel (m_MovieRarity);
		}
		if (stateInfo.IsName ("Result01_Start")) {
			if (m_MovieRarity == 2) {
				m_ObjSREffect.SafeActive (true);
			}
		}

		// Both times are truncated to whole seconds. A start at 10.9 s stores 10, so at 12.0 s the
		// elapsed value of 2 already meets a 2-second setting.
		if (m_StartTime > 0) {
			int currentTime = (int)Time.realtimeSinceStartup;
			m_TimeElapsed = currentTime - m_StartTime;

			if (m_TimeElapsed >= m_FeadStartTime) {
				Finish();
				// Clearing the start time stops the timer from firing again, whether or not Finish
				// got past its guards.
				m_StartTime = 0;
			}
		}
	}

	/// <summary>
	/// 次へ
	/// </summary>
	void Finish ()
	{
		// Finish does nothing during a scene change, while input is locked, or while a fade is
		// running.
		if (AppScene.IsChangingScene) {
			return;
		}

		AppScene scene = ElveVia.SceneBase.Instance as AppScene;
		if (scene.IsLockInput()) {
			return;
		}

		if (AppSystem.IsFading) {
			return;
		}

		// Sets the fade color to white with zero alpha before the fade-out starts.
		Color fadeColor; fadeColor = new Color ();
		fadeColor = Color.white;
		fadeColor.a = 0f;

		scene.SetFadeColor (fadeColor);
		StartCoroutine (yieldChangeFade ());
	}

	public IEnumerator yieldChangeFade() {
		AppScene scene = ElveVia.SceneBase.Instance as AppScene;

		// Starts the fade with true, then waits frame by frame until AppSystem reports that the
		// fade has ended.
		scene.FadeStart (true);
		while (AppSystem.IsFading) {
			yield return null;
		}

		// Stops the sound only once the screen has faded.
		if (m_SoundSe != null) {
			m_SoundSe.Stop();
			ObjectManager.Destroy (m_SoundSe.gameObject);
		}

		Color fadeColor; fadeColor = new Color ();
		fadeColor = Color.white;
		fadeColor.a = 0f;

		scene.SetFadeColor (fadeColor);
		scene.FadeStart (false);

		// Restores the gacha screen object passed to SetData and opens its result menu. Hiding
		// this movie window afterwards also stops Update.
		m_ObjGacha.SafeActive (true);
		scene.OpenMenuAnimWait ((int)GachaScene.EMenu.eResult, true, true);
		gameObject.SafeActive (false);
	}

	/// <summary>
	/// 各アイテムのテクスチャ設定
	/// </summary>
	void SetModelTexture(int _rarity) {
		// Each skin's texture path comes from that part's name array at _rarity. The beam and gate
		// loops run over the first skin's material count and use the same i for the other skins,
		// so those skins need at least as many materials.
		for (int i = 0; i < m_SkinBack.sharedMaterials.Length; i++) {
			CMNUtil.ChangeTexture (m_SkinBack.sharedMaterials [i], AppUtil.GetPathGachaTexture (m_BackName [_rarity]));
		}
		for (int i = 0; i < m_SkinBall.sharedMaterials.Length; i++) {
			CMNUtil.ChangeTexture (m_SkinBall.sharedMaterials [i], AppUtil.GetPathGachaTexture (m_BallName [_rarity]));
		}
		for (int i = 0; i < m_SkinBeam.sharedMaterials.Length; i++) {
			CMNUtil.ChangeTexture (m_SkinBeam.sharedMaterials [i], AppUtil.GetPathGachaTexture (m_BeamName [_rarity]));
			CMNUtil.ChangeTexture (m_SkinBeamSecond.sharedMaterials [i], AppUtil.GetPathGachaTexture (m_BeamName [_rarity]));
		}
		// The energy skins change only material slot 1, and the gacha skins only slot 0.
		CMNUtil.ChangeTexture (m_SkinEnergy.sharedMaterials [1], AppUtil.GetPathGachaTexture (m_EnergyName [_rarity]));
		CMNUtil.ChangeTexture (m_SkinEnergySecond.sharedMaterials [1], AppUtil.GetPathGachaTexture (m_EnergyName [_rarity]));
		CMNUtil.ChangeTexture (m_SkinGacha.sharedMaterials [0], AppUtil.GetPathGachaTexture (m_GachaName [_rarity]));
		CMNUtil.ChangeTexture (m_SkinGachaSecond.sharedMaterials [0], AppUtil.GetPathGachaTexture (m_GachaName [_rarity]));
		for (int i = 0; i < m_SkinGate.sharedMaterials.Length; i++) {
			CMNUtil.ChangeTexture (m_SkinGate.sharedMaterials [i], AppUtil.GetPathGachaTexture (m_GateName [_rarity]));
			CMNUtil.ChangeTexture (m_SkinGateSecond.sharedMaterials [i], AppUtil.GetPathGachaTexture (m_GateName [_rarity]));
			CMNUtil.ChangeTexture (m_SkinGateThird.sharedMaterials [i], AppUtil.GetPathGachaTexture (m_GateName [_rarity]));
			CMNUtil.ChangeTexture (m_SkinGateFourth.sharedMaterials [i], AppUtil.GetPathGachaTexture (m_GateName [_rarity]));
		}
	}
	/// <summary>
	/// 各ユニットのモデルオブジェクト切り替え
	/// </summary>
	void ChangeModel(int _rarity) {
		// All three models are hidden first, so a value outside 0 to 3 leaves none shown. Values 1
		// and 2 share the rare model.
		m_ObjNormalModel.SafeActive (false);
		m_ObjRareModel.SafeActive (false);
		m_ObjGRareModel.SafeActive (false);
		switch (_rarity) {
		case 0:
			m_ObjNormalModel.SafeActive (true);
			break;
		case 1:
		case 2:
			m_ObjRareModel.SafeActive (true);
			break;
		case 3:
			m_ObjGRareModel.SafeActive (true);
			break;
		}
	}

	/// <summary>
	/// プレミアムガチャ演出の設定
	/// </summary>
	void SetPremiumEstablishment(int _rarity) {
		int stateNameHash;
		// Both rolls run from 1 to 100 inclusive, because the int overload excludes 101, so each
		// threshold below is a percentage.
		int noticeRandom = UnityEngine.Random.Range (1, 101);
		int resultRandom = UnityEngine.Random.Range (1, 101);
		// Each case sets one StartNotice bool, one StartResult bool and the movie rarity.
		// StartResult01 is only ever paired with SR or GR, which StartResultEffect relies on. A
		// rarity outside 1 to 4 sets nothing.
		switch (_rarity){
		case 1:
			//出現ユニットが１種類
			stateNameHash = Animator.StringToHash("StartNotice00");
			m_Animator.SetBool(stateNameHash,true);
			stateNameHash = Animator.StringToHash("StartResult00");
			m_Animator.SetBool(stateNameHash,true);
			m_MovieRarity = (int)MOVIE_RARITY.N;
			break;
		case 2:
			//出現ユニットが２種類
			stateNameHash = Animator.StringToHash("StartNotice01");
			m_Animator.SetBool(stateNameHash,true);
			stateNameHash = Animator.StringToHash("StartResult00");
			m_Animator.SetBool(stateNameHash,true);
			m_MovieRarity = (int)MOVIE_RARITY.R;
			break;
		// Max rarity 3: a notice roll up to 20 gives Notice01 with R. Otherwise Notice02 follows,
		// giving R on a result roll of 20 or less (16% overall) and SR on the rest (64%).
		case 3:
			//出現ユニットが３種類
			if(noticeRandom <= 20){
				stateNameHash = Animator.StringToHash("StartNotice01");
				m_Animator.SetBool(stateNameHash,true);
				stateNameHash = Animator.StringToHash("StartResult00");
				m_Animator.SetBool(stateNameHash,true);
				m_MovieRarity = (int)MOVIE_RARITY.R;
			}else{
				stateNameHash = Animator.StringToHash("StartNotice02");
				m_Animator.SetBool(stateNameHash,true);
				if(resultRandom <= 20){
					stateNameHash = Animator.StringToHash("StartResult00");
					m_Animator.SetBool(stateNameHash,true);
					m_MovieRarity = (int)MOVIE_RARITY.R;
				}else{
					stateNameHash = Animator.StringToHash("StartResult01");
					m_Animator.SetBool(stateNameHash,true);
					m_MovieRarity = (int)MOVIE_RARITY.SR;
				}
			}
			break;
		// Max rarity 4: notice rolls 1–5 give Notice01, then R, SR or GR for result rolls up to 5,
		// up to 20, or above. Rolls 6–20 give Notice02, with SR up to 20 and GR otherwise. The
		// remaining 80% give Notice03 with GR.
		case 4:
			//出現ユニットが4種類
			if(noticeRandom <= 5){
				stateNameHash = Animator.StringToHash("StartNotice01");
				m_Animator.SetBool(stateNameHash,true);
				if(resultRandom <= 5){
					stateNameHash = Animator.StringToHash("StartResult00");
					m_Animator.SetBool(stateNameHash,true);
					m_MovieRarity = (int)MOVIE_RARITY.R;
				}else if(resultRandom <= 20){
					stateNameHash = Animator.StringToHash("StartResult01");
					m_Animator.SetBool(stateNameHash,true);
					m_MovieRarity = (int)MOVIE_RARITY.SR;
				}else{
					stateNameHash = Animator.StringToHash("StartResult01");
					m_Animator.SetBool(stateNameHash,true);
					m_MovieRarity = (int)MOVIE_RARITY.GR;
				}
			}else if(noticeRandom <= 20){
				stateNameHash = Animator.StringToHash("StartNotice02");
				m_Animator.SetBool(stateNameHash,true);
				if(resultRandom <= 20){
					stateNameHash = Animator.StringToHash("StartResult01");
					m_Animator.SetBool(stateNameHash,true);
					m_MovieRarity = (int)MOVIE_RARITY.SR;
				}else{
					stateNameHash = Animator.StringToHash("StartResult01");
					m_Animator.SetBool(stateNameHash,true);
					m_MovieRarity = (int)MOVIE_RARITY.GR;
				}
			}else{
				stateNameHash = Animator.StringToHash("StartNotice03");
				m_Animator.SetBool(stateNameHash,true);
				stateNameHash = Animator.StringToHash("StartResult01");
				m_Animator.SetBool(stateNameHash,true);
				m_MovieRarity = (int)MOVIE_RARITY.GR;
			}
			break;
		}
	}

	/// <summary>
	/// 無料ガチャ演出の設定
	/// </summary>
	void SetFreeEstablishment(int _rarity) {
		int stateNameHash;

		// Uses the same 1 to 100 rolls as the premium setup, but lower notices and lower movie
		// rarities come up more often. A max rarity outside 1 to 4 sets no bools.
		int noticeRandom = UnityEngine.Random.Range (1, 101);
		int resultRandom = UnityEngine.Random.Range (1, 101);

		//出現ユニットのパターンをランダムで選択
		switch (_rarity){

		case 1:
			//出現ユニットが１種類
			stateNameHash = Animator.StringToHash("StartNotice00");
			m_Animator.SetBool(stateNameHash,true);
			stateNameHash = Animator.StringToHash("StartResult00");
			m_Animator.SetBool(stateNameHash,true);
			m_MovieRarity = (int)MOVIE_RARITY.N;
			break;

		// Max rarity 2: a notice roll up to 20 gives Notice00, then N for a result roll up to 20
		// (4% overall) and R otherwise. The other 80% give Notice01 with R.
		case 2:
			//出現ユニットが２種類
			if(noticeRandom <= 20){
				stateNameHash = Animator.StringToHash("StartNotice00");
				m_Animator.SetBool(stateNameHash,true);
				if(resultRandom <= 20){
					stateNameHash = Animator.StringToHash("StartResult00");
					m_Animator.SetBool(stateNameHash,true);
					m_MovieRarity = (int)MOVIE_RARITY.N;
				}else{
					stateNameHash = Animator.StringToHash("StartResult00");
					m_Animator.SetBool(stateNameHash,true);
					m_MovieRarity = (int)MOVIE_RARITY.R;
				}
			}else{
				stateNameHash = Animator.StringToHash("StartNotice01");
				m_Animator.SetBool(stateNameHash,true);
				stateNameHash = Animator.StringToHash("StartResult00");
				m_Animator.SetBool(stateNameHash,true);
				m_MovieRarity = (int)MOVIE_RARITY.R;
			}
			break;

		// Max rarity 3: notice rolls 1–5 give Notice00 (N up to 5, R up to 20, SR otherwise).
		// Rolls 6–20 give Notice01 (R up to 20, SR otherwise). Rolls 21–100 give Notice02 with SR.
		case 3:
			//出現ユニットが３種類
			if(noticeRandom <= 5){
				stateNameHash = Animator.StringToHash("StartNotice00");
				m_Animator.SetBool(stateNameHash,true);
				if(resultRandom <= 5){
					stateNameHash = Animator.StringToHash("StartResult00");
					m_Animator.SetBool(stateNameHash,true);
					m_MovieRarity = (int)MOVIE_RARITY.N;
				}else if(resultRandom <= 20){
					stateNameHash = Animator.StringToHash("StartResult00");
					m_Animator.SetBool(stateNameHash,true);
					m_MovieRarity = (int)MOVIE_RARITY.R;
				}else{
					stateNameHash = Animator.StringToHash("StartResult01");
					m_Animator.SetBool(stateNameHash,true);
					m_MovieRarity = (int)MOVIE_RARITY.SR;
				}
			}else if(noticeRandom <= 20){
				stateNameHash = Animator.StringToHash("StartNotice01");
				m_Animator.SetBool(stateNameHash,true);
				if(resultRandom <= 20){
					stateNameHash = Animator.StringToHash("StartResult00");
					m_Animator.SetBool(stateNameHash,true);
					m_MovieRarity = (int)MOVIE_RARITY.R;
				}else{
					stateNameHash = Animator.StringToHash("StartResult01");
					m_Animator.SetBool(stateNameHash,true);
					m_MovieRarity = (int)MOVIE_RARITY.SR;
				}
			}else{
				stateNameHash = Animator.StringToHash("StartNotice02");
				m_Animator.SetBool(stateNameHash,true);
				stateNameHash = Animator.StringToHash("StartResult01");
				m_Animator.SetBool(stateNameHash,true);
				m_MovieRarity = (int)MOVIE_RARITY.SR;
			}
			break;

		// Max rarity 4: notice bands 1–5, 6–10, 11–20 and 21–100 pick Notice00 to Notice03. For
		// example, a notice roll of 8 with a result roll of 15 gives Notice01, StartResult01 and
		// SR.
		case 4:
			//出現ユニットが4種類
			if(noticeRandom <= 5){
				stateNameHash = Animator.StringToHash("StartNotice00");
				m_Animator.SetBool(stateNameHash,true);
				if(resultRandom <= 5){
					stateNameHash = Animator.StringToHash("StartResult00");
					m_Animator.SetBool(stateNameHash,true);
					m_MovieRarity = (int)MOVIE_RARITY.N;
				}else if(resultRandom <= 10){
					stateNameHash = Animator.StringToHash("StartResult00");
					m_Animator.SetBool(stateNameHash,true);
					m_MovieRarity = (int)MOVIE_RARITY.R;
				}else if(resultRandom <= 20){
					stateNameHash = Animator.StringToHash("StartResult01");
					m_Animator.SetBool(stateNameHash,true);
					m_MovieRarity = (int)MOVIE_RARITY.SR;
				}else{
					stateNameHash = Animator.StringToHash("StartResult01");
					m_Animator.SetBool(stateNameHash,true);
					m_MovieRarity = (int)MOVIE_RARITY.GR;
				}
			}else if(noticeRandom <= 10){
				stateNameHash = Animator.StringToHash("StartNotice01");
				m_Animator.SetBool(stateNameHash,true);
				if(resultRandom <= 5){
					stateNameHash = Animator.StringToHash("StartResult00");
					m_Animator.SetBool(stateNameHash,true);
					m_MovieRarity = (int)MOVIE_RARITY.R;
				}else if(resultRandom <= 20){
					stateNameHash = Animator.StringToHash("StartResult01");
					m_Animator.SetBool(stateNameHash,true);
					m_MovieRarity = (int)MOVIE_RARITY.SR;
				}else{
					stateNameHash = Animator.StringToHash("StartResult01");
					m_Animator.SetBool(stateNameHash,true);
					m_MovieRarity = (int)MOVIE_RARITY.GR;
				}
			}else if(noticeRandom <= 20){
				stateNameHash = Animator.StringToHash("StartNotice02");
				m_Animator.SetBool(stateNameHash,true);
				if(resultRandom <= 20){
					stateNameHash = Animator.StringToHash("StartResult01");
					m_Animator.SetBool(stateNameHash,true);
					m_MovieRarity = (int)MOVIE_RARITY.SR;
				}else{
					stateNameHash = Animator.StringToHash("StartResult01");
					m_Animator.SetBool(stateNameHash,true);
					m_MovieRarity = (int)MOVIE_RARITY.GR;
				}
			}else{
				stateNameHash = Animator.StringToHash("StartNotice03");
				m_Animator.SetBool(stateNameHash,true);
				stateNameHash = Animator.StringToHash("StartResult01");
				m_Animator.SetBool(stateNameHash,true);
				m_MovieRarity = (int)MOVIE_RARITY.GR;
			}
			break;
		}
	}

	public void CreateGachaItem() {
		// Only the first call starts the auto-finish timer.
		if (m_StartTime <= 0) {
			m_StartTime = (int)Time.realtimeSinceStartup;
		}
		int count = m_CtrlParam.prizeUnitArray.Length;
		// Calls beyond the prize count do nothing. A single pull reveals m_ObjItem; otherwise slot
		// m_CreateItemNum of m_ObjItems is shown.
		if (m_CreateItemNum >= count) {
			return;
		}
		if (count <= 1) {
			m_ObjItem.SafeActive (true);
		} else {
			m_ObjItems [m_CreateItemNum].SafeActive (true);
		}
		++m_CreateItemNum;
	}

	public void StartResultEffect() {
		int stateNameHash = Animator.StringToHash ("StartResult01");
		// StartResult01 was set during Create only for SR or GR movies, so those movies get
		// Effect01 and all others get Effect00.
		bool result = m_Animator.GetBool (stateNameHash);
		if (result) {
			var trigHash = Animator.StringToHash("Effect01");
			m_AnimatorEffect.SetBool(trigHash, true);
		} else {
			var trigHash = Animator.StringToHash("Effect00");
			m_AnimatorEffect.SetBool(trigHash, true);
		}
	}

	public void OnTouchScreen() {
		AppScene scene = ElveVia.SceneBase.Instance as AppScene;
		if (scene != null && scene.IsLockInput ()) {
			return;
		}

		// The Start bool is set only from Idle00. The sound and the swap from touch screen to skip
		// button happen on any tap that gets past the input lock.
		if (m_Animator != null) {
			var stateInfo = m_Animator.GetCurrentAnimatorStateInfo (0);
			if (stateInfo.IsName ("Idle00")) {
				int trigHash = Animator.StringToHash ("Start");
				m_Animator.SetBool (trigHash, true);
			}
			ElveVia.SEPlayer.PlayOneShot ("se_gacha_10_pushStart", 1f, 1f);
			m_ObjTouch.SafeActive (false);
			m_ObjSkip.SafeActive (true);
		}
	}

	/// <summary>
	/// Gacha screen object from SetData, reactivated when the movie ends.
	/// </summary>
	GameObject m_ObjGacha;


	GameObject m_ObjSkip;

	public void OnClickButtonSkip() {
		if (AppSystem.IsFading) {
			return;
		}

		// Disabling the collider blocks further skip taps until ReceiveLinkPrefab enables it
		// again.
		var component = m_ObjSkip.GetComponentInChildren<BoxCollider> ();
		if (component != null) {
			component.enabled = false;
		}
		this.Finish();
	}
}
