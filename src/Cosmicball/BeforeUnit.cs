using System;

namespace Cosmicball
{
	/// <summary>
	/// 修行前のユニット情報(before_unit). クライアントは中身を参照しない.
	/// </summary>
	[Serializable]
	public class BeforeUnit
	{
	}
}
