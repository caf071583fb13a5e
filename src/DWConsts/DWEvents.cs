namespace DWConsts
{
	/// <summary>
	/// イベント(リストのクリック等のコールバック)の戻り値.
	/// </summary>
	public enum DWEvents
	{
		NONE = 0,	// 何もしない
	}
}
