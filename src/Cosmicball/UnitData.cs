using System;
using ElveVia;

namespace Cosmicball
{
	/// <summary>
	/// プレイヤーユニットデータ.
	/// </summary>
	[Serializable]
	public class UnitData : CharaData
	{
		/// <summary>
		/// チーム状態.
		/// </summary>
		public enum EUnitTeamStatus
		{
			Normal,
			MoenyMatchNow,	//マネーマッチ選択中
			MoenyMatchEnd,	//終了
			TrainingNow,	//トレーニング中
			TrainingEnd,	//終了
		};

		//======================================================================
		// 定数変数
		//======================================================================
		/// <summary>
		/// スキル・ステータス設定の最大数（最大8）
		/// </summary>
		public const int MAX_PANEL = 9;
		/// <summary>
		/// パッシブスキルの最大数.
		/// </summary>
		public const int MAX_PASSIVE_SKILL = 3;

		//======================================================================
		// パブリック変数
		//======================================================================
		/// <summary>
		/// ユニットID.
		/// </summary>
		public int unit_id;
		/// <summary>
		/// 最大レベル.
		/// </summary>
		public int level_max;
		/// <summary>
		/// 限界突破最大レベル.
		/// </summary>
		public int level_limitbreak_max;
		/// <summary>
		/// 限界突破次レベル.
		/// </summary>
		public int level_limitbreak_next;
		/// <summary>
		/// 限界突破回数.
		/// </summary>
		public int limitbreak_num;
		/// <summary>
		/// 限界突破回数最大値.
		/// </summary>
		public int limitbreak_max;
		/// <summary>
		/// 限界突破素材ID.
		/// </summary>
		public int limitbreak_material_id;
		/// <summary>
		/// 経験値.
		/// </summary>
		public int exp;
		/// <summary>
		/// 現レベルの基準経験値.
		/// </summary>
		public int exp_from;
		/// <summary>
		/// 次レベルまでの経験値.
		/// </summary>
		public int exp_to;
		/// <summary>
		/// 現在のHP.
		/// </summary>
		public int hp;
		/// <summary>
		/// 強化HP上昇分.
		/// </summary>
		public int add_hp;
		/// <summary>
		/// コスト.
		/// </summary>
		public int cost;
		/// <summary>
		/// 攻撃力.
		/// </summary>
		public int str;
		/// <summary>
		/// 攻撃力強化.
		/// </summary>
		public int add_str;
		/// <summary>
		/// 防御力.
		/// </summary>
		public int vit;
		/// <summary>
		/// 防御力強化.
		/// </summary>
		public int add_vit;
		/// <summary>
		/// 素早さ.
		/// </summary>
		public int agi;
		/// <summary>
		/// 素早さ強化.
		/// </summary>
		public int add_agi;
		/// <summary>
		/// 技.
		/// </summary>
		public int dex;
		/// <summary>
		/// 技強化.
		/// </summary>
		public int add_dex;
		/// <summary>
		/// キャラクターの状態ID.
		/// </summary>
		public int condition;
		/// <summary>
		/// 状態が悪くなるまでの秒数.
		/// </summary>
		public int condition_next_sec;
		/// <summary>
		/// 役職ID.
		/// </summary>
		public int job;
		/// <summary>
		/// ステータス設定.
		/// </summary>
		public int[] panel_param_ids;	//パネルIDからパネル情報を作れる感じ	[0] パネルのデフォルト表示	[1] - [8]: パネルの設定...configfile結合後に設定
		/// <summary>
		/// アビリティ名.
		/// </summary>
		public string learn_ability_name;

		/// <summary>
		/// HP量重視時の加算HP.
		/// </summary>
		public int hp_fusion_add;
		/// <summary>
		/// HP量重視の時の合計HP.
		/// </summary>
		public int hp_fusion_max;

		/// <summary>
		/// スキルのスロット情報.　slotCount + 1
		/// </summary>
		[NonSerialized]
		public SkillSlotData[] slotArray;

