/*
 * Lists one shared, read-only HttpRequest for each server action, named after its path and grouped
 * by the path's first segment. Callers pass an entry, with request data and a response callback,
 * to HttpRequestManager.Request. HelperListController does this with COLOSSEUM_INIT_FRIEND_MATCH
 * and HomeScene with HOME_INIT. Every entry passes true for both flags, so the entries differ only
 * in path and indicator. Being static readonly, each object is built once when the class is first
 * used, and the fields cannot be reassigned.
 */
using ElveVia;

/// <summary>
/// サーバーAPI定義: each action the game requests, as its URL path under appUrl, its connecting
/// indicator and its retry and error-check flags.
/// </summary>
public static class HttpRequestDefine
{
	/// <summary>
	/// In the battle group, Command, Ready, TurnFinish and the three Wait…Polling entries use
	/// IndicatorType.Hide. Init, Continue and TutorialPhase use Normal, the indicator every group
	/// other than battle and colosseum uses for all its entries.
	/// </summary>
	public static readonly HttpRequest BATTLE_COMMAND = new HttpRequest("battle/Command", IndicatorType.Hide, true, true);
	public static readonly HttpRequest BATTLE_CONTINUE = new HttpRequest("battle/Continue", IndicatorType.Normal, true, true);
	public static readonly HttpRequest BATTLE_INIT = new HttpRequest("battle/Init", IndicatorType.Normal, true, true);
	public static readonly HttpRequest BATTLE_READY = new HttpRequest("battle/Ready", IndicatorType.Hide, true, true);
	public static readonly HttpRequest BATTLE_TURN_FINISH = new HttpRequest("battle/TurnFinish", IndicatorType.Hide, true, true);
	public static readonly HttpRequest BATTLE_TUTORIAL_PHASE = new HttpRequest("battle/TutorialPhase", IndicatorType.Normal, true, true);
	/// <summary>
	/// Each of these three paths names the step it waits on: Command, Ready or TurnFinish, matching
	/// the three hidden-indicator entries above.
	/// </summary>
	public static readonly HttpRequest BATTLE_WAIT_COMMAND_POLLING = new HttpRequest("battle/WaitCommandPolling", IndicatorType.Hide, true, true);
	public static readonly HttpRequest BATTLE_WAIT_READY_POLLING = new HttpRequest("battle/WaitReadyPolling", IndicatorType.Hide, true, true);
	public static readonly HttpRequest BATTLE_WAIT_TURN_FINISH_POLLING = new HttpRequest("battle/WaitTurnFinishPolling", IndicatorType.Hide, true, true);

	/// <summary>
	/// Clubhouse entries cover team and unit management: color, emblem and name edits, team
	/// extension, limit-break materials, mixing, formation setup, picture book, recovery, selling,
	/// captain choice and limit break.
	/// </summary>
	public static readonly HttpRequest CLUBHOUSE_EDIT_COLOR = new HttpRequest("clubhouse/EditColor", IndicatorType.Normal, true, true);
	public static readonly HttpRequest CLUBHOUSE_EDIT_EMBLEM = new HttpRequest("clubhouse/EditEmblem", IndicatorType.Normal, true, true);
	public static readonly HttpRequest CLUBHOUSE_EDIT_NAME = new HttpRequest("clubhouse/EditName", IndicatorType.Normal, true, true);
	public static readonly HttpRequest CLUBHOUSE_EXTEND_TEAM = new HttpRequest("clubhouse/ExtendTeam", IndicatorType.Normal, true, true);
	public static readonly HttpRequest CLUBHOUSE_GET_LIMIT_BREAK_MATERIAL = new HttpRequest("clubhouse/GetLimitBreakMaterial", IndicatorType.Normal, true, true);
	public static readonly HttpRequest CLUBHOUSE_MIX_UNIT = new HttpRequest("clubhouse/MixUnit", IndicatorType.Normal, true, true);
	public static readonly HttpRequest CLUBHOUSE_MULTI_TEAM_SETUP_FORMATION = new HttpRequest("clubhouse/MultiTeamSetupFormation", IndicatorType.Normal, true, true);
	public static readonly HttpRequest CLUBHOUSE_PICTURE_BOOK = new HttpRequest("clubhouse/PictureBook", IndicatorType.Normal, true, true);
	public static readonly HttpRequest CLUBHOUSE_RECOVER_UNIT = new HttpRequest("clubhouse/RecoverUnit", IndicatorType.Normal, true, true);
	public static readonly HttpRequest CLUBHOUSE_SELL_UNIT = new HttpRequest("clubhouse/SellUnit", IndicatorType.Normal, true, true);
	public static readonly HttpRequest CLUBHOUSE_SET_CAPTAIN_UNIT = new HttpRequest("clubhouse/SetCaptainUnit", IndicatorType.Normal, true, true);
	public static readonly HttpRequest CLUBHOUSE_UNIT_LIMIT_BREAK = new HttpRequest("clubhouse/UnitLimitBreak", IndicatorType.Normal, true, true);

