using System;

namespace Cosmicball
{
	/// <summary>
	/// 獲得した称号情報(title). クライアントは中身を参照しない.
	/// </summary>
	[Serializable]
	public class TitleData
	{
	}
}