	//以下、DSA追加情報

#region DSA追加情報
		/// <summary>
		/// スキル・ステータス設定.
		/// </summary>
		[NonSerialized]
		public SkillParamData[] panelArray;
		/// <summary>
		/// 売却交換値.
		/// </summary>
		public int sell_exchange;
		/// <summary>
		/// 合成した回数.
		/// </summary>
		public int mix_count;
		/// <summary>
		/// 合成最大回数.
		/// </summary>
		public int mix_cost;
		/// <summary>
		/// リセット価格.
		/// </summary>
		public int reset_price;
		/// <summary>
		/// リセット交換.
		/// </summary>
		public int reset_exchange;
		/// <summary>
		/// 忘却代.
		/// </summary>
		public int forget_cost;
		/// <summary>
		/// モデルのリソース名.
		/// </summary>
		public string model_resource;
		/// <summary>
		/// モデルの大きさ.
		/// </summary>
		public int model_size;
		/// <summary>
		/// ボーンタイプ.
		/// </summary>
		public int bone_type;
		/// <summary>
		/// ボイスのリソース名.
		/// </summary>
		public string voice_resource;
		/// <summary>
		/// ボイスの種類.
		/// </summary>
		public int voice_type;

		// ↓以下は独自のデータ

		/// <summary>
		/// チームID.
		/// </summary>
		public int team_id;
		/// <summary>
		/// チームリーダーかどうか.
		/// </summary>
		public bool is_team_leader;
		/// <summary>
		/// チームステータス.
		/// </summary>
		public EUnitTeamStatus team_status;
		/// <summary>
		/// 限界突破情報.
		/// </summary>
		[NonSerialized]
		public UnitLimitBreakMaterialInfo limit_break_info;
		/// <summary>
		/// 状態が変わった時間.
		/// </summary>
		[NonSerialized]
		public int condtion_update_time;
		/// <summary>
		/// クラブキャラかどうか.
		/// </summary>
		[NonSerialized]
		public bool is_club_avatar;
		/// <summary>
		/// フレンドユニットかどうか.
		/// </summary>
		[NonSerialized]
		public bool is_friend_unit;
		/// <summary>
		/// 強化キャラかどうか.
		/// </summary>
		[NonSerialized]
		public bool is_buff_unit;
#endregion

		//======================================================================
		// コンストラクタ/デストラクタ
		//======================================================================
		public UnitData()
		{
			// panelArray is reallocated right after it is set to null. Every new unit starts with
			// MAX_PANEL empty panels, and is_friend_unit starts true.
			condition		= (int)AppDefine.EUnitCondition.Level1;
			job				= (int)AppDefine.EUnitJob.None;
			slotArray		= null;
			panelArray		= null;
			panel_param_ids	= new int[MAX_PANEL];
			panelArray		= new SkillParamData[MAX_PANEL];

			team_status = EUnitTeamStatus.Normal;
			is_club_avatar = false;
			is_friend_unit = true;
			is_buff_unit = false;
		}

		/// <summary>
		/// チームAかどうか.
		/// </summary>
		/// <value><c>true</c> if this instance is team a; otherwise, <c>false</c>.</value>
		public bool IsTeamA {
			get {
				return (team_id == (int)AppDefine.ETeamEdit.PLAY_TEAM_A);
			}
		}

		/// <summary>
		/// 高レア度かどうか.
		/// </summary>
		/// <value><c>true</c> if this instance is high rarity; otherwise, <c>false</c>.</value>
		public override bool IsHighRarity {
			get {
				return (rarity >= (int)AppDefine.Rarity.R);
			}
		}

		/// <summary>
		/// レア度名.
		/// </summary>
		/// <value>The name of the rarity.</value>
		public string RarityName {
			get {
				return AppUtil.GetUnitRarityName(rarity);
			}
		}

		/// <summary>
		/// レア度スプライト名.
		/// </summary>
		/// <value>The name of the rarity sprite.</value>
		public string RaritySpriteName {
			get {
				return AppUtil.GetUnitRaritySpriteName(rarity);
			}
		}

		/// <summary>
		/// 状態レベル.
		/// </summary>
		/// <value>The condition level.</value>
		public int ConditionLevel {
			get {
				int retCondition = condition;
				return retCondition;
			}
		}