	/// <summary>
	/// Colosseum matches come in free, friend, rate and money kinds. Entry exists for all four,
	/// cancel for free, friend and rate, init for friend and money, and open and close only for
	/// money.
	/// </summary>
	public static readonly HttpRequest COLOSSEUM_BATTLE_LOG = new HttpRequest("colosseum/BattleLog", IndicatorType.Normal, true, true);
	public static readonly HttpRequest COLOSSEUM_CANCEL_FREE_MATCH = new HttpRequest("colosseum/CancelFreeMatch", IndicatorType.Normal, true, true);
	public static readonly HttpRequest COLOSSEUM_CANCEL_FRIEND_MATCH = new HttpRequest("colosseum/CancelFriendMatch", IndicatorType.Normal, true, true);
	public static readonly HttpRequest COLOSSEUM_CANCEL_RATE_MATCH = new HttpRequest("colosseum/CancelRateMatch", IndicatorType.Normal, true, true);
	public static readonly HttpRequest COLOSSEUM_CLOSE_MONEY_MATCH = new HttpRequest("colosseum/CloseMoneyMatch", IndicatorType.Normal, true, true);
	public static readonly HttpRequest COLOSSEUM_ENTRY_FREE_MATCH = new HttpRequest("colosseum/EntryFreeMatch", IndicatorType.Normal, true, true);
	public static readonly HttpRequest COLOSSEUM_ENTRY_FRIEND_MATCH = new HttpRequest("colosseum/EntryFriendMatch", IndicatorType.Normal, true, true);
	public static readonly HttpRequest COLOSSEUM_ENTRY_MONEY_MATCH = new HttpRequest("colosseum/EntryMoneyMatch", IndicatorType.Normal, true, true);
	public static readonly HttpRequest COLOSSEUM_ENTRY_RATE_MATCH = new HttpRequest("colosseum/EntryRateMatch", IndicatorType.Normal, true, true);
	public static readonly HttpRequest COLOSSEUM_INIT = new HttpRequest("colosseum/Init", IndicatorType.Normal, true, true);
	public static readonly HttpRequest COLOSSEUM_INIT_EVENT = new HttpRequest("colosseum/InitEvent", IndicatorType.Normal, true, true);
	/// <summary>
	/// Sent by HelperListController.RequestFriend; its response carries the friends and friend
	/// skills for the helper list.
	/// </summary>
	public static readonly HttpRequest COLOSSEUM_INIT_FRIEND_MATCH = new HttpRequest("colosseum/InitFriendMatch", IndicatorType.Normal, true, true);
	public static readonly HttpRequest COLOSSEUM_INIT_MONEY_MATCH = new HttpRequest("colosseum/InitMoneyMatch", IndicatorType.Normal, true, true);
	public static readonly HttpRequest COLOSSEUM_OPEN_MONEY_MATCH = new HttpRequest("colosseum/OpenMoneyMatch", IndicatorType.Normal, true, true);
	public static readonly HttpRequest COLOSSEUM_UPDATE_BATTLE_FORMATION = new HttpRequest("colosseum/UpdateBattleFormation", IndicatorType.Normal, true, true);
	/// <summary>
	/// Like the battle polling entries, both colosseum waits use IndicatorType.Hide.
	/// </summary>
	public static readonly HttpRequest COLOSSEUM_WAIT_MATCHING_POLLING = new HttpRequest("colosseum/WaitMatchingPolling", IndicatorType.Hide, true, true);
	public static readonly HttpRequest COLOSSEUM_WAIT_READY_POLLING = new HttpRequest("colosseum/WaitReadyPolling", IndicatorType.Hide, true, true);

	public static readonly HttpRequest COMMON_SELECT_TEAM = new HttpRequest("common/SelectTeam", IndicatorType.Normal, true, true);

	/// <summary>
	/// Event room creation for league, NPC and shadow soul rooms.
	/// </summary>
	public static readonly HttpRequest EVENT_CREATE_LEAGUE_ROOM = new HttpRequest("event/CreateLeagueRoom", IndicatorType.Normal, true, true);
	public static readonly HttpRequest EVENT_CREATE_NPC_ROOM = new HttpRequest("event/CreateNpcRoom", IndicatorType.Normal, true, true);
	public static readonly HttpRequest EVENT_CREATE_SHADOW_SOUL_ROOM = new HttpRequest("event/CreateShadowSoulRoom", IndicatorType.Normal, true, true);

