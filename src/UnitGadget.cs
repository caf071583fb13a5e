// カードのプレハブにつけるスクリプト

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ElveVia;
using Cosmicball;

/// <summary>
/// Drives one card prefab in one of several display modes, chosen by m_Behavior. Awake builds a
/// table of setter methods indexed by Behavior. OnEnable, SetData, RewardSetData and
/// SetGroupIconFlag all go through that table to fill the serialized widget group for the current
/// mode from m_UnitData. m_PreUnitData remembers the unit whose texture was last loaded, so Icon,
/// Status and Team can skip reloading when the resource is unchanged. Team mode also uses the
/// buttons registered through ReceiveLinkPrefab, the page cycling driven by DispMode, and a pool of
/// chaos field labels in m_CFList. Button clicks call the decide and cancel callbacks with m_Number
/// and m_UnitData.
/// </summary>
public class UnitGadget : CMNBehaviour
{
    /////////////////////////////////////////////////////////////////////////////////
    //  システム内で使用
    /////////////////////////////////////////////////////////////////////////////////
    // 表示モード
    public enum Behavior
    {
	    /// <summary>
	    /// Zero means no mode; OnEnable returns early for it, and Awake registers no setter at this
	    /// index.
	    /// </summary>
	    None    = 0,
	    Icon,       // アイコン
	    Status,     // ステータス
	    Profile,    // プロフィール
	    Team,       // チーム
	    RewardIcon, // 報酬アイコン
	    GachaIcon,  // ガシャアイコン
	    Stamp,      // スタンプ
	    /// <summary>
	    /// Sets the length of the setter table built in Awake, so it is not itself a valid index;
	    /// OnEnable skips it.
	    /// </summary>
	    Max
    }
    /// <summary>
    /// Pages of the Team status area. GetNextDispMode cycles 1→2→3→4→1, so Price can only be
    /// reached through SetDispMode. No member uses the value 5.
    /// </summary>
    public enum DispMode
    {
	    Param1 = 1,
	    Param2,
	    Param3,
	    Skill,

        Price = 6,
    }

    /// <summary>
    /// Bit flags combined with |. IconSetting tests each one with (m_IconFlag &amp; flag) == flag,
    /// so any combination can be passed at once.
    /// </summary>
    public enum EGroupIconFlag {
        Nothing = 0x0,
		Rarity = 1 << 0,
		Level = 1 << 1,
		Cost = 1 << 2,
		Condition = 1 << 3,
		Job = 1 << 4,
		New = 1 << 5,
		Favorite = 1 << 6,
		Captain = 1 << 7,
        SortParam = 1 << 8,
		// 以下は呼び出し側が指定するが、このガジェットに表示部品がないため何も表示しない
		Element = 1 << 9,
		NoViewInfoFlag = 1 << 10,
		SKILL_GROUP = 1 << 11,
		AWAKE_GROUP = 1 << 12,
		STAR_GROUP = 1 << 13,
		HUNTING = 1 << 14,
		Range = 1 << 15,
		YellowLine = 1 << 16,
		RedLine = 1 << 17,
		LimitBreak_Level = 1 << 18,
		Skill_Level = 1 << 19,
		SkillAwake = 1 << 20,
		CountryFlag = 1 << 21,
	};

    /////////////////////////////////////////////////////////////////////////////////
    //  システム内で使用
    /////////////////////////////////////////////////////////////////////////////////

    /////////////////////////////////////////////////////////////////////////////////
    //  Unity Editorで設定する変数
    /////////////////////////////////////////////////////////////////////////////////

    [DisplayName("動作モード")]
    [SerializeField]
    private Behavior m_Behavior;
    
    [DisplayName("アイコン")]
    [ShowIfProperty("m_Behavior", Behavior.Icon)]
    [SerializeField]
    private GroupIcon m_Icon;
    /// <summary>
    /// As a struct, its property setters change m_Icon in place only because IconSetting calls them
    /// on the field itself. The AfterSetting callback receives a boxed copy.
    /// </summary>
    [Serializable]
    public struct GroupIcon {
        [DisplayName("画像")]               public DWLoadTexture texUnit;
        [DisplayName("レアリティ")]         public UISprite rarity;
        [DisplayName("レベル")]             public GroupLabel groupLevel;
        [DisplayName("コスト")]             public GroupLabel groupCost;
        [DisplayName("コンディション")]     public UISprite spriteCondition;
        [DisplayName("職種(バトルタイプ)")] public UISprite spriteJob;
        [DisplayName("New")]                public GameObject objNew;
        [DisplayName("お気に入りアイコン")]public GameObject favoriteIcon;
        [DisplayName("キャプテンアイコン")]public GameObject captainIcon;

        /// <summary>
        /// The assigned value is ignored, so every assignment hides the condition sprite and its
        /// GameObject, whatever string IconSetting passes.
        /// </summary>
        public string Condition {
            set {
                // コンディションのアイコンは非表示にする
                if (spriteCondition != null) {
                    spriteCondition.enabled = false;
                    spriteCondition.gameObject.SafeActive(false);
                }
            }
        }
        /// <summary>
        /// Null or empty hides the job sprite and leaves its old sprite name in place. Any other
        /// string shows the sprite under that name. Nothing happens when spriteJob is not assigned.
        /// </summary>
        public string Job {
            set {
                if(spriteJob != null) {
                    if(string.IsNullOrEmpty(value)) {
                        spriteJob.enabled = false;
                    } else {
                        spriteJob.enabled = true;
                        spriteJob.spriteName = value;
                    }
                }
            }
        }
        /// <summary>
        /// Backing field for IsNew. It lives inside m_Icon, so it persists between IconSetting
        /// calls.
        /// </summary>
        private bool isNew;
        public bool IsNew {
            get {return isNew;}
            set {
                isNew = value;
                objNew.SafeActive( isNew );
            }
        }
    }

    [DisplayName("ステータス")]
    [ShowIfProperty("m_Behavior", Behavior.Status)]
    [SerializeField]
    private GroupStatus m_Status;
    /// <summary>
    /// Widgets filled by StatusSetting. SetPickup and OnFavoriteChange also touch the pickup labels
    /// and the favorite mark directly.
    /// </summary>
    [Serializable]
    public struct GroupStatus {
        [DisplayName("画像")]           public DWLoadTexture texUnit;
        [DisplayName("名前")]           public CMNUILabel name;
        [DisplayName("レアリティ")]     public UISprite rarity;
        [DisplayName("経験値ゲージ")]   public ExpGauge gaugeExp;
        [DisplayName("職種(バトルタイプ)")] public GroupLabel groupJob;
        [DisplayName("職種（バトルタイプ）sprite")] public UISprite spriteJob;
        [DisplayName("レベル")]         public GroupLabel groupLevel;
        [DisplayName("コスト")]         public GroupLabel groupCost;
        [DisplayName("HP")]             public GroupLabel groupHP;
        [DisplayName("STR")]            public GroupLabel groupSTR;
        [DisplayName("AGI")]            public GroupLabel groupAGI;
        [DisplayName("VIT")]            public GroupLabel groupVIT;
        [DisplayName("DEX")]            public GroupLabel groupDEX;
        [DisplayName("コンディション")]     public GroupLabel groupCondition;
        [DisplayName("コンディション(マーク)")] public UISprite spriteCondition;
        [DisplayName("お気に入りマーク")]   public GameObject favoriteObject;
        [DisplayName("限界突破タイトル")]   public CMNUILabel limitBreakTitle;
        [DisplayName("限界突破回数用Grid")]public CMNUIGrid limitBreakGrid;
        /// <summary>
        /// Hidden by StatusSetting, which fills it with "(+n)" only when add_hp is positive.
        /// SetPickup then shows it and colors it.
        /// </summary>
        [DisplayName("強調表示用のHP")] public CMNUILabel pickupHp;
        [DisplayName("強調表示用のレベル")] public CMNUILabel pickupLevel;
        [DisplayName("キャプテンマーク")]   public GameObject captainObject;
        [DisplayName("フレンドオブジェクト")]   public GameObject friendObject;
        [DisplayName("フレンドの応援メッセージ")]   public CMNUILabel friendCheerLabel;
        /// <summary>
        /// StatusSetting applies this color to the HP and STR/AGI/VIT/DEX values when the unit has
        /// is_buff_unit set; otherwise it uses white.
        /// </summary>
        [DisplayName("ステータス強調色(バフ)")]   public Color32 friendBuffColor;
    }