		/// <summary>
		/// 状態のスプライト名.
		/// </summary>
		/// <value>The name of the condition sprite.</value>
		public string ConditionSpriteName {
			get {
				int lv = ConditionLevel;
				// Two-digit sprite name. Example: condition 3 gives "Condition03".
				return string.Format("Condition{0:D2}", lv);
			}
		}

		/// <summary>
		/// 状態名.
		/// </summary>
		/// <value>The name of the condition.</value>
		public string ConditionName {
			get {
				// Conditions outside 1–5 return the literal "none".
				string retStr = "none";
				switch (ConditionLevel)
				{
					case 0: break;
					case 1: retStr = TextData.GetText("Param", 300300); break;
					case 2: retStr = TextData.GetText("Param", 300301); break;
					case 3: retStr = TextData.GetText("Param", 300302); break;
					case 4: retStr = TextData.GetText("Param", 300303); break;
					case 5: retStr = TextData.GetText("Param", 300304); break;
				}
				return retStr;
			}
		}
		
		/// <summary>
		/// 役職のスプライト名.
		/// </summary>
		/// <value>The name of the job spr.</value>
		public string JobSpriteName {
			get {
				return AppUtil.GetJobSpriteName(job);
			}
		}

		/// <summary>
		/// 役職名.
		/// </summary>
		/// <value>The name of the job.</value>
		public string JobName {
			get {
				string retStr = "none";
				switch (job)
				{
					case 1: retStr = TextData.GetText("Param", 300500); break;
					case 2: retStr = TextData.GetText("Param", 300501); break;
					case 3: retStr = TextData.GetText("Param", 300502); break;
				}
				return retStr;
			}
		}

		/// <summary>
		/// チームに入れてるかどうか.
		/// </summary>
		/// <value><c>true</c> if this instance is team; otherwise, <c>false</c>.</value>
		public bool IsTeam {
			get {
				return (team_id > 0);
			}
		}

		/// <summary>
		/// 引数とレア度が一致しているかどうか.
		/// </summary>
		/// <returns><c>true</c>, if rarity was checked, <c>false</c> otherwise.</returns>
		/// <param name="value">Value.</param>
		public bool CheckRarity(int value) {
			return (this.rarity == value);
		}

		/// <summary>
		/// 引数と役職が一致しているかどうか.
		/// </summary>
		/// <returns><c>true</c>, if job was checked, <c>false</c> otherwise.</returns>
		/// <param name="value">Value.</param>
		public bool CheckJob(int value) {
			return (this.job == value);
		}

		/// <summary>
		/// ヘルパーかどうか.
		/// </summary>
		/// <value><c>true</c> if this instance is helper; otherwise, <c>false</c>.</value>
		public bool IsHelper {
			get {
				// Helper units are marked by unit_id -1, as set by CreateHelperData.
				return (this.unit_id == -1);
			}
		}

		/// <summary>
		/// スキル忘却価格.
		/// </summary>
		/// <value>The forget property price.</value>
		public int ForgetPropertyPrice {
			get {
				return this.forget_cost;
			}
		}

		/// <summary>
		/// レベルが最大値かどうか.
		/// </summary>
		/// <value><c>true</c> if this instance is max level; otherwise, <c>false</c>.</value>
		public bool IsMaxLevel {
			get {
				return CheckLevelMax(this.level);
			}
		}

		/// <summary>
		/// 引数とレベルが最大値かどうかを判定する.
		/// </summary>
		/// <returns><c>true</c>, if max was checked, <c>false</c> otherwise.</returns>
		/// <param name="lv">Lv.</param>
		public bool CheckLevelMax(int lv)
		{
			// Without a limit-break level cap, only level_max counts. With one, max requires both
			// the break cap and full breaks, or else level_max.
			if (this.level_limitbreak_max <= 0)
			{
				return (lv >= this.level_max);
			}
			else
			{
				return (lv >= this.level_limitbreak_max && this.limitbreak_num >= this.limitbreak_max) || (lv >= this.level_max);
			}
		}