	/// <summary>
	/// One file-list path per platform, with the field names matching each path's last segment.
	/// </summary>
	public static readonly HttpRequest FILELIST_ANDROID = new HttpRequest("filelist/Android", IndicatorType.Normal, true, true);
	public static readonly HttpRequest FILELIST_IPHONE = new HttpRequest("filelist/iPhone", IndicatorType.Normal, true, true);

	/// <summary>
	/// Friend actions: approval, cheer, delete, denial, request and search.
	/// </summary>
	public static readonly HttpRequest FRIEND_APPROVAL = new HttpRequest("friend/Approval", IndicatorType.Normal, true, true);
	public static readonly HttpRequest FRIEND_CHEER = new HttpRequest("friend/Cheer", IndicatorType.Normal, true, true);
	public static readonly HttpRequest FRIEND_DELETE = new HttpRequest("friend/Delete", IndicatorType.Normal, true, true);
	public static readonly HttpRequest FRIEND_DENIAL = new HttpRequest("friend/Denial", IndicatorType.Normal, true, true);
	public static readonly HttpRequest FRIEND_REQUEST = new HttpRequest("friend/Request", IndicatorType.Normal, true, true);
	public static readonly HttpRequest FRIEND_SEARCH = new HttpRequest("friend/Search", IndicatorType.Normal, true, true);

	/// <summary>
	/// Gacha entries; the play entry's field is GACHA_PlAY and its path is gacha/Play.
	/// </summary>
	public static readonly HttpRequest GACHA_GET_UNIT = new HttpRequest("gacha/GetUnit", IndicatorType.Normal, true, true);
	public static readonly HttpRequest GACHA_INIT = new HttpRequest("gacha/Init", IndicatorType.Normal, true, true);
	public static readonly HttpRequest GACHA_PlAY = new HttpRequest("gacha/Play", IndicatorType.Normal, true, true);

	/// <summary>
	/// Home entries, which include present, mail, notice, code and achievement actions.
	/// </summary>
	public static readonly HttpRequest HOME_ACHIEVEMENT_REWARD = new HttpRequest("home/AchievementReward", IndicatorType.Normal, true, true);
	public static readonly HttpRequest HOME_FRIEND_CODE = new HttpRequest("home/FriendCode", IndicatorType.Normal, true, true);
	public static readonly HttpRequest HOME_GET_ACHIEVEMENT = new HttpRequest("home/GetAchievement", IndicatorType.Normal, true, true);
	/// <summary>
	/// The path is home/Present, so searching for it by field name and by path gives different
	/// text.
	/// </summary>
	public static readonly HttpRequest HOME_GET_PRESENT_LIST = new HttpRequest("home/Present", IndicatorType.Normal, true, true);
	/// <summary>
	/// Sent by HomeScene.RequestInit with data from CreateInitRequest.
	/// </summary>
	public static readonly HttpRequest HOME_INIT = new HttpRequest("home/Init", IndicatorType.Normal, true, true);
	public static readonly HttpRequest HOME_MAIL_DELETE = new HttpRequest("home/MailDelete", IndicatorType.Normal, true, true);
	public static readonly HttpRequest HOME_NOTICE = new HttpRequest("home/Notice", IndicatorType.Normal, true, true);
	public static readonly HttpRequest HOME_RECEIVE_PRESENT = new HttpRequest("home/ReceivePresent", IndicatorType.Normal, true, true);
	public static readonly HttpRequest HOME_SERIAL_CODE = new HttpRequest("home/SerialCode", IndicatorType.Normal, true, true);
	public static readonly HttpRequest HOME_SINGLE_BATTLE_RESIGN = new HttpRequest("home/SingleBattleResign", IndicatorType.Normal, true, true);
	public static readonly HttpRequest HOME_TRANSFER_CODE = new HttpRequest("home/TransferCode", IndicatorType.Normal, true, true);

	/// <summary>
	/// Login steps: auth, device registration, shop products and startup.
	/// </summary>
	public static readonly HttpRequest LOGIN_AUTH = new HttpRequest("login/Auth", IndicatorType.Normal, true, true);
	public static readonly HttpRequest LOGIN_REGISTER_DEVICE = new HttpRequest("login/RegisterDevice", IndicatorType.Normal, true, true);
	public static readonly HttpRequest LOGIN_SHOP_PRODUCT = new HttpRequest("login/ShopProduct", IndicatorType.Normal, true, true);
	public static readonly HttpRequest LOGIN_STARTUP = new HttpRequest("login/Startup", IndicatorType.Normal, true, true);

