namespace AppDefine
{
	/// <summary>
	/// The members take 0, 1 and 2 in declaration order. Inserting a member shifts every later
	/// value.
	/// </summary>
	public enum EAgeType
	{
		AgeS = 0,
		AgeM,
		AgeL,
	}
	/// <summary>
	/// These values are money amounts, not ordinals: S is 5000 and M is 20000. No member exists for
	/// AgeL.
	/// </summary>
	public enum EAgeLimitType
	{
		LimitMoneyS = 5000,
		LimitMoneyM = 20000,
	}
    public enum ESkillType
    {
        None = 0,           // 無効値
        Special = 1,        // 必殺技
        Property = 2,       // 特殊属性
    }
    /// <summary>
    /// Numbering starts at 1, so 0 is not a named difficulty. Max is 5, one past Nightmare.
    /// </summary>
    public enum Difficulty
    {
        Normal = 1,
        Hard,
        Inferno,
        Nightmare,
        Max,
    }
    /// <summary>
    /// Receipt is 0, NowPlaying 1, Finish 2 and Warning 3. Reordering the members changes each
    /// value.
    /// </summary>
    public enum MissionClearType
    {
        Receipt,      // 進行中で達成条件クリア
        NowPlaying,   // 進行中
        Finish,       // クリア終了
		Warning,       // 注意(開始直後～30日)
    }

    /// <summary>
    /// Finish is 0, so a default StampClearType reads as finished.
    /// </summary>
    public enum StampClearType
    {
        Finish,       // クリア終了
        New,          // NEW集計
        NotOpen,       // 入手不可(開始まで～30日)
    }

    public enum ENoticeType
    {
        None,           // 未確認
        Achievement,    // アチーブメント
        Training,       // ドリル更新
    }

	public enum ECharaTextureType
	{
		eCutInL,
		eCutInR,
		eFIconL,
		eFIconR,
		eFull,
	}

	/// <summary>
	/// None is last, at 4, so a default EValueType is Manny rather than None.
	/// </summary>
	public enum EValueType
	{
		Manny,
		Crystal,
		Cosmo,
		Money,
		None,
	};

	/// <summary>
	/// Codes are grouped by hundreds: 1xx currencies and points, 2xx units, 3xx items, 4xx emblems,
	/// 5xx drills, 6xx limit-break material, 9xx quick and event, 1000 other.
	/// </summary>
	public enum ItemCategory
	{
		eNothing = 0,

		//ゲーム内通貨
		eChargeGameMoney = 101,
		eFreeGameMoney = 102,

		//フレンドポイント
		eFriendPoint = 111,
		
		//交換所ゴールド
		eExchangeMoney = 121,

		//有料石
		eChargeStone = 131,
		//無料石
		eFreeStone = 132,

		//ギフトボックス
		eGiftBox = 141,

		//ユニット
		eBaseChara = 200,
		eUnit = 201,

		//練習アイテム
		ePossession = 301,

		//体力回復
		eRecoverStamina = 302,

		//チームエンブレム
		eEmblem = 401,

		//ドリル
		eTrainingItem = 501,
		
		// 限界突破専用素材
		eLimitBreak = 601,

		//クイック
		eQuick = 901,

		//イベントポイント
		eEventPoint = 911,
		eEventItem = 912,
		eOther = 1000,
	};

	// 魂の資料館
	// 難易度定義
	public enum EEventStatus
	{
		/// <summary>
		/// None is 0. The other statuses are spaced by hundreds: announce 100, open 200 and 201,
		/// close 300.
		/// </summary>
		None,

		Announce = 100,

		Open = 200,
		Interval = 201,

		Close = 300,
	}

    // ガチャの支払い区分値
    public enum EGachaPaymentGroupType
    {
        //PaymentGroupType
        Premium = 10000,
        /// <summary>
        /// Groups are spaced 10000 apart, and Tutorial stands far apart at 90000.
        /// </summary>
        Cosmo = 20000,
        VIP = 30000,
        Manny = 40000,
        GRTicket = 50000,
        Tutorial = 90000,
    }