		/// <summary>
		/// 限界突破素材がそろっているかどうか.
		/// </summary>
		/// <value><c>true</c> if is enough limit break material; otherwise, <c>false</c>.</value>
		public bool IsEnoughLimitBreakMaterial
		{
			get
			{
				if(limit_break_info == null)
				{
					return false;
				}
				return limit_break_info.IsEnoughBreakMaterial;
			}
		}

		/// <summary>
		/// 限界突破が最大値かどうか.
		/// </summary>
		/// <value><c>true</c> if is limit break max; otherwise, <c>false</c>.</value>
		public bool IsLimitBreakMax
		{
			get{
				if(this.limitbreak_num >= this.limitbreak_max)
				{
					return true;
				}
				// Also counts as max when the break level cap already reaches level_max.
				if(this.level_limitbreak_max >= this.level_max){
					return true;
				}
				return false;
			}
		}
		
		/// <summary>
		/// 合成回数.
		/// </summary>
		/// <value>The mix count.</value>
		public int MixCount {
			get {
				return this.mix_count;
			}
		}
		
		/// <summary>
		/// モデルの大きさ(float).
		/// </summary>
		/// <value>The size of the model.</value>
		public float ModelSize {
			get {
				// model_size is stored in thousandths. Example: 1250 gives 1.25.
				return (this.model_size / 1000.0f);
			}
		}

		/// <summary>
		/// ミキシングの情報を更新する.
		/// </summary>
		/// <param name="data">Data.</param>
		public void UpdateMix(UnitData data)
		{
			if (data != null)
			{
				sell_price		= data.sell_price;
				sell_exchange	= data.sell_exchange;
				mix_count		= data.mix_count;
				mix_cost		= data.mix_cost;
				reset_price		= data.reset_price;
				reset_exchange	= data.reset_exchange;
				forget_cost		= data.forget_cost;
				add_hp			= data.add_hp;
				hp				= data.hp;

				if (data.slotArray != null && this.slotArray != null)
				{
					if ( data.slotArray.Length == this.slotArray.Length ){
						for (int i=0; i<this.slotArray.Length; i++)
						{
							// Slot references are shared with data, not cloned. Arrays of
							// different lengths leave the slots unchanged.
							this.slotArray[i] = data.slotArray[i];
						}
					}
				}
			}
		}

		/// <summary>
		/// 限界突破の情報を更新する.
		/// </summary>
		/// <param name="data">Data.</param>
		public void UpdateLimitBreak(UnitData data)
		{
			// Cached break material info is dropped because it matches the old
			// limitbreak_material_id.
			limit_break_info = null;
			this.level_max = data.level_max;
			this.level_limitbreak_max = data.level_limitbreak_max;
			this.level_limitbreak_next = data.level_limitbreak_next;
			this.limitbreak_num = data.limitbreak_num;
			this.limitbreak_max = data.limitbreak_max;
			this.limitbreak_material_id = data.limitbreak_material_id;
			this.exp = data.exp;
			this.exp_from = data.exp_from;
			this.exp_to = data.exp_to;
		}

		/// <summary>
		/// トレーニングの情報を更新する.
		/// </summary>
		/// <param name="data">Data.</param>
		public void UpdateTraining(ResultAfterUnitData data)
		{
			level				= data.level;
			exp					= data.exp;
			exp_from			= data.exp_from;
			exp_to				= data.exp_to;
			hp					= data.hp;
			add_hp				= data.add_hp;
			cost				= data.cost;
			str					= data.str;
			vit					= data.vit;
			agi					= data.agi;
			dex					= data.dex;
			sell_exchange		= data.sell_exchange;
			sell_price			= data.sell_price;
			mix_count			= data.mix_count;
			mix_cost			= data.mix_cost;
			reset_price			= data.reset_price;
			reset_exchange		= data.reset_exchange;
			forget_cost			= data.forget_cost;
			condition			= data.condition;
			condition_next_sec	= data.condition_next_sec;
			condtion_update_time= data.condtion_update_time;

			if (data.slotArray != null && this.slotArray != null)
			{
				if ( data.slotArray.Length == this.slotArray.Length ){
					for (int i = 0; i < this.slotArray.Length; i++)
					{
						this.slotArray[i] = data.slotArray[i];
					}
				}
			}
		}