    [DisplayName("プロフィール")]
    [ShowIfProperty("m_Behavior", Behavior.Profile)]
    [SerializeField]
    private GroupProfile m_Profile;
    /// <summary>
    /// Widgets filled by ProfileSetting. That method writes the texture, sex, home, race,
    /// description and author, but not the name label.
    /// </summary>
    [Serializable]
    public struct GroupProfile {
        [DisplayName("画像")]                   public DWLoadTexture texUnit;
        [DisplayName("名前")]                   public CMNUILabel name;
        [DisplayName("性別")]                   public GroupLabel groupSex;
        [DisplayName("所属")]                   public GroupLabel groupHome;
        [DisplayName("種族")]                   public GroupLabel groupRace;
        [DisplayName("説明")]                   public CMNUILabel labelDescription;
        [DisplayName("イラストレータ名")]       public CMNUILabel labelAuthor;
    }

    [DisplayName("チーム")]
    [ShowIfProperty("m_Behavior", Behavior.Team)]
    [SerializeField]
    private GroupTeam m_Team;
    /// <summary>
    /// Widgets for Team mode. objStatus holds six page objects (Param1–3, Skill, CF and Price), and
    /// ChangeDispMode shows one of them. dispMode and maxEnable persist between calls.
    /// </summary>
    [Serializable]
    public struct GroupTeam
    {
        [DisplayName("画像")] public DWLoadTexture texUnit;
        [DisplayName("お気に入りアイコン")]public GameObject favoriteIcon;
        [DisplayName("チーム番号表示用のオブジェクト")]public GameObject objTeamIcon;
        [DisplayName("チーム番号")]public CMNUILabel labelTeamNumber;
        [DisplayName("限界突破回数用Grid")]public CMNUIGrid limitBreakGrid;
        // ブランク時に表示するオブジェクト
        [DisplayName("ブランク")]
		public GameObject objBlank;

		// ステータスの親オブジェクト
		[DisplayName("ステータス")]
		public GameObject objStatus;

		// パラメータ1
		[BeginGroup("パラメータ1")]
		[DisplayName("パラメータ1")]
		public GameObject objParam1;
		// レアリティ
		[DisplayName("レアリティ")]
		public GroupLabel groupRarity;
		// レアリティアイコン
		[DisplayName("レアリティアイコン")]
		public UISprite spriteRarity;
		// 名前
		[DisplayName("名前")]
		public GroupLabel groupName;
		// コスト
		[DisplayName("コスト")]
		public GroupLabel groupCost;
		// 職種(バトルタイプ)
		[DisplayName("職種(バトルタイプ)")]
		public UISprite spriteJob;
        // 職種(バトルタイプ)
        [EndGroup, DisplayName("職種(バトルタイプ)名")]
		public GroupLabel groupJob;

		// パラメータ2
		[BeginGroup("パラメータ2")]
		[DisplayName("パラメータ2")]
		public GameObject objParam2;
		// コンディション
		[DisplayName("コンディション")]
		public UISprite spriteCondition;
		[DisplayName("コンディション名")]
		public GroupLabel groupCondition;
		// レベル
		[DisplayName("レベル")]
		public GroupLabel groupLevel;
		// HP
		[DisplayName("HP")]
		public GroupLabel groupHP;
		[EndGroup]
		[DisplayName("限界突破グループ")]
		//限界突破[覚醒x戦士レベル]
		public GroupLabel groupLimitBreakTitle;

		// パラメータ3
		[BeginGroup("パラメータ3")]
		[DisplayName("パラメータ3")]
		public GameObject objParam3;
		// STR
		[DisplayName("STR")]
		public GroupLabel groupSTR;
		// AGI
		[DisplayName("AGI")]
		public GroupLabel groupAGI;
		// VIT
		[DisplayName("VIT")]
		public GroupLabel groupVIT;
		// DEX
		[EndGroup, DisplayName("DEX")]
		public GroupLabel groupDEX;

		// スキル
		[DisplayName("スキル")]
		[BeginGroup("スキル")]
		public GameObject objSkill;
		// スキル
		[EndGroup, DisplayName("スキル")]
		public SkillGadget[] skillArray;

        // 売却価格
		[DisplayName("売却価格")]
		[BeginGroup("売却価格")]
		public GameObject objPrice;
		// タイトル文
		[DisplayName("タイトル文")]
		public GroupLabel groupPriceTitle;
		// マニー
		[DisplayName("マニー")]
		public GroupLabel groupPriceMoney;
		// ソウル
		[DisplayName("ソウル")]
		[EndGroup]
		public GroupLabel groupPriceSoul;

		// カオスフィールド
		[BeginGroup("CF")]
		[DisplayName("CF")]
		public GameObject objField;
		[DisplayName("効果親")]
		public GameObject objEffectParent;
		[DisplayName("効果")]
		public UILabelChanger uiEffect;
		/// <summary>
		/// Spacing of the 3×3 chaos field layout in TeamSetting: x is the column step and y the row
		/// step.
		/// </summary>
		[DisplayName("サイズ")]
		public Vector2 size;
		/// <summary>
		/// Page currently shown. Awake sets it to Param1, and SetDispMode and ChangeDispMode
		/// overwrite it.
		/// </summary>
		[EndGroup]
		public DispMode dispMode;

		/// <summary>
		/// Not serialized, so it starts false and only SetDispMode sets it. It controls the
		/// "level/cap" text and the limit break title in TeamSetting.
		/// </summary>
		[System.NonSerialized]
        public bool maxEnable;

