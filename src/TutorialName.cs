/// <summary>
/// チュートリアル定義
/// この定義は各プロジェクトで変更できる
/// </summary>
public static class TutorialName
{
    /// <summary>
    /// チュートリアル中にエラーが起きた時に
    /// この文字が混入している時は心配いらねぇ！
    /// </summary>
    public const string 管理名 = "管理名";

    public const string TUTORIAL_TEST1 = "tutorial_test1";

	/// <summary>
	/// Each value is its constant name in lower case, e.g. TUTORIAL_GAME_START holds
	/// "tutorial_game_start".
	/// </summary>
	public const string TUTORIAL_GAME_START   = "tutorial_game_start";

	/// <summary>
	/// Battle steps run from 1 to 10 without zero padding, so in string order "tutorial_battle_10"
	/// sorts before "tutorial_battle_2".
	/// </summary>
	public const string TUTORIAL_BATTLE_1    = "tutorial_battle_1";
    public const string TUTORIAL_BATTLE_2    = "tutorial_battle_2";
    public const string TUTORIAL_BATTLE_3    = "tutorial_battle_3";
    public const string TUTORIAL_BATTLE_4    = "tutorial_battle_4";
    public const string TUTORIAL_BATTLE_5    = "tutorial_battle_5";
    public const string TUTORIAL_BATTLE_6    = "tutorial_battle_6";
    public const string TUTORIAL_BATTLE_7    = "tutorial_battle_7";
    public const string TUTORIAL_BATTLE_8    = "tutorial_battle_8";
    public const string TUTORIAL_BATTLE_9    = "tutorial_battle_9";
    public const string TUTORIAL_BATTLE_10   = "tutorial_battle_10";

	/// <summary>
	/// The result series has two steps, numbered the same way as the battle steps.
	/// </summary>
	public const string TUTORIAL_RESULT_1   = "tutorial_result_1";
    public const string TUTORIAL_RESULT_2   = "tutorial_result_2";

	/// <summary>
	/// A single home key with no step number, unlike the battle and result series.
	/// </summary>
	public const string TUTORIAL_HOME	= "tutorial_home";
}