		/// <summary>
		/// 限界突破できるかどうか.
		/// </summary>
		/// <returns><c>true</c>, if can limit break was checked, <c>false</c> otherwise.</returns>
		/// <param name="money">Money.</param>
		public bool CanLimitBreak(int money)
		{
			if(this.IsLimitBreakMax)
			{
				//限界突破済み
				return false;
			}

			if(!this.IsEnoughLimitBreakMaterial)
			{
				//素材不足
				return false;
			}

			// limit_break_info is non-null here, because IsEnoughLimitBreakMaterial returns false
			// when it is null.
			return (limit_break_info.gmoney_cost <= money);
		}

		/// <summary>
		/// ノーマルパッシブスキルのスロット数を返す.
		/// </summary>
		public int GetNormalPassiveSkillSlotNum()
		{
			if (slotArray == null)
			{
				return 0;
			}
			int ret = 0;
			foreach (SkillSlotData data in slotArray)
			{
				if (data == null) continue;
				if (data.IsSkill && data.SkillSlotType == AppDefine.ESkillSlotType.Property)
				{
					ret++;
				}
			}
			return ret;
		}

		/// <summary>
		/// スペシャルスロット取得.
		/// </summary>
		public SkillSlotData GetSpecialActiveSkillSlot()
		{
			return GetSkillSlotBySlotType(AppDefine.ESkillSlotType.Special);
		}

		/// <summary>
		/// ユニークパッシブスキルスロット取得.
		/// </summary>
		/// <returns>The unique passive skill slot.</returns>
		public SkillSlotData GetUniquePassiveSkillSlot()
		{
			return GetSkillSlotBySlotType(AppDefine.ESkillSlotType.UniqueProperty);
		}

		/// <summary>
		/// ノーマルパッシブスキルスロットリスト取得.
		/// </summary>
		/// <returns>The normal passive skill slot list.</returns>
		public System.Collections.Generic.List<SkillSlotData> GetNormalPassiveSkillSlotList()
		{
			return GetSkillSlotListByFunc(
				(SkillSlotData slot) =>
				{
					return (slot.SkillSlotType == AppDefine.ESkillSlotType.Property);
				}
			);
		}

		/// <summary>
		/// パッシブスキルスロットリスト取得.
		/// </summary>
		/// <returns>The normal passive skill slot list.</returns>
		public System.Collections.Generic.List<SkillSlotData> GetPassiveSkillSlotList()
		{
			return GetSkillSlotListByFunc(
				(SkillSlotData slot) =>
				{
					return (slot.SkillSlotType == AppDefine.ESkillSlotType.Property || slot.SkillSlotType == AppDefine.ESkillSlotType.UniqueProperty);
				}
			);
		}

		/// <summary>
		/// パッシブスキルスロットがすべて設定されているかどうか.
		/// </summary>
		public bool IsFullOfSkill()
		{
			// The threshold 3 matches MAX_PASSIVE_SKILL. Unique and normal passives count
			// together. A null slotArray makes the list null.
			return (GetPassiveSkillSlotList().Count >= 3);
		}

		/// <summary>
		/// 指定したスキルパネルの宇宙エフェクトレベルを取得する.
		/// </summary>
		/// <returns>The cosmic field effect.</returns>
		/// <param name="idx">Index.</param>
		public int GetCosmicFieldEffect(int idx)
		{
			if (panelArray == null || idx < 0 || idx >= panelArray.Length) {
				return 0;
			} else if (panelArray [idx] == null || panelArray [idx].param_data == null) {
				return 0;
			}

			int ret = 0;
			// Only SporeUp parameters add to the result. Other types are ignored.
			foreach (ParamData paramData in panelArray[idx].param_data) {
				switch (paramData.param_type) {
					case (int)AppDefine.EParamType.SporeUp:
						ret += paramData.param1;
						break;
					default:
						break;
				}
			}
			return ret;
		}



