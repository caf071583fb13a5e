/// <summary>
/// Prefab名の定義を持つ
/// ここはプロジェクトごとに異なる
/// </summary>
public static class PrefabName
{
	/// <summary>
	/// Every constant here is named after its value with the square brackets removed, so
	/// "[Widget]UnitMenuEnemy" becomes WidgetUnitMenuEnemy. The value, brackets included, is the
	/// string to use wherever a prefab name is needed.
	/// </summary>
	public const string Battle = "Battle";
	public const string BattleBallShadow = "BattleBallShadow";
	public const string BattleDefMoveLine = "BattleDefMoveLine";
	public const string BattleLine = "BattleLine";
	public const string BattlePanelCollider = "BattlePanelCollider";
	public const string BattleStart = "BattleStart";
	/// <summary>
	/// The Enemy and Own widgets differ only in their last word, and the "[Widget]" part belongs to
	/// both strings.
	/// </summary>
	public const string WidgetUnitMenuEnemy = "[Widget]UnitMenuEnemy";
	public const string WidgetUnitMenuOwn = "[Widget]UnitMenuOwn";
	public const string BattleDamagePopup = "BattleDamagePopup";
	public const string BattleHelpTextGadget = "BattleHelpTextGadget";
	public const string BattleMainGadget = "BattleMainGadget";
	public const string BattleMenuController = "BattleMenuController";
	public const string BattleMenuDialog = "BattleMenuDialog";
	public const string BattlePowerGadget = "BattlePowerGadget";
	/// <summary>
	/// The trailing 2 belongs to the value, so BattlePowerGadget2 and BattlePowerGadget are two
	/// different names.
	/// </summary>
	public const string BattlePowerGadget2 = "BattlePowerGadget2";
	public const string BattleSpecialSkillDialog = "BattleSpecialSkillDialog";
	public const string BattleTotalDamageGadget = "BattleTotalDamageGadget";
	public const string BattleUnitDialog = "BattleUnitDialog";
	public const string BattleUnitBase = "BattleUnitBase";
	public const string BattleUnitShadow = "BattleUnitShadow";
	public const string PanelMarker = "PanelMarker";
	public const string BattleResultGadget = "BattleResultGadget";
	/// <summary>
	/// These values carry a "[Button]" prefix, but ButtonFacebook and the other SNS buttons further
	/// down have none, so the prefix alone does not find every button.
	/// </summary>
	public const string ButtonMix = "[Button]Mix";
	public const string ButtonSale = "[Button]Sale";
	/// <summary>
	/// The [ClubHouse] entries share a word with the ClubHouse constant but are different strings,
	/// e.g. "[ClubHouse]Book" versus "ClubHouse".
	/// </summary>
	public const string ClubHouseBook = "[ClubHouse]Book";
	public const string ClubHouseBreakLimitMix = "[ClubHouse]BreakLimitMix";
	public const string ClubHouseClubEdit = "[ClubHouse]ClubEdit";
	public const string ClubHouseColorEdit = "[ClubHouse]ColorEdit";
	public const string ClubHouseEmblemEdit = "[ClubHouse]EmblemEdit";
	public const string ClubHouseItemCatalog = "[ClubHouse]ItemCatalog";
	public const string ClubHouseUnitCatalog = "[ClubHouse]UnitCatalog";
	public const string ClubHouseUnitMix = "[ClubHouse]UnitMix";
	public const string ClubHouseUnitMixMaterialListItem = "[ClubHouse]UnitMixMaterialListItem";
	/// <summary>
	/// Constants starting with Dialog carry "[Dialog]" in their value. Names ending in Dialog, such
	/// as BattleMenuDialog, have no bracket.
	/// </summary>
	public const string DialogBonusReset = "[Dialog]BonusReset";
	public const string DialogClubNameChange = "[Dialog]ClubNameChange";
	public const string DialogEmblemConfirm = "[Dialog]EmblemConfirm";
	public const string DialogUnitSell = "[Dialog]UnitSell";
	/// <summary>
	/// ClubHouse has the same string as SceneName.ClubHouse, as do Battle, Home, Shop and other
	/// screen names here. The two classes are separate, so renaming a string in one leaves the
	/// other unchanged.
	/// </summary>
	public const string ClubHouse = "ClubHouse";
	public const string ClubHouseEmblem = "ClubHouseEmblem";
	public const string ClubHouseListUnit = "ClubHouseListUnit";
	public const string ClubHouseTop = "ClubHouseTop";
	public const string ClubParameter = "ClubParameter";
	public const string Colosseum = "Colosseum";
	public const string ColosseumFreeMatch = "ColosseumFreeMatch";
	public const string ColosseumListItem = "ColosseumListItem";
	public const string ColosseumTop = "ColosseumTop";
	public const string League = "League";
	public const string LeagueEnemyDetail = "LeagueEnemyDetail";
	public const string LeagueEnemySelect = "LeagueEnemySelect";
	public const string MoneyMatch = "MoneyMatch";
	public const string RatingMatch = "RatingMatch";
	public const string SoulEvent = "SoulEvent";
	public const string SoulEventDifficultyDetail = "SoulEventDifficultyDetail";
	public const string SoulEventDifficultySelect = "SoulEventDifficultySelect";
	public const string TicketList = "TicketList";
	/// <summary>
	/// By its value, ClubHouseUnitEditConfirm belongs to the [ClubHouse] group even though it
	/// stands apart from them in the list.
	/// </summary>
	public const string ClubHouseUnitEditConfirm = "[ClubHouse]UnitEditConfirm";
	public const string DialogAPRecovery = "[Dialog]APRecovery";
	public const string DialogCaptainChange = "[Dialog]CaptainChange";
	public const string DialogFriendUnitChangeConfirm = "[Dialog]FriendUnitChangeConfirm";
	public const string DialogRuleCheck = "[Dialog]RuleCheck";
	public const string DialogStageMissionDetail = "[Dialog]StageMissionDetail";
	/// <summary>
	/// These values carry a "[Gadget]" prefix, unlike names ending in Gadget such as
	/// BattleMainGadget, which have no bracket.
	/// </summary>
	public const string GadgetEmblemIcon = "[Gadget]EmblemIcon";
	public const string GadgetRankIcon = "[Gadget]RankIcon";
	public const string GadgetUnitIcon = "[Gadget]UnitIcon";
	/// <summary>
	/// The value is "[ListItem]Goods", so the constant name begins with ListItem rather than ending
	/// with it as BannerListItem does.
	/// </summary>
	public const string ListItemGoods = "[ListItem]Goods";
	public const string WidgetAppMenu = "[Widget]AppMenu";
	public const string WidgetCaption = "[Widget]Caption";
	public const string WidgetHomeMenuLarge = "[Widget]HomeMenuLarge";
	public const string WidgetMarquee = "[Widget]Marquee";
	public const string WidgetNotice = "[Widget]Notice";
	public const string WidgetTeamMenu = "[Widget]TeamMenu";
	public const string WidgetUserInfo = "[Widget]UserInfo";
	public const string BattleLog = "BattleLog";
	public const string BattleLogDetail = "BattleLogDetail";
	/// <summary>
	/// These SNS buttons have no bracketed prefix, so each value equals its constant name.
	/// </summary>
	public const string ButtonFacebook = "ButtonFacebook";
	public const string ButtonLine = "ButtonLine";
	public const string ButtonSNS = "ButtonSNS";
	public const string ButtonTwitter = "ButtonTwitter";
	public const string CharaIcon = "CharaIcon";
	public const string ClubInfoDialog = "ClubInfoDialog";
	/// <summary>
	/// Cmn entries have no brackets, so value and name are identical.
	/// </summary>
	public const string CmnAppSystem = "CmnAppSystem";
	public const string CmnArrowDown = "CmnArrowDown";
	public const string CmnArrowLeft = "CmnArrowLeft";
	public const string CmnArrowRight = "CmnArrowRight";
	public const string CmnArrowUp = "CmnArrowUp";
	public const string CmnBadge = "CmnBadge";
	public const string CmnBoostDialog = "CmnBoostDialog";
	public const string CmnButtonChange = "CmnButtonChange";
	public const string CmnButtonDecide = "CmnButtonDecide";
	public const string CmnButtonDetail = "CmnButtonDetail";
	public const string CmnButtonEdit = "CmnButtonEdit";
	public const string CmnButtonFilter = "CmnButtonFilter";
	public const string CmnButtonHome = "CmnButtonHome";
	public const string CmnButtonInfo = "CmnButtonInfo";
	public const string CmnButtonMovieOption = "CmnButtonMovieOption";
	public const string CmnButtonNo = "CmnButtonNo";
	public const string CmnButtonReturn = "CmnButtonReturn";
	public const string CmnButtonSort = "CmnButtonSort";
	public const string CmnButtonTab = "CmnButtonTab";
	public const string CmnButtonYes = "CmnButtonYes";
	public const string CmnEditUnit = "CmnEditUnit";
	public const string CmnEmoji = "CmnEmoji";
	public const string CmnEnemyInfo = "CmnEnemyInfo";
	public const string CmnFade = "CmnFade";
	public const string CmnFloatWindow = "CmnFloatWindow";
	public const string CmnGetObject = "CmnGetObject";
	public const string CmnListItemReward = "CmnListItemReward";
	public const string CmnLoading = "CmnLoading";
	public const string CmnLobiOptionMenu = "CmnLobiOptionMenu";
	public const string CmnOptionMenu = "CmnOptionMenu";
	public const string CmnPager = "CmnPager";
	public const string CmnRewardInfo = "CmnRewardInfo";
	public const string CmnSidePanel = "CmnSidePanel";
	public const string CmnSort = "CmnSort";
	public const string CmnSortListUnit = "CmnSortListUnit";
	public const string CmnTeamEdit = "CmnTeamEdit";
	public const string CmnTeamEditListItem = "CmnTeamEditListItem";
	public const string CmnTips = "CmnTips";
	public const string CmnTransferCodeInputWindow = "CmnTransferCodeInputWindow";
	public const string CmnTransferCodePublishWindow = "CmnTransferCodePublishWindow";
	public const string CmnUnitDetail = "CmnUnitDetail";
	public const string CmnUnitProfile = "CmnUnitProfile";
	/// <summary>
	/// Casing is kept exactly as written: CmnVipListItemRank has Vip and CmnVIPMerit has VIP, so a
	/// match on one fixed casing finds only one of them.
	/// </summary>
	public const string CmnVipListItemRank = "CmnVipListItemRank";
	public const string CmnVIPMerit = "CmnVIPMerit";
	public const string FriendMatch = "FriendMatch";
	public const string HelperList = "HelperList";
	public const string ListBg = "ListBg";
	public const string CmnFormationEdit = "CmnFormationEdit";
	public const string CmnMatching = "CmnMatching";
	public const string NewUnitProduction = "NewUnitProduction";
	public const string DialogResultRewardSpecial = "[Dialog]ResultRewardSpecial";
	public const string DialogResultScoreDetail = "[Dialog]ResultScoreDetail";
	/// <summary>
	/// RankUP ends in upper-case UP while RankDown is mixed case, so each must be matched as
	/// written.
	/// </summary>
	public const string RankDown = "RankDown";
	public const string RankUP = "RankUP";
	public const string ResultArbeit = "ResultArbeit";
	public const string ResultDropItem = "ResultDropItem";
	public const string ResultEventPoint = "ResultEventPoint";
	public const string ResultExp = "ResultExp";
	public const string ResultFriend = "ResultFriend";
	public const string ResultMoneyMatch = "ResultMoneyMatch";
	public const string ResultNewHiScore = "ResultNewHiScore";
	public const string ResultPoint = "ResultPoint";
	public const string ResultRank = "ResultRank";
	public const string ResultReward = "ResultReward";
	public const string ResultScore = "ResultScore";
	public const string ResultSoul = "ResultSoul";
	public const string ResultStageMission = "ResultStageMission";
	public const string ResultTraining = "ResultTraining";
	public const string ResultUnitExp = "ResultUnitExp";
	public const string SkillListItem = "SkillListItem";
	public const string SpecialAttackListItem = "SpecialAttackListItem";
	public const string StoryManager = "StoryManager";
	public const string StoryMesWindow = "StoryMesWindow";
	/// <summary>
	/// "[Dialog]ClubNameInput" sits apart from DialogClubNameChange but follows the same bracket
	/// rule.
	/// </summary>
	public const string DialogClubNameInput = "[Dialog]ClubNameInput";
	public const string TutorialArrow = "TutorialArrow";
	public const string TutorialArrowExplain = "TutorialArrowExplain";
	public const string TutorialChar = "TutorialChar";
	public const string WebViewDialog = "WebViewDialog";
	/// <summary>
	/// DialogLarge, DialogMiddle and DialogSmall are three separate strings that share the
	/// "[Dialog]" prefix.
	/// </summary>
	public const string DialogAppSystem = "[Dialog]AppSystem";
	public const string DialogLarge = "[Dialog]Large";
	public const string DialogMiddle = "[Dialog]Middle";
	public const string DialogPurchase = "[Dialog]Purchase";
	public const string DialogSmall = "[Dialog]Small";
	public const string DialogSNS = "[Dialog]SNS";
	public const string BackGround = "BackGround";
	/// <summary>
	/// "[Button]VariousMenu" and VariousMenu further down are two different strings, and only the
	/// first has the bracket.
	/// </summary>
	public const string ButtonVariousMenu = "[Button]VariousMenu";
	public const string DialogUserDateCrystalContents = "[Dialog]UserDateCrystalContents";
	public const string DialogUserDateNameChange = "[Dialog]UserDateNameChange";
	/// <summary>
	/// VariousUserDateMenu starts with the bracketed word Various, while VariousMenu has no
	/// bracket.
	/// </summary>
	public const string VariousUserDateMenu = "[Various]UserDateMenu";
	public const string EtcMenu = "EtcMenu";
	public const string VariousMenu = "VariousMenu";
	public const string Friend = "Friend";
	public const string FriendTop = "FriendTop";
	public const string ButtonBuyGacha = "[Button]BuyGacha";
	public const string ButtonGachaList = "[Button]GachaList";
	public const string ButtonGoodsContents = "[Button]GoodsContents";
	public const string DialogBuyConfirmation = "[Dialog]BuyConfirmation";
	public const string DialogGoodsContents = "[Dialog]GoodsContents";
	public const string DialogLackSpace = "[Dialog]LackSpace";
	/// <summary>
	/// Every [Gacha] entry is distinct from Gacha and GachaMovie, which share their strings with
	/// SceneName.
	/// </summary>
	public const string GachaBanner = "[Gacha]Banner";
	public const string GachaGoodsContents = "[Gacha]GoodsContents";
	public const string GachaResult = "[Gacha]Result";
	public const string GachaTop = "[Gacha]Top";
	public const string GachaUnit = "[Gacha]Unit";
	public const string GachaUnitCatalog = "[Gacha]UnitCatalog";
	public const string GachaUnitDetail = "[Gacha]UnitDetail";
	public const string Gacha = "Gacha";
	public const string GachaMovie = "GachaMovie";
	/// <summary>
	/// The two mission status buttons differ only in their final word after
	/// "[Button]MissionStatus".
	/// </summary>
	public const string ButtonMissionStatusNowPlaying = "[Button]MissionStatusNowPlaying";
	public const string ButtonMissionStatusReceipt = "[Button]MissionStatusReceipt";
	public const string DialogMissionAchievementCondition = "[Dialog]MissionAchievementCondition";
	public const string DialogMissionStatistics = "[Dialog]MissionStatistics";
	public const string DialogStampReward = "[Dialog]StampReward";
	public const string DialogStampUnitDetail = "[Dialog]StampUnitDetail";
	/// <summary>
	/// WidgetHomeMenu and WidgetHomeMenuLarge are both bracketed and differ only by the Large
	/// suffix.
	/// </summary>
	public const string WidgetHomeMenu = "[Widget]HomeMenu";
	public const string BannerListItem = "BannerListItem";
	public const string Home = "Home";
	public const string HomeGadget = "HomeGadget";
	public const string HomeListItemPresentBox = "HomeListItemPresentBox";
	public const string HomeMenuSirealCode = "HomeMenuSirealCode";
	public const string HomeMenuSirealCodeInput = "HomeMenuSirealCodeInput";
	public const string HomeMissionList = "HomeMissionList";
	public const string HomeMissionlistItem = "HomeMissionlistItem";
	public const string HomeMissionRewardListItem = "HomeMissionRewardListItem";
	public const string HomeStamp = "HomeStamp";
	public const string HomeStampIcon = "HomeStampIcon";
	public const string HomeTop = "HomeTop";
	/// <summary>
	/// HomeTop2 is a string of its own: the 2 is part of the value, not an index added to HomeTop.
	/// </summary>
	public const string HomeTop2 = "HomeTop2";
	public const string HomeTopMain = "HomeTopMain";
	public const string MailBox = "MailBox";
	public const string Result = "Result";
	public const string DialogShopAgeConfirm = "[Dialog]ShopAgeConfirm";
	/// <summary>
	/// The value is "[Shop]GoodsList", so ShopGoodsList is bracketed while ShopTop and ShopGiftBox
	/// are not.
	/// </summary>
	public const string ShopGoodsList = "[Shop]GoodsList";
	public const string Shop = "Shop";
	public const string ShopButtonL = "ShopButtonL";
	public const string ShopButtonNormal = "ShopButtonNormal";
	public const string ShopGiftBox = "ShopGiftBox";
	public const string ShopTop = "ShopTop";
	public const string ButtonAreaSwitch = "ButtonAreaSwitch";
	public const string Line = "Line";
	public const string SingleMode = "SingleMode";
	/// <summary>
	/// The suffix _old is part of the string, so SingleMode_old and SingleMode name different
	/// prefabs.
	/// </summary>
	public const string SingleMode_old = "SingleMode_old";
	public const string SingleModeAreaStatus = "SingleModeAreaStatus";
	public const string SingleModeAreaTop = "SingleModeAreaTop";
	public const string SingleModeListItemArea = "SingleModeListItemArea";
	public const string SingleModeListItemReward = "SingleModeListItemReward";
	public const string SingleModeListItemStage = "SingleModeListItemStage";
	public const string SingleModeStageTop = "SingleModeStageTop";
	public const string SingleModeStory = "SingleModeStory";
	public const string Startup = "Startup";
	/// <summary>
	/// The value is "[Button]ButtonTrainingResult", so removing the brackets gives the doubled
	/// Button in the constant name.
	/// </summary>
	public const string ButtonButtonTrainingResult = "[Button]ButtonTrainingResult";
	public const string TrainingTop = "[Training]Top";
	public const string Training = "Training";
	/// <summary>
	/// ButtonBtnBack has the [Button] bracket and BtnBack does not, so they are different strings.
	/// </summary>
	public const string ButtonBtnBack = "[Button]BtnBack";
	public const string BtnBack = "BtnBack";
	public const string BtnHome = "BtnHome";
	/// <summary>
	/// The _L and _M suffixes are part of the strings.
	/// </summary>
	public const string MenuButton_L = "MenuButton_L";
	public const string MenuButton_M = "MenuButton_M";
	public const string TitleBar = "TitleBar";
	public const string HomeBtnEffect = "HomeBtnEffect";
	/// <summary>
	/// UITitleBar and TitleBar are two separate strings.
	/// </summary>
	public const string UITitleBar = "UITitleBar";
	/// <summary>
	/// voice_battle is the only value here that starts with a lower-case letter, so its casing must
	/// be kept as written.
	/// </summary>
	public const string voice_battle = "voice_battle";
}