	/// <summary>
	/// Option read and write.
	/// </summary>
	public static readonly HttpRequest OPTION_GET_OPTION = new HttpRequest("option/GetOption", IndicatorType.Normal, true, true);
	public static readonly HttpRequest OPTION_SET_OPTION = new HttpRequest("option/SetOption", IndicatorType.Normal, true, true);

	/// <summary>
	/// Battle result entries, including one for the tutorial result.
	/// </summary>
	public static readonly HttpRequest RESULT_CREATE_TUTORIAL_RESULT = new HttpRequest("result/CreateTutorialResult", IndicatorType.Normal, true, true);
	public static readonly HttpRequest RESULT_INIT = new HttpRequest("result/Init", IndicatorType.Normal, true, true);

	/// <summary>
	/// Shop entries, including stone, stamina, gift box and VIP data.
	/// </summary>
	public static readonly HttpRequest SHOP_BUY_PRODUCT = new HttpRequest("shop/BuyProduct", IndicatorType.Normal, true, true);
	public static readonly HttpRequest SHOP_BUY_STONE = new HttpRequest("shop/BuyStone", IndicatorType.Normal, true, true);
	public static readonly HttpRequest SHOP_GET_GIFTBOX = new HttpRequest("shop/GetGiftBox", IndicatorType.Normal, true, true);
	/// <summary>
	/// The path is shop/List, shorter than the field name suggests.
	/// </summary>
	public static readonly HttpRequest SHOP_GET_PRODUCT_LIST = new HttpRequest("shop/List", IndicatorType.Normal, true, true);
	public static readonly HttpRequest SHOP_GET_STAMINA = new HttpRequest("shop/GetStamina", IndicatorType.Normal, true, true);
	public static readonly HttpRequest SHOP_INIT = new HttpRequest("shop/Init", IndicatorType.Normal, true, true);
	public static readonly HttpRequest SHOP_VIP_DATA = new HttpRequest("shop/VipData", IndicatorType.Normal, true, true);

	/// <summary>
	/// Single-mode entries for room creation (normal, scheduled and tutorial), story, world and
	/// regulation check.
	/// </summary>
	public static readonly HttpRequest SINGLEMODE_CREATE_ROOM = new HttpRequest("singlemode/CreateRoom", IndicatorType.Normal, true, true);
	public static readonly HttpRequest SINGLEMODE_CREATE_SCHEDULED_ROOM = new HttpRequest("singlemode/CreateScheduledRoom", IndicatorType.Normal, true, true);
	public static readonly HttpRequest SINGLEMODE_CREATE_TUTORIAL_ROOM = new HttpRequest("singlemode/CreateTutorialRoom", IndicatorType.Normal, true, true);
	public static readonly HttpRequest SINGLEMODE_GET_STORY = new HttpRequest("singlemode/GetStory", IndicatorType.Normal, true, true);
	public static readonly HttpRequest SINGLEMODE_GET_WORLD = new HttpRequest("singlemode/GetWorld", IndicatorType.Normal, true, true);
	public static readonly HttpRequest SINGLEMODE_REGULATION_CHECK = new HttpRequest("singlemode/RegulationCheck", IndicatorType.Normal, true, true);

	/// <summary>
	/// Title screen init and transfer.
	/// </summary>
	public static readonly HttpRequest TITLE_INIT = new HttpRequest("title/Init", IndicatorType.Normal, true, true);
	public static readonly HttpRequest TITLE_TRANSFER = new HttpRequest("title/Transfer", IndicatorType.Normal, true, true);

	/// <summary>
	/// Training start, finish and quick training.
	/// </summary>
	public static readonly HttpRequest TRAINING_FINISH_TRAINING = new HttpRequest("training/FinishTraining", IndicatorType.Normal, true, true);
	public static readonly HttpRequest TRAINING_GO_TRAINING = new HttpRequest("training/GoTraining", IndicatorType.Normal, true, true);
	public static readonly HttpRequest TRAINING_QUICK_TRAINING = new HttpRequest("training/QuickTraining", IndicatorType.Normal, true, true);

	/// <summary>
	/// Tutorial progress and sub-tutorial flags.
	/// </summary>
	public static readonly HttpRequest TUTORIAL_SET_PROGRESS = new HttpRequest("tutorial/SetProgress", IndicatorType.Normal, true, true);
	public static readonly HttpRequest TUTORIAL_SET_SUB_TUTORIAL = new HttpRequest("tutorial/SetSubTutorial", IndicatorType.Normal, true, true);
}