		//====================================================================
		// DSAから引っ張ってきた状態更新根本の処理
		//====================================================================
		public bool ShouldRequireNewCondition(int currentTime){
			if ( condition_next_sec <= 0 ){
				return false;
			}

			// Times are in the same units as condition_next_sec. A new condition is needed only
			// after the interval has passed, not when it is exactly equal.
			int interval = currentTime - condtion_update_time;
			return interval > condition_next_sec;
		}

		/// <summary>
		/// 状態量を最大にする.
		/// </summary>
		public void FullCondition(){
			condition = (int)AppDefine.EUnitCondition.Level5;
		}

		//======================================================================
		// ヘッダー
		//======================================================================
		public static string HEADER_RARITY
		{
			get { return ElveVia.TextData.GetText("Param", 300117); }
		}
		
		public static string HEADER_HP
		{
			get { return ElveVia.TextData.GetText("Param", 300116); }
		}
		
		public static string HEADER_MAX_HP
		{
			get { return ElveVia.TextData.GetText("Param", 300119); }
		}
		
		public static string HEADER_STR
		{
			get { return ElveVia.TextData.GetText("Param", 300102); }
		}
		
		public static string HEADER_VIT
		{
			get { return ElveVia.TextData.GetText("Param", 300103); }
		}
		
		public static string HEADER_DEX
		{
			get { return ElveVia.TextData.GetText("Param", 300105); }
		}
		
		public static string HEADER_AGI
		{
			get { return ElveVia.TextData.GetText("Param", 300104); }
		}
		
		public static string HEADER_LEVEL
		{
			get { return ElveVia.TextData.GetText("Param", 300100); }
		}
		
		public static string HEADER_COST
		{
			get { return ElveVia.TextData.GetText("Param", 300101); }
		}

		public static string HEADER_JOB
		{
			get { return ElveVia.TextData.GetText("Param", 300106); }
		}
		
		
		public static string HEADER_CONDITION
		{
			get { return ElveVia.TextData.GetText("Param", 300107); }
		}
		
		public static string HEADER_SEX
		{
			get { return ElveVia.TextData.GetText("Param", 300109); }
		}
		
		public static string HEADER_HOME
		{
			get { return ElveVia.TextData.GetText("Param", 300111); }
		}
		
		public static string HEADER_RACE
		{
			get { return ElveVia.TextData.GetText("Param", 300112); }
		}
		
		public static string HEADER_ILLUST
		{
			get { return ElveVia.TextData.GetText("Param", 300115); }
		}

		public static string HEADER_LIMITBREAK
		{
			get { return ElveVia.TextData.GetText("Param", 300118); }
		}
		
		public static string MAX_LEVEL_VALUE
		{
			get { return ElveVia.TextData.GetText("Param", 300108); }
		}

		public static string UNKNOWN_VALUE
		{
			get { return ElveVia.TextData.GetText("Param", 300002); }
		}


		//======================================================================
		// プライベート関数
		//======================================================================
		//====================================================================
		// データ検索
		//====================================================================
		/// <summary>
		/// スロットの種類からスキルスロットを取得する.
		/// </summary>
		/// <returns>The skill slot by slot type.</returns>
		/// <param name="type">Type.</param>
		private SkillSlotData GetSkillSlotBySlotType(AppDefine.ESkillSlotType type)
		{
			// Returns the first non-null slot of the given type, in array order.
			SkillSlotData ret = null;
			if ( this.slotArray == null ){
				return null;
			}

			foreach (SkillSlotData data in this.slotArray)
			{
				if (data == null) continue;
				if ( data.SkillSlotType == type )
				{
					return data;
				}
			}
			return ret;
		}

		/// <summary>
		/// ジェネリックデリゲートによるスキルスロット検索.
		/// </summary>
		/// <returns>The skill slot list by func.</returns>
		/// <param name="func">Func.</param>
		private System.Collections.Generic.List<SkillSlotData> GetSkillSlotListByFunc(System.Func<SkillSlotData, bool> func)
		{
			System.Collections.Generic.List<SkillSlotData> ret = new System.Collections.Generic.List<SkillSlotData>();
			if ( this.slotArray == null ){
				// Returns null, not an empty list, when slotArray is null. Callers calling .Count
				// must expect this.
				return null;
			}

			foreach (SkillSlotData data in this.slotArray)
			{
				if (data == null) continue;
				if (data.IsSkill && func(data))
				{
					ret.Add(data);
				}
			}
			// Sorted by slot type and then number, so callers get a stable order.
			ret.Sort(SkillSlotData.SortByType);
			return ret;
		}

