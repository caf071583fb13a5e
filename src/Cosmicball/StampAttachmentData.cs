using System;

namespace Cosmicball
{
	/// <summary>
	/// スタンプの報酬.
	/// </summary>
	[Serializable]
	public class StampAttachmentData : ItemData
	{
		/// <summary>ユニット情報(ユニット報酬の時)</summary>
		public UnitData unitData;
		/// <summary>エンブレム情報(エンブレム報酬の時)</summary>
		public EmblemData emblemData;
		/// <summary>状態(StampData.SendStatus)</summary>
		public int status;
	}
}