    // ガチャ選択不可理由
    public enum EGachaUnavailableReason
    {
        /// <summary>
        /// Availabie is 0 and is the only member meaning selectable. The spelling is part of the
        /// name.
        /// </summary>
        Availabie = 0,          // 選択可能
        VipLevel = 1,           // VIPランク不足
        TotalLimit = 2,         // 総数制限で選択不可
        DailyLimit = 3,         // １日の制限で選択不可
        PayItem = 4,            // 必要なアイテムが足りない
    }

    // 商品種別
    public enum EGoodsType
    {
        ConditionRecovery = 3001,
        ExtendTeamSlot = 3011,
        ExtendHeroSlot = 3021,
        StaminaRecovery = 3031,
        /// <summary>
        /// FriendSlot is 1, outside the 30xx range the other goods use.
        /// </summary>
        FriendSlot = 1,
    }

    /// <summary>
    /// 遷移先の種類
    /// </summary>
    public enum TransType
    {
        SingleArea,     // エリア，ステージ情報へ遷移
        SingleStage,    // バトル開始へ遷移
        ClubHouse,      // キャラ情報へ遷移
        Colosseum,      // ライバル対戦へ遷移
        TutorialBattleAfter, // チュートリアルバトル継続
    }

    public enum EColosseumMode
    {
        Free,           // フリー対戦
        Rating,         // ランキング対戦
        Event,          // イベント対戦
        Money,          // クラブバトル対戦
    }

    // 購入できる条件
    public enum EConditionType
    {
        /// <summary>
        /// Values step by 20, from 20 up to 100.
        /// </summary>
        VerySmall = 20,
        Small = 40,
        Middle = 60,
        Large = 80,
        VeryLarge = 100
    }

    /// <summary>
    /// ゲーム内商店タイプ
    /// ただし～ショップでは使わない
    /// </summary>
	public enum EShopType
	{
		/// <summary>
		/// Numbering starts at 1, so 0 names no shop type. Soul and GiftBox are outside the shop's
		/// use.
		/// </summary>
		RealMoney = 1,
		Crystal = 2,
		Manny = 3,
		Soul = 4,	//ショップでは使わない
		GiftBox = 5,//ショップでは使わない
	};

	//  スキルスロットタイプ
	public enum ESkillSlotType
	{
		None = 0,
		Special = 1,		// 必殺技
		UniqueProperty = 2,	// その他の属性
		Property = 3,		// 一般的な属性
	}

    public enum EEventType
    {
        None = 0,       // 対象なし：無効値

        HiScore,        // ハイスコアチャレンジ
        NpcBoss,        // NPCボス戦
        League,         // リーグ戦
        Soul,           // 魂の資料館
    }

    // トレーニング種別
    public enum ETrainingType
    {
        Normal = 1,         // 通常ドリル
        Arbeit = 2,         // アルバイト
        Event = 3,          // イベント

        /// <summary>
        /// WeekSun is 10 through WeekSat at 16, so value minus 10 gives the weekday with Sunday as
        /// 0.
        /// </summary>
        WeekSun = 10,       // 日曜日
        WeekMon = 11,       // 月曜日
        WeekTue = 12,       // 火曜日
        WeekWed = 13,       // 水曜日
        WeekThu = 14,       // 木曜日
        WeekFri = 15,       // 金曜日
        WeekSat = 16,       // 土曜日
    }

    //! 所持ユニットの状態.
    public enum EUnitCondition
    {
        /// <summary>
        /// Each value equals the level threshold it stands for, and LevelMax is 6.
        /// </summary>
        Level0 = 0,    //!< レベル0.
        Level1 = 1,    //!< レベル1以上.
        Level2 = 2,    //!< レベル2以上.
        Level3 = 3,    //!< レベル3以上.
        Level4 = 4,    //!< レベル4以上.
        Level5 = 5,    //!< レベル5以上.
        LevelMax = 6,  //!< レベル最大.
    }