		/// <summary>
		/// 任意のスキルスロットを削除する.
		/// </summary>
		public void RemoveSkillSlot(SkillSlotData skillSlot){
			if ( slotArray == null ){
				return;
			}

			for (int i=0; i<slotArray.Length; i++){
				// Reference comparison clears only this exact instance, even when other slots have
				// equal values.
				if (slotArray[i] == skillSlot ){	//ここはEquals使用不可
					slotArray[i] = null;
				}
			}
		}

		//====================================================================
		// ヘルパー
		//====================================================================
		/// <summary>
		/// ヘルパーデータの作成.
		/// </summary>
		/// <returns>The helper data.</returns>
		public static UnitData CreateHelperData()
		{
			UnitData unit = new UnitData
			{
				unit_id = -1,
				level = 0
			};
			return unit;
		}

		/// <summary>
		/// ヘルパーデータをコピー.
		/// </summary>
		/// <returns>The helper copy data.</returns>
		/// <param name="unit">Unit.</param>
		public static UnitData CreateHelperCopyData(UnitData unit)
		{
			if ( unit == null ){
				return UnitData.CreateHelperData();
			}

			UnitData tmp = new UnitData ();
			// The copy is marked as a helper while keeping the stats. Fields not listed here keep
			// constructor defaults.
			tmp.unit_id = -1;
			tmp.name = unit.name;
			tmp.short_name = unit.short_name;
			tmp.item_id = unit.item_id;
			tmp.character_id = unit.character_id;
			tmp.job = unit.job;
			tmp.race = unit.race;
			tmp.level_max = unit.level_max;
			tmp.level_limitbreak_max = unit.level_limitbreak_max;
			tmp.level_limitbreak_next = unit.level_limitbreak_next;
			tmp.limitbreak_num = unit.limitbreak_num;
			tmp.limitbreak_max = unit.limitbreak_max;
			tmp.limitbreak_material_id = unit.limitbreak_material_id;
			tmp.level = unit.level;
			tmp.exp = unit.exp;
			tmp.exp_from = unit.exp_from;
			tmp.exp_to = unit.exp_to;
			tmp.hp = unit.hp;
			tmp.add_hp = unit.add_hp;
			tmp.cost = unit.cost;
			tmp.str = unit.str;
			tmp.vit = unit.vit;
			tmp.agi = unit.agi;
			tmp.dex = unit.dex;
			tmp.sell_exchange = unit.sell_exchange;
			tmp.sell_price = unit.sell_price;
			tmp.mix_count = unit.mix_count;
			tmp.mix_cost = unit.mix_cost;
			tmp.reset_price = unit.reset_price;
			tmp.reset_exchange = unit.reset_exchange;
			tmp.forget_cost = unit.forget_cost;
			tmp.resource = unit.resource;
			tmp.rarity = unit.rarity;
			tmp.condition = unit.condition;
			tmp.condition_next_sec = unit.condition_next_sec;
			tmp.condtion_update_time = unit.condtion_update_time;
			if ( unit.slotArray != null ){
				tmp.slotArray = new SkillSlotData[unit.slotArray.Length];
			}
			tmp.is_friend_unit = unit.is_friend_unit;
			tmp.is_buff_unit = unit.is_buff_unit;
			
			if (tmp.slotArray != null && unit.slotArray != null)
			{
				if ( tmp.slotArray.Length == unit.slotArray.Length ){
					for (int i = 0; i < unit.slotArray.Length; i++)
					{
						// Slot objects are shared with the source unit, so changing a copied slot
						// also changes the original.
						tmp.slotArray[i] = unit.slotArray[i];
					}
				}
			}
			return tmp;
		}
	}
}