        /// <summary>
        /// Called from Awake so every Team gadget opens on the first parameter page, whatever the
        /// prefab holds.
        /// </summary>
        public void Init()
        {
            dispMode = DispMode.Param1;
        }
        /// <summary>
        /// The assigned value is ignored; any assignment only disables the condition sprite.
        /// </summary>
        public string Condition
        {
            set
            {
                if (spriteCondition != null) spriteCondition.enabled = false;
            }
        }
        /// <summary>
        /// The value is ignored; any assignment hides the condition name group.
        /// </summary>
        public string ConditionName
        {
            set
            {
                groupCondition.gameObject.SafeActive(false);
            }
        }
        /// <summary>
        /// Same rule as the icon's Job: null or empty disables the sprite, any other string enables
        /// it under that sprite name.
        /// </summary>
        public string Job
        {
            set
            {
                if (spriteJob != null)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        spriteJob.enabled = false;
                    }
                    else
                    {
                        spriteJob.enabled = true;
                        spriteJob.spriteName = value;
                    }
                }
            }
        }
        /// <summary>
        /// Writes the job name under the job header into the groupJob label.
        /// </summary>
        public string JobName
        {
            set
            {
                groupJob.SafeSetData(UnitData.HEADER_JOB, value);
            }
        }

		/// <summary>
		/// Does nothing unless objStatus is active in the hierarchy. For that reason TeamSetting
		/// activates objStatus before calling this. A dispMode with no case below, such as 0 or 5,
		/// leaves the pages as they are.
		/// </summary>
		public void ChangeDispMode()
		{
			if (objStatus != null && objStatus.activeInHierarchy)
			{
                // Array order fixes the indexes used below: 0 Param1, 1 Param2, 2 Param3, 3 Skill,
                // 4 CF, 5 Price. No case selects index 4.
                var selector = ActiveGameObjectSelector.Create(
                    new GameObject[]{
                        objParam1, 
                        objParam2, 
                        objParam3, 
                        objSkill,
                        objField,
                        objPrice,
                    }
                );
				switch (dispMode)
				{
					case DispMode.Param1:
                        texUnit.Enable();
                        selector.SetActiveIndex(0);
						break;
					case DispMode.Param2:
                        texUnit.Enable();
                        selector.SetActiveIndex(1);
						break;
					case DispMode.Param3:
                        texUnit.Enable();
                        selector.SetActiveIndex(2);
						break;
					case DispMode.Skill:
                        // The Skill page is the only one that disables the unit texture. Each
                        // other page enables it again.
                        texUnit.Disable();
                        selector.SetActiveIndex(3);
						break;
                    // Price has enum value 6 but maps to selector index 5, the last entry of the
                    // array above.
                    case DispMode.Price:
                        texUnit.Enable();
                        selector.SetActiveIndex(5);
                        break;
				}
			}
		}
    }

    [DisplayName("報酬アイコン")]
    [ShowIfProperty("m_Behavior", Behavior.RewardIcon)]
    [SerializeField]
    private GroupRewardIcon m_RewardIcon;
    /// <summary>
    /// Widgets filled by RewardIconSetting. Only texture, level, cost and job are used.
    /// </summary>
    [Serializable]
    public struct GroupRewardIcon {
        [DisplayName("画像")]               public DWLoadTexture texUnit;
        [DisplayName("レベル")]             public GroupLabel groupLevel;
        [DisplayName("コスト")]             public GroupLabel groupCost;
        [DisplayName("職種(バトルタイプ)")] public UISprite spriteJob;

        public string Job {
            set {
                if(spriteJob != null) {
                    if(string.IsNullOrEmpty(value)) {
                        spriteJob.enabled = false;
                    } else {
                        spriteJob.enabled = true;
                        spriteJob.spriteName = value;
                    }
                }
            }
        }
    }

    [DisplayName("ガシャアイコン")]
    [ShowIfProperty("m_Behavior", Behavior.GachaIcon)]
    [SerializeField]
    private GroupGachaIcon m_GachaIcon;
    /// <summary>
    /// Widgets filled by GachaIconSetting: texture, rarity name and unit name.
    /// </summary>
    [Serializable]
    public struct GroupGachaIcon {
        [DisplayName("画像")]   public DWLoadTexture texUnit;
        [DisplayName("名前")]   public CMNUILabel name;
        [DisplayName("レアリティ")] public CMNUILabel rarity;
    }

    [DisplayName("スタンプ詳細")]
    [ShowIfProperty("m_Behavior", Behavior.Stamp)]
    [SerializeField]
    private Stamp m_Stamp;
    /// <summary>
    /// Widgets filled by StampIconSetting: texture, rarity, name, cost and job name.
    /// </summary>
    [Serializable]
    public struct Stamp {
        [DisplayName("画像")]               public DWLoadTexture texUnit;
        [DisplayName("名前")]               public CMNUILabel name;
        [DisplayName("レアリティ")]         public CMNUILabel rarity;
        [DisplayName("職種(バトルタイプ)")] public GroupLabel job;
        [DisplayName("コスト")]             public GroupLabel groupCost;
    }
    
    /// <summary>
    /// Identifier passed back as the first argument of the decide and cancel callbacks. It is only
    /// stored here; callers set it through Number.
    /// </summary>
    private int         m_Number;
    public int Number 	{	get { return m_Number; } 	set { m_Number = value;  } 	}
    
    /////////////////////////////////////////////////////////////////////////////////
    //  システム内で使用
    /////////////////////////////////////////////////////////////////////////////////
    
    
	private UnitData    m_UnitData;
    /// <summary>
    /// Last unit whose texture was loaded, shared by Icon, Status and Team. A new load is skipped
    /// when its resource string equals the new unit's. Only IconSetting's empty branch clears it.
    /// </summary>
    private UnitData    m_PreUnitData;

	/// <summary>
	/// Write-only hook. IconSetting, TeamSetting and RewardIconSetting call it at the end, passing
	/// a boxed copy of their group struct, including when no unit is set.
	/// </summary>
	public Action<object> AfterSetting { set { m_FuncAfterSetting = value; } }

    public UnitData GetUnitData()
    {
        return m_UnitData;
    }

    // ステータス強調表示
    public void SetPickup(bool level, bool hp, float param, Color pickupCol)
    {
        // Needs both pickup labels; with either one unassigned the call does nothing.
        if (m_Status.pickupHp == null || m_Status.pickupLevel == null)
        {
            return;
        }
        // Base color for the HP label, where the level label starts from white.
        Color storyCol = new Color(1.0f, 0.8f, 0.0f, 1.0f);
        m_Status.pickupLevel.enabled = level;
        m_Status.pickupHp.enabled = hp;
        // param blends from the base color (0) to pickupCol (1); Vector4.Lerp clamps it to that
        // range. Example: white to red at 0.5 gives (1, 0.5, 0.5, 1).
        m_Status.pickupLevel.color = Vector4.Lerp(Color.white, pickupCol, param);
        m_Status.pickupHp.color = Vector4.Lerp(storyCol, pickupCol, param);
    }

	#region システム内で使用
    	
	
	
	// カオスフィールド込み操作ボタンを格納するハッシュテーブル
	private Hashtable           m_BtnObj            = new Hashtable();
	// 表示タイプ毎の動作定義
	private Action[]            m_FuncBehavior;
	// リスト
	private List<UILabelChanger> m_CFList;

	// 動作を登録しておくデリゲートのポインタ
	private Action<int, UnitData> m_FuncButtonDecide;
	/// <summary>
	/// Stored by SetData. OnClickButtonDel invokes it, and TeamSetting shows "ButtonDel" only when
	/// it is set.
	/// </summary>
	private Action<int, UnitData> m_FuncButtonCancel;
	private Action<object>      m_FuncAfterSetting;
	
	/// <summary>
	/// Only IconSetting reads it. Awake sets the default and SetGroupIconFlag replaces it.
	/// </summary>
	private EGroupIconFlag m_IconFlag;
	
	#endregion システム内で使用

	#region システム内で使用
	
	/// <summary>
	/// Buttons are keyed by GameObject name, so a later button with the same name replaces the
	/// earlier entry. TeamSetting looks up "ButtonEdit" and "ButtonDel" by these names.
	/// </summary>
	public void ReceiveLinkPrefab( LinkPrefab.SendParam param )
	{
		m_BtnObj[ param.gmo.name ] = param.gmo;
	}

    // 限界突破回数
    private List<LimitBreakTimesIcon> m_LimitBreakIconList;
    // プレハブ解決後にコンポーネントを取得する
    public void ReceiveLinkPrefab_LimitBreakIcon(LinkPrefab.SendParam param)
    {
        // Collects the limit break icons into m_LimitBreakIconList. LimitBreakIconList walks that
        // list by index, so its order decides which icon stands for which count.
        param.SetComponentToList(ref m_LimitBreakIconList);
    }

	/// <summary>
	/// Builds the setter table indexed by Behavior. The None slot stays null, which is why the
	/// dispatchers check each entry for null before calling it.
	/// </summary>
	public void Awake()
	{
		m_FuncBehavior = new System.Action[(int)Behavior.Max];
		m_FuncBehavior[(int)Behavior.Icon] = IconSetting;
		m_FuncBehavior[(int)Behavior.Status] = StatusSetting;
		m_FuncBehavior[(int)Behavior.Profile] = ProfileSetting;
		m_FuncBehavior[(int)Behavior.Team] = TeamSetting;
		m_FuncBehavior[(int)Behavior.RewardIcon] = RewardIconSetting;
		m_FuncBehavior[(int)Behavior.GachaIcon] = GachaIconSetting;
		m_FuncBehavior[(int)Behavior.Stamp] = StampIconSetting;

        m_Team.Init();

        // Default flags: Rarity|Level|Cost|Job|Captain = 1+2+4+16+128 = 151. Condition, New and
        // Favorite are off until SetGroupIconFlag is called.
        m_IconFlag = EGroupIconFlag.Rarity | EGroupIconFlag.Level | EGroupIconFlag.Cost | EGroupIconFlag.Job | EGroupIconFlag.Captain;

        // The template label is element 0 of the pool, so the first chaos field effect reuses it
        // and CreateCF clones are appended after it.
        m_CFList = new List<UILabelChanger>();
        m_CFList.Add(m_Team.uiEffect);
    }

	/// <summary>
	/// Re-renders the current mode every time the object becomes active, using whatever m_UnitData
	/// holds at that moment.
	/// </summary>
	public void OnEnable()
	{
		// Max equals the table length, so indexing with it would throw; None has no setter.
		if (m_Behavior == 0 || m_Behavior == Behavior.Max)
		{
			return;
		}
		if (m_FuncBehavior != null && m_FuncBehavior[(int) m_Behavior] != null) { m_FuncBehavior[(int) m_Behavior](); }
	}

	public void Enable()
	{
		gameObject.SetActive(true);
	}

	/// <summary>
	/// An empty key activates every registered button. Otherwise the Hashtable returns null for an
	/// unknown key, and that null is passed on.
	/// </summary>
	public void EnableButton(string key = "")
	{
		if (string.IsNullOrEmpty(key))
		{
            foreach (GameObject val in m_BtnObj.Values)
            {
                val.SafeActive(true);
            }
            return;
		}
		GameObject obj = m_BtnObj[key] as GameObject;
		obj.SafeActive(true);
	}
	
	/// <summary>
	/// Deactivates this whole gadget, which also stops OnEnable from running until Enable is called
	/// again.
	/// </summary>
	public void Disable()
	{
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Mirror of EnableButton. TeamSetting calls it with no key to hide every button before showing
	/// only the ones whose callbacks are set.
	/// </summary>
	public void DisableButton(string key = "")
	{
		if(string.IsNullOrEmpty(key))
		{
            foreach (GameObject val in m_BtnObj.Values)
            {
                val.SafeActive(false);
            }
            return;
		}
		GameObject obj = m_BtnObj[key] as GameObject;
		obj.SafeActive(false);
	}

	// 表示モードを外部からセットできる
	public void RewardSetData(ItemData data)
	{
        // ItemDataを壊れないようにUnitDataにインスタンス化します。
		m_UnitData = new UnitData();
		// Only resource, level and rarity are copied. Every other field the setters read comes
		// from the freshly constructed UnitData.
		m_UnitData.resource = data.resource;
		m_UnitData.level = data.level;
		m_UnitData.rarity = data.rarity;
		// Calls the setter with no null check, so Awake must have run and m_Behavior must be a
		// mode with a registered setter.
		m_FuncBehavior[(int)m_Behavior].Invoke();
	}

    /// <summary>
    /// The flag is always stored. It is applied immediately only when a unit is set and the object
    /// is active; otherwise the next OnEnable or SetData applies it.
    /// </summary>
    public void SetGroupIconFlag(EGroupIconFlag flag)
    {
        m_IconFlag = flag;
        if (m_UnitData == null || !this.gameObject.activeInHierarchy)
        {
            return;
        }
        // Re-runs the setter for the current mode, whichever it is, although only IconSetting
        // reads the flag.
        if (m_FuncBehavior != null && m_FuncBehavior[(int)m_Behavior] != null) { m_FuncBehavior[(int)m_Behavior](); }
    }

	// 表示の動作を外部からセットできる
	public void SetData(object data = null, Action<int, UnitData> decide = null, Action<int, UnitData> cancel = null, bool colliderEnabled = false)
	{
		// Keeps the current m_Behavior and forwards all arguments to the full overload.
		SetData(m_Behavior, data, decide, cancel, colliderEnabled);
	}
	/// <summary>
	/// Callbacks are stored before the setter runs, so TeamSetting sees them when it decides which
	/// buttons to show.
	/// </summary>
	public void SetData(Behavior behavior, object data, Action<int, UnitData> decide = null, Action<int, UnitData> cancel = null, bool colliderEnabled = false)
	{
		m_FuncButtonDecide = decide;
		m_FuncButtonCancel = cancel;
		// 動作を登録
		if (data != null)
		{
			// GetType() equality matches the exact runtime type only. A type not listed here,
			// including a subclass of UnitData, falls into the final branch.
			if (data.GetType() == typeof(UnitData))
			{
				m_UnitData = data as UnitData;
            }
            else if (data.GetType() == typeof(BattleUnitParamData))
            {
                m_UnitData = data as UnitData;
            }
            else if (data.GetType() == typeof(ResultItemData))
            {
                m_UnitData = data as UnitData;
            }
			else if (data.GetType() == typeof(PresentAttachmentData))
			{
				m_UnitData = data as UnitData;
			}
			else
			{
				// The explicit cast throws InvalidCastException when data is not an ItemData.
				ItemData itemData = (ItemData)data;
                m_UnitData = new UnitData();
				m_UnitData.resource = itemData.resource;
				m_UnitData.level = itemData.level;
				m_UnitData.rarity = itemData.rarity;
			}
		}
		else
		{
			// A null argument clears the unit, so each setter takes its empty branch: unknown
			// values, a blank slot, or no change.
			m_UnitData = null;
		}
		// Without the includeInactive argument, only colliders on active children are found.
		// Colliders under inactive children keep their previous state.
		BoxCollider[] cols = GetComponentsInChildren<BoxCollider>();
		if (cols != null)
		{
			foreach (BoxCollider col in cols)
			{
				if (col != null) col.enabled = colliderEnabled;
			}
		}
		// The mode is switched only after data and colliders are set, so the setter that runs is
		// the one for the requested behavior.
		m_Behavior = behavior;
		if (m_FuncBehavior != null && m_FuncBehavior[(int)m_Behavior] != null) { m_FuncBehavior[(int)m_Behavior](); }
	}
	
	/// <summary>
	/// Fills m_Icon. Level, rarity, cost and job appear only when their flag is set and item_id is
	/// positive. Condition, New, Favorite and Captain depend on their flag alone.
	/// </summary>
	private void IconSetting()
	{
		if (m_UnitData != null)
		{
			if (m_Icon.texUnit != null)
			{
                // Reloads the texture when nothing was loaded, when the resource changed, or when
                // IsTextureOk reports false.
                if (m_PreUnitData == null || m_PreUnitData.resource != m_UnitData.resource || m_Icon.texUnit.IsTextureOk() == false)
                {
                    // An empty resource hides the texture object, but ChangeTexture is still
                    // called with the path built from it.
                    m_Icon.texUnit.gameObject.SafeActive(!string.IsNullOrEmpty(m_UnitData.resource));
                    m_Icon.texUnit.ChangeTexture(AppUtil.GetPathCharaTexture(m_UnitData.resource, AppDefine.ECharaTextureType.eFIconL));
                    m_PreUnitData = m_UnitData;
                }
			}

            // Example with the default flags 151: 151 & 2 = 2, so the level is shown if item_id is
            // positive.
            if((m_IconFlag & EGroupIconFlag.Level) == EGroupIconFlag.Level && m_UnitData.item_id > 0)
            {
                m_Icon.groupLevel.Enable();
			    DispLevel(m_Icon.groupLevel, m_UnitData);
            }
            else
            {
                m_Icon.groupLevel.Disable();
            }
			if (m_Icon.rarity != null)
			{
                if ((m_IconFlag & EGroupIconFlag.Rarity) == EGroupIconFlag.Rarity && m_UnitData.item_id > 0)
                {
                    m_Icon.rarity.gameObject.SafeActive(true);
				    m_Icon.rarity.spriteName = m_UnitData.RaritySpriteName;
                }
                else
                {
                    m_Icon.rarity.gameObject.SafeActive(false);
                }
            }
            if ((m_IconFlag & EGroupIconFlag.Cost) == EGroupIconFlag.Cost && m_UnitData.item_id > 0)
            {
                m_Icon.groupCost.Enable();
                m_Icon.groupCost.SafeSetData(UnitData.HEADER_COST, m_UnitData.cost);
            }
            else
            {
                m_Icon.groupCost.Disable();
            }
            // Both branches end up hiding the condition sprite, because the Condition setter
            // ignores its value.
            if ((m_IconFlag & EGroupIconFlag.Condition) == EGroupIconFlag.Condition)
            {
                m_Icon.Condition = m_UnitData.ConditionSpriteName;
            }
            else
            {
                m_Icon.Condition = string.Empty;
            }
            if ((m_IconFlag & EGroupIconFlag.Job) == EGroupIconFlag.Job && m_UnitData.item_id > 0)
            {
                m_Icon.Job = m_UnitData.JobSpriteName;
            }
            else
            {
                m_Icon.Job = string.Empty;
            }
            if ((m_IconFlag & EGroupIconFlag.New) == EGroupIconFlag.New)
            {
                m_Icon.IsNew = m_UnitData.isNew;
            }
            else
            {
                m_Icon.IsNew = false;
            }
            if ((m_IconFlag & EGroupIconFlag.Favorite) == EGroupIconFlag.Favorite)
            {
                m_Icon.favoriteIcon.SafeActive(m_UnitData.protect);
            }
            else
            {
                m_Icon.favoriteIcon.SafeActive(false);
            }
            if ((m_IconFlag & EGroupIconFlag.Captain) == EGroupIconFlag.Captain)
            {
                // Shown only when the flag is set and the unit's is_club_avatar is true.
                m_Icon.captainIcon.SafeActive(m_UnitData.is_club_avatar);
            }
            else
            {
                m_Icon.captainIcon.SafeActive(false);
            }
		}
		else
		{
			// Without a unit, texts fall back to UNKNOWN_VALUE and the markers are hidden.
			// Clearing m_PreUnitData makes the next unit reload its texture.
			string defValue = UnitData.UNKNOWN_VALUE;
			if (m_Icon.texUnit != null)
			{
				m_Icon.texUnit.ChangeTexture(string.Empty);
			}
			m_Icon.groupLevel.SetData(UnitData.HEADER_LEVEL, defValue);
			if (m_Icon.rarity != null) { m_Icon.rarity.gameObject.SafeActive(false); }
			m_Icon.groupCost.SafeSetData(UnitData.HEADER_COST, defValue);
            m_Icon.Condition = string.Empty;
            m_Icon.Job = string.Empty;
            m_Icon.IsNew = false;
            m_Icon.favoriteIcon.SafeActive(false);
            m_PreUnitData = null;
        }

        // Runs after both branches, so listeners are also told when the icon was cleared.
        if (m_FuncAfterSetting != null)
        {
            m_FuncAfterSetting(m_Icon);
        }
	}
	
	/// <summary>
	/// Fills m_Status. Unlike IconSetting it does not check IsTextureOk, and with no unit it leaves
	/// every widget unchanged.
	/// </summary>
	private void StatusSetting()
	{
		if (m_UnitData != null)
		{
			if (m_Status.texUnit != null)
			{
				if (m_PreUnitData == null || m_PreUnitData.resource != m_UnitData.resource)
                {
                    m_Status.texUnit.ChangeTexture(AppUtil.GetPathCharaTexture(m_UnitData.resource, AppDefine.ECharaTextureType.eFIconL));
                    m_PreUnitData = m_UnitData;
                }
			}
			m_Status.name.SafeText(m_UnitData.name);
			
			if (m_Status.rarity != null)
			{
				m_Status.rarity.spriteName = m_UnitData.RaritySpriteName;
			}
            {
                // At the level cap the upper experience bound passed to the gauge becomes 0.
                // Example: level 80 with level_limitbreak_max 80 passes 0 instead of exp_to.
                int expToLevelup = m_UnitData.exp_to;
                // MAXのときは0化
                if (m_UnitData.level >= m_UnitData.level_limitbreak_max) { expToLevelup = 0; }
                m_Status.gaugeExp.SetData(m_UnitData.exp, 0, m_UnitData.exp_from, expToLevelup);
            }
			// Requests the "level/cap" form; DispLevel still shows the max marker when the unit is
			// at max level.
			DispLevel(m_Status.groupLevel, m_UnitData, true);
			if (m_Status.pickupLevel != null)
			{
				m_Status.pickupLevel.enabled = false;
				// Holds the cap as text but stays hidden until SetPickup enables it.
				m_Status.pickupLevel.text = m_UnitData.level_limitbreak_max.ToString();
			}
			m_Status.groupCost.SetData(UnitData.HEADER_COST, m_UnitData.cost);
			m_Status.groupJob.SetData(UnitData.HEADER_JOB, m_UnitData.JobName);
			m_Status.spriteJob.spriteName = m_UnitData.JobSpriteName;
			if (m_Status.groupHP != null) { m_Status.groupHP.SetData(UnitData.HEADER_HP, m_UnitData.hp, m_UnitData.add_hp); }
			if (m_Status.pickupHp != null)
			{
				m_Status.pickupHp.enabled = false;
				// Example: add_hp 12 gives "(+12)". With 0 or less the text is not rewritten and
				// keeps its previous content.
				if (m_UnitData.add_hp > 0)
				{
					m_Status.pickupHp.text = string.Format("(+{0:D})", m_UnitData.add_hp);
				}
				else
				{
					// +0でも0（最初）と同じ表示
				}
			}
			m_Status.groupSTR.SetData(UnitData.HEADER_STR, m_UnitData.str, m_UnitData.add_str);
			m_Status.groupAGI.SetData(UnitData.HEADER_AGI, m_UnitData.agi, m_UnitData.add_agi);
			m_Status.groupVIT.SetData(UnitData.HEADER_VIT, m_UnitData.vit, m_UnitData.add_vit);
			m_Status.groupDEX.SetData(UnitData.HEADER_DEX, m_UnitData.dex, m_UnitData.add_dex);
            {
                // 応援援軍ならステータスを強調色にする
                var buffColor = (Color32)Color.white;
                if (m_UnitData.is_buff_unit)
                {
                    buffColor = m_Status.friendBuffColor;
                }
                // The color is set on every stat, so a normal unit shown after a buffed one
                // returns to white.
                m_Status.groupHP.SetValueColor(buffColor);
                m_Status.groupSTR.SetValueColor(buffColor);
                m_Status.groupAGI.SetValueColor(buffColor);
                m_Status.groupVIT.SetValueColor(buffColor);
                m_Status.groupDEX.SetValueColor(buffColor);
            }
            //コンディションは常時非表示
            m_Status.groupCondition.gameObject.SafeActive(false);
            m_Status.spriteCondition.gameObject.SafeActive(false);
			m_Status.favoriteObject.SafeActive(m_UnitData.protect);
			m_Status.limitBreakTitle.SafeText(UnitData.HEADER_LIMITBREAK);
            // Safe to call here because m_UnitData is non-null in this branch, and
            // LimitBreakIconList dereferences it.
            LimitBreakIconList();
            m_Status.captainObject.SafeActive(m_UnitData.is_club_avatar);
            m_Status.friendObject.SafeActive(m_UnitData.is_friend_unit);
            if (m_Status.friendCheerLabel != null)
            {
                m_Status.friendCheerLabel.gameObject.SafeActive(m_UnitData.is_buff_unit);
            }
            //LIMITBREAK
            if (m_Status.limitBreakGrid != null)
            {
                // Re-lays out the grid after LimitBreakIconList has enabled or disabled icons.
                m_Status.limitBreakGrid.RefreshPosition();
            }
		}
		else
		{
		}
	}
	
	/// <summary>
	/// Uses the full-size eFull texture, unlike the other modes, and reloads it on every call
	/// without m_PreUnitData. With no unit the texture keeps its current image.
	/// </summary>
	private void ProfileSetting()
	{
		if (m_UnitData != null)
		{
			if (m_Profile.texUnit != null)
			{
				m_Profile.texUnit.ChangeTexture(AppUtil.GetPathCharaTexture(m_UnitData.resource, AppDefine.ECharaTextureType.eFull));
			}
			m_Profile.groupSex.SafeSetData(UnitData.HEADER_SEX, m_UnitData.SexName);
			m_Profile.groupHome.SafeSetData(UnitData.HEADER_HOME, m_UnitData.HomeName);
			m_Profile.groupRace.SafeSetData(UnitData.HEADER_RACE, m_UnitData.RaceName);
			m_Profile.labelDescription.SafeText(m_UnitData.description);
			// The author text is HEADER_ILLUST followed by the author, or by UNKNOWN_VALUE when
			// there is no unit.
			m_Profile.labelAuthor.SafeText(UnitData.HEADER_ILLUST + m_UnitData.author);
		}
		else
		{
			string defValue = UnitData.UNKNOWN_VALUE;
			m_Profile.groupSex.SafeSetData(UnitData.HEADER_SEX, defValue);
			m_Profile.groupHome.SafeSetData(UnitData.HEADER_HOME, defValue);
			m_Profile.groupRace.SafeSetData(UnitData.HEADER_RACE, defValue);
			m_Profile.labelDescription.SafeText(defValue);
			m_Profile.labelAuthor.SafeText(UnitData.HEADER_ILLUST + defValue);
		}
	}
	
	/// <summary>
	/// Fills m_Team. The order matters: buttons are hidden first, then objStatus is activated
	/// before ChangeDispMode, which does nothing while objStatus is inactive.
	/// </summary>
	private void TeamSetting()
	{
		{
			DisableButton();
            if (m_UnitData != null)
			{
                m_Team.objStatus.SafeActive(true);
                m_Team.objBlank.SafeActive(false);
                m_Team.ChangeDispMode();
				// Same texture cache as Status, using the shared m_PreUnitData.
				if (m_PreUnitData == null || m_PreUnitData.resource != m_UnitData.resource)
                {
                    m_Team.texUnit.ChangeTexture(AppUtil.GetPathCharaTexture(m_UnitData.resource, AppDefine.ECharaTextureType.eFIconL));
                    m_PreUnitData = m_UnitData;
                }
				m_Team.groupRarity.SafeSetData(UnitData.HEADER_RARITY, m_UnitData.RarityName);
				if (m_Team.spriteRarity != null)
				{
					m_Team.spriteRarity.spriteName = m_UnitData.RaritySpriteName;
				}
                // Shows "level/cap" only when SetDispMode requested it through maxEnable.
                DispLevel(m_Team.groupLevel, m_UnitData, m_Team.maxEnable);
				m_Team.groupCost.SafeSetData(UnitData.HEADER_COST, m_UnitData.cost);
				// Name label with an empty header, filled from short_name rather than name.
				m_Team.groupName.SafeSetData(string.Empty, m_UnitData.short_name);
                m_Team.Condition = m_UnitData.ConditionSpriteName;
                m_Team.ConditionName = m_UnitData.ConditionName;
				m_Team.Job = m_UnitData.JobSpriteName;
				m_Team.JobName = m_UnitData.JobName;
                m_Team.groupHP.SetData(UnitData.HEADER_HP, m_UnitData.hp, m_UnitData.add_hp);
                m_Team.groupSTR.SetData(UnitData.HEADER_STR, m_UnitData.str, m_UnitData.add_str);
                m_Team.groupAGI.SetData(UnitData.HEADER_AGI, m_UnitData.agi, m_UnitData.add_agi);
                m_Team.groupVIT.SetData(UnitData.HEADER_VIT, m_UnitData.vit, m_UnitData.add_vit);
                m_Team.groupDEX.SetData(UnitData.HEADER_DEX, m_UnitData.dex, m_UnitData.add_dex);
                if (m_Team.groupPriceTitle != null)
                {
                    // Title text comes from the "Sort" text table; money and soul are filled from
                    // sell_price and sell_exchange with a 0 third argument.
                    m_Team.groupPriceTitle.SetData(string.Empty, TextData.GetText("Sort", 200010));
                }
                if (m_Team.groupPriceMoney != null)
                {
                    m_Team.groupPriceMoney.SetData(string.Empty, m_UnitData.sell_price, 0);
                }
                if (m_Team.groupPriceSoul != null)
                {
                    m_Team.groupPriceSoul.SetData(string.Empty, m_UnitData.sell_exchange, 0);
                }
				// Slot 0 always gets the special active skill. Slot i ≥ 1 gets passive i−1, or
				// null when there are fewer passives. Example: 4 slots and 2 passives give slots 1
				// and 2 a skill and slot 3 an empty one.
				if (m_Team.skillArray != null && m_Team.skillArray.Length > 0)
				{
                    SkillGadget skill;
					// スペシャルスキル
					skill = m_Team.skillArray[0];
					if (skill != null) //優先スキルなので条件なし
					{
                        skill.SetData(m_UnitData.IsHelper, m_UnitData.GetSpecialActiveSkillSlot());
					}

                    // スキル
                    var passiveSkillList = m_UnitData.GetPassiveSkillSlotList();
					for (int i = 1, max = m_Team.skillArray.Length; i < max; i++)
					{
						skill = m_Team.skillArray[i];
						if (skill != null) 
						{
                            if (passiveSkillList != null && (i - 1) < passiveSkillList.Count)
                            {
                                skill.SetData(m_UnitData.IsHelper, passiveSkillList[i - 1]);
                            }
                            else
                            {
                                //スキルなしで表示
                                skill.SetData(m_UnitData.IsHelper, null);
                            }
						}
					}
				}
				if (m_Team.favoriteIcon != null)
				{
					m_Team.favoriteIcon.SetActive(m_UnitData.protect);
				}
			    if (m_Team.groupLimitBreakTitle != null)
			    {
                    // The limit break title follows maxEnable, the same switch that adds the cap
                    // to the level text.
                    if (m_Team.maxEnable)
                    {
                        m_Team.groupLimitBreakTitle.Enable();
                    }
                    else
                    {
                        m_Team.groupLimitBreakTitle.Disable();
                    }
			    }
                LimitBreakIconList();
				if (m_Team.limitBreakGrid != null)
                {
                    m_Team.limitBreakGrid.RefreshPosition();
				}

                //選択
				if (m_FuncButtonDecide != null)
				{
					// Shown only when a decide callback was given. The key must match a button
					// name registered through ReceiveLinkPrefab.
					EnableButton("ButtonEdit");
				}
                //キャンセル
				if (m_FuncButtonCancel != null)
				{
					EnableButton("ButtonDel");
				}

				// Every pooled effect label is hidden first. Then each of the 9 cells with a
				// nonzero effect takes the next label from the pool, and clones are added when the
				// pool runs out.
				m_Team.objEffectParent.SafeActive(true);
				EnableCFList(false);
				int current = 0;
				for (int i = 0; i < 9; ++i)
				{
					int effect = m_UnitData.GetCosmicFieldEffect(i);
					if (effect != 0)
					{
						UILabelChanger cfEffect = GetCFList(current);
						if (cfEffect != null)
						{
							UIChangeColorTint[] changeColorTints = cfEffect.GetComponentsInChildren<UIChangeColorTint>(true);
							// Cell i goes to column 2 − i/3 and row i%3. Example: i = 0 gives
							// (2·size.x, 0), i = 4 gives (size.x, −size.y), i = 8 gives (0,
							// −2·size.y).
							cfEffect.transform.localPosition = new Vector3((2 - i / 3) * m_Team.size.x, -(i % 3) * m_Team.size.y, 0.0f);
							string effectString = string.Empty;
							if (effect > 0)
								effectString += "+";
							effectString += effect;
                            // Positive effects read "攻" and negative ones "防", followed by the
                            // absolute value. Example: −3 gives "防3".
                            effectString = (0 < effect ? "攻" : "防") + Mathf.Abs(effect);
							cfEffect.SetData(effectString);
							if (changeColorTints != null)
							{
								// Tint index 0 for positive effects and 1 for negative ones. It is
								// applied to every tint under the label, including inactive ones.
								int changeColor = effect > 0 ? 0 : 1;
								foreach (UIChangeColorTint changeColorTint in changeColorTints)
								{
									changeColorTint.ChangeColor(changeColor);
								}
							}
							// Advances only when a label was obtained, so pooled labels are used
							// in order with no gaps.
							++current;
						}
					}
				}

                // チーム番号
                if (m_UnitData.IsTeam)
                {
                    m_Team.objTeamIcon.SafeActive(true);
                    // The label text is looked up in the "Param" table at 301000 + team_id.
                    // Example: team_id 2 looks up 301002.
                    m_Team.labelTeamNumber.SafeText(TextData.GetText("Param", 301000 + m_UnitData.team_id));
                }
                else
                {
                    m_Team.objTeamIcon.SafeActive(false);
                }
			}
			else
			{
                // An empty slot shows the blank object and hides the status and effect area. The
                // buttons stay hidden from the earlier DisableButton call.
                m_Team.objStatus.SafeActive(false);
                m_Team.objBlank.SafeActive(true);
				m_Team.objEffectParent.SafeActive(false);
			}
            if (m_FuncAfterSetting != null)
            {
                // Receives a boxed copy of m_Team, taken after both the filled and the blank
                // branch.
                m_FuncAfterSetting(m_Team);
            }
		}
	}
	
	/// <summary>
	/// Reloads the texture on every call without the m_PreUnitData cache. With no unit it changes
	/// nothing but still calls the callback.
	/// </summary>
	private void RewardIconSetting()
	{
		if (m_UnitData != null)
		{
			if (m_RewardIcon.texUnit != null)
			{
				m_RewardIcon.texUnit.ChangeTexture(AppUtil.GetPathCharaTexture(m_UnitData.resource, AppDefine.ECharaTextureType.eFIconL));
			}
			DispLevel(m_RewardIcon.groupLevel, m_UnitData);
            m_RewardIcon.groupCost.SafeSetData(UnitData.HEADER_COST, m_UnitData.cost);
            m_RewardIcon.Job = m_UnitData.JobSpriteName;
		}
		else
		{
		}

        if (m_FuncAfterSetting != null)
        {
            m_FuncAfterSetting(m_RewardIcon);
        }
    }

	/// <summary>
	/// Does nothing without a unit and, unlike Icon, Team and RewardIcon, never calls the
	/// AfterSetting callback.
	/// </summary>
	private void GachaIconSetting()
	{
		if (m_UnitData != null)
		{
			if (m_GachaIcon.texUnit != null)
			{
				m_GachaIcon.texUnit.ChangeTexture(AppUtil.GetPathCharaTexture(m_UnitData.resource, AppDefine.ECharaTextureType.eFIconL));
			}
			m_GachaIcon.rarity.SafeText(m_UnitData.RarityName);
			m_GachaIcon.name.SafeText(m_UnitData.name);
		}
		else
		{
		}
	}
	/// <summary>
	/// Same pattern as the gacha icon, plus cost and job name; no callback.
	/// </summary>
	private void StampIconSetting()
	{
		if (m_UnitData != null)
		{
			if (m_Stamp.texUnit != null)
			{
				m_Stamp.texUnit.ChangeTexture(AppUtil.GetPathCharaTexture(m_UnitData.resource, AppDefine.ECharaTextureType.eFIconL));
			}
			m_Stamp.rarity.SafeText(m_UnitData.RarityName);
			m_Stamp.name.SafeText(m_UnitData.name);
			m_Stamp.groupCost.SafeSetData(UnitData.HEADER_COST, m_UnitData.cost);
			m_Stamp.job.SafeSetData(UnitData.HEADER_JOB, m_UnitData.JobName);
		}
		else
		{
		}
	}
	
	#endregion システム内で使用
    
	#region カオスフィールド関連

	/// <summary>新規でカオスフィールドドレイン/ブースト効果のオブジェクトを作成する</summary>
	/// <returns>Effectオブジェクトのコンポーネント</returns>
	private UILabelChanger CreateCF()
	{
		// Clones the template label. Without an objEffectParent the clone ends up with no parent.
		GameObject	clone = CMNUtil.InstantiatePrefub(m_Team.uiEffect.gameObject, "CF");
		clone.transform.parent		= (m_Team.objEffectParent != null) ? m_Team.objEffectParent.transform : null;
		// Assigning transform.parent keeps the clone's world scale, so the local scale is reset to
		// match the template's intended size.
		clone.transform.localScale	= Vector3.one;

		UILabelChanger label = clone.GetComponent<UILabelChanger>();
		// Appended so a later request for the same index reuses this clone instead of creating
		// another.
		m_CFList.Add(label);
		return label;
	}

	/// <summary>新規かリストからカオスフィールドドレイン/ブースト効果のオブジェクトを返す</summary>
	/// <returns>Effectオブジェクトのコンポーネント</returns>
	private UILabelChanger GetCFList(int no)
	{
		// 新規
		if(m_CFList.Count <= no)
		{
			// TeamSetting asks for indexes 0, 1, 2 in turn, so no equals Count here. Each call
			// then adds one label, and its list position matches the index asked for.
			return CreateCF();
		//  既存
		}else
		{
			// Reactivated because EnableCFList(false) hid every pooled label before the cells were
			// laid out.
			m_CFList[no].gameObject.SafeActive(true);
			return m_CFList[no];
		}
	}

	/// <summary>カオスフィールドドレイン/ブースト効果のオブジェクトの表示を有効/無効にする</summary>
	/// <returns>-</returns>
	private void EnableCFList( bool enable )
	{
		// Includes the template label at index 0 as well as all clones.
		foreach(UILabelChanger label in m_CFList)
		{
			label.gameObject.SafeActive(enable);
		}
	}

    #endregion カオスフィールド関連

    #region 限界突破

    /// <summary>限界突破回数のアイコン表示を更新する</summary>
    /// <returns>-</returns>
    private void LimitBreakIconList()
    {
        // Icons at positions limitbreak_max and above are hidden; lower ones get true for the
        // first limitbreak_num. Example: 6 icons, max 4, num 2 gives true, true, false, false,
        // hidden, hidden. m_UnitData must be non-null.
        if (m_LimitBreakIconList != null)
        {
            for (int i = 0; i < m_LimitBreakIconList.Count; ++i)
            {
                if (m_LimitBreakIconList[i] == null)
                    continue;

                if (i >= m_UnitData.limitbreak_max)
                {
                    m_LimitBreakIconList[i].Disable();
                }
                else
                {
                    m_LimitBreakIconList[i].Enable();
                    m_LimitBreakIconList[i].SetData((i < m_UnitData.limitbreak_num));
                }
            }
        }
    }
    #endregion
    
	#region 動作定義
	/// <summary>
	/// Passes m_Number and the unit shown at click time to the decide callback stored by SetData.
	/// </summary>
	public void OnClickButton()
	{
		if (m_FuncButtonDecide != null) { m_FuncButtonDecide(m_Number, m_UnitData); }
	}
	public void OnClickButtonDel()
	{
		if (m_FuncButtonCancel != null) { m_FuncButtonCancel(m_Number, m_UnitData); }
	}
	public void OnClickButtonSpecial()
	{
	}
	public void OnClickButtonSkill()
	{
	}
	/// <summary>
	/// Advances the Team page and notifies parent objects through ChangeDispMode(true).
	/// </summary>
	public void OnClickButtonSwitch()
	{
		ChangeDispMode(true);
	}
	
	#endregion 動作定義

	#region 外部から呼べる動作
	
	// 表示タイプを外部から選択できる
	public void SetDispMode(DispMode dispMode, bool maxEnable = false)
	{
		// Outside Team mode the call does nothing. Unlike ChangeDispMode it can select Price. The
		// new maxEnable only affects the level text on the next TeamSetting.
		if (m_Behavior == Behavior.Team)
        {
			m_Team.dispMode = dispMode;
            m_Team.maxEnable = maxEnable;
			m_Team.ChangeDispMode();
		}
	}

	/// <summary>
	/// Only the Team mode uses pages. With send true, the new page goes upward by SendMessage, and
	/// nothing fails when no receiver exists.
	/// </summary>
	public void ChangeDispMode(bool send = false)
	{
		// チームのみで動作する
		if (m_Behavior == Behavior.Team)
		{
			m_Team.dispMode = GetNextDispMode(m_Team.dispMode);
			m_Team.ChangeDispMode();
			if (send) gameObject.SendMessageUpwards("OnChangeUnitGadgetDispMode", m_Team.dispMode, SendMessageOptions.DontRequireReceiver); // ゲージカードなど送りたい場合true
			// クエスト選択時などは送りたくないのでfalse
		}
	}
	
	/// <summary>
	/// 使用しているスキルカラーを変更
	/// </summary>
	/// <param name="color_no"></param>
	public void SetSkillColor(int index, int color_no)
	{
		// Without a skill array, or with an index at or beyond its length, the call does nothing.
		if(m_Team.skillArray == null)
		{
			return;
		}
		if(m_Team.skillArray.Length > index)
		{
			m_Team.skillArray[index].SetColor(color_no);
		}
	}
	
	#endregion 外部から呼べる動作

	#region 内部で利用するメソッド
	/// <summary>
	/// Example: Param3 gives Skill, and Skill gives Param1. Price and any other value go back to
	/// Param1.
	/// </summary>
	public static DispMode GetNextDispMode(DispMode dispMode)
	{
		switch (dispMode)
		{
			case DispMode.Param1:
				dispMode = DispMode.Param2;
				break;
			case DispMode.Param2:
				dispMode = DispMode.Param3;
				break;
			case DispMode.Param3:
				dispMode = DispMode.Skill;
				break;
			case DispMode.Skill:
				dispMode = DispMode.Param1;
				break;
			default:
				dispMode = DispMode.Param1;
				break;
		}
		return dispMode;
	}
	
	/// <summary>
	/// At max level the value is red and shows MAX_LEVEL_VALUE. Otherwise the color is reset and
	/// the level is shown as "35/60" when dispDenominator is set and the cap is positive, or as
	/// "35" when not.
	/// </summary>
	private void DispLevel(GroupLabel label, UnitData unit, bool dispDenominator = false)
	{
		if (label != null && unit != null)
		{
            if (unit.IsMaxLevel)
            {
                label.SetValueColor(new Color32(255, 0, 0, 255));
                label.SetData(UnitData.HEADER_LEVEL, UnitData.MAX_LEVEL_VALUE);
            }
            else
            {
                label.ResetValueColor();
                if (dispDenominator && unit.level_limitbreak_max > 0)
                {
                    label.SetData(UnitData.HEADER_LEVEL, unit.level + "/" + unit.level_limitbreak_max);
                }
                else
                {
                    label.SetData(UnitData.HEADER_LEVEL, unit.level);
                }
            }
		}
	}

    /// <summary>
    /// Re-reads protect from the current unit into the Status favorite mark only. A unit must be
    /// set.
    /// </summary>
    public void OnFavoriteChange()
    {
        if (m_Status.favoriteObject != null)
        {
            m_Status.favoriteObject.SetActive(m_UnitData.protect);
        }
    }

    /// <summary>
    /// Shows the Status captain mark without changing the unit. The next StatusSetting sets it
    /// again from is_club_avatar.
    /// </summary>
    public void OnCaptainSet()
    {
        m_Status.captainObject.SafeActive(true);
    }


	#endregion 内部で利用するメソッド
}