    public enum EReadType
    {
        Noread = 0,     //未読
        Read = 1,     //取得済
        Receitive = 2,       //受取済
    }
    //ユニットレア度.
    public enum Rarity
    {
        /// <summary>
        /// Rarity starts at 1 and rises with rarity, so 0 is not a rarity. UR uses the GR resources.
        /// </summary>
        N = 1,
        R = 2,
        SR = 3,
        UR = 4,
    }

    //ユニット性別.
    public enum EUnitSex
    {
        None = 0,
        Man = 1,
        Woman = 2,
        Unknown = 3,
    }

    //ユニット人種.
    public enum EUnitRace
    {
        None = 0,
        Race1 = 1,
        Race2 = 2,
        Race3 = 3,
        Race4 = 4,
    }

    //ユニットジョブ.
    public enum EUnitJob
    {
        None = 0,
        Job1 = 1,
        Job2 = 2,
        Job3 = 3,
        Job4 = 4,
    }

    //チーム編成のチーム番号(team_id、0は未所属).
    public enum ETeamEdit
    {
        PLAY_TEAM_A = 1,
    }

    // パネルのパラメータ種別(ParamData.param_type).
    public enum EParamType
    {
        /// <summary>
        /// The signed cosmo field effect of a panel (plus attack, minus defence); the same index as
        /// Battle.CfType.PARAMETER2.
        /// </summary>
        SporeUp = 2,
    }

    // オブジェクトのレイヤー.
    public enum ELayer
    {
        /// <summary>
        /// A layer no camera draws: objects there only load their resources.
        /// </summary>
        OFFSCREEN = 31,
    }

    // UIのレイヤー.
    public enum ELayerType
    {
        /// <summary>
        /// The UI layer (Unity's built-in "UI", 5).
        /// </summary>
        eUIScale = 5,
    }

    // メール種別
    public enum EMailType
    {
        Present = 1,         // プレゼント
        Message = 2,         // お知らせ
    }

    /*!
		@brief 結果画面の勝利理由.
		@details
		"勝利理由"ではあるが，
		負けた時や引き分けの時にもこれらの報酬はもらえる仕様あるので，
		このenumは勝敗判定以外のコンテンツからも参照されることになる．
		@note #13740
	*/
    public enum EResultReasonType
    {
        FirstClearReward = 1, // 初回クリアー報酬( "BattleFinishReward", ステージクリア、取得した報酬品目が表示される。 )
        NpcDrop = 2, // ドロップ報酬( "BattleFinishDrop", 報酬品目のみ。 )
        MissionReward = 3, // ミッション報酬( "BattleFinishMission", 報酬品目のみ。)
        MoneyReward = 4, // 賞金ステージ報酬( "BattleFinishMoney", 報酬品目のみ。)
        FreeReward = 5, // フリー対戦報酬( "BattleFinishFree", 報酬品目のみ。)
        RatingReward = 6, // ランキング対戦報酬( "BattleFinishRating", 報酬品目のみ。)
        PointAttainReward = 7, //ポイント獲得報酬
        RatingPointReward = 8,//ランキングポイント獲得報酬
        FixedReward = 9, // 勝利（又は負け、引き分け）報酬( "TutorialWin", 報酬品目のみ。 )
    }

    /// <summary>
    /// Lose is 0, so a default EResultType is a loss.
    /// </summary>
    public enum EResultType
    {
        Lose = 0,
        Win = 1,
        Retire = 2,
    }

    public enum EResultMissionClearType
    {
        /// <summary>
        /// Cleared (1) and Clear (2) are distinct values.
        /// </summary>
        NotClear = 0,
        Cleared = 1,
        Clear = 2,
    };

    public enum EFriendMode
    {
        None = 0,//なし
        Friend = 1,//フレンド
        Request = 2,//フレンド申請
        Search = 3,//検索
        VsMatching = 4,//バトル相手募集
        Helper = 5,//ヘルパー
    }

    public enum EMicStatus
    {
        Approval = 0,           //マイク許可
        Unauthorized = 1,       //マイク不許可
        NotDetermined = 2,       //マイク未設定
    }
}
