/// <summary>
/// AI用の乱数生成. mt19937と同じ生成器で状態だけを別に持つ
/// </summary>
public class mt19937b
{
	private static readonly mt19937 s_Instance = new mt19937();

	/// <summary>
	/// シードを設定する
	/// </summary>
	public static void sgenrand(uint seed)
	{
		s_Instance.Seed(seed);
	}

	/// <summary>
	/// 0以上の乱数(31bit)を返す
	/// </summary>
	public static int irand()
	{
		return s_Instance.Next();
	}
}
