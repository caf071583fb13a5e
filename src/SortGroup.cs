/// <summary>
/// 描画のソートグループ(エフェクトの描画優先度)
/// </summary>
public class SortGroup
{
	public enum TYPE
	{
		PARTICLE = 0,	// パーティクル
	}
}
