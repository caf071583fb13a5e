using System;

namespace Cosmicball
{
	/// <summary>
	/// ユニットの限界突破素材情報.
	/// </summary>
	[Serializable]
	public class UnitLimitBreakMaterialInfo
	{
		public class ItemCost
		{
			/// <summary>
			/// アイテムID.
			/// </summary>
			public int item_id;
			/// <summary>
			/// 必要数.
			/// </summary>
			public int num;
			/// <summary>
			/// アイテム情報.
			/// </summary>
			public LimitBreakItem itemData;
		}

		/// <summary>
		/// 限界突破素材ID.
		/// </summary>
		public int limitbreak_material_id;
		/// <summary>
		/// マネー消費量.
		/// </summary>
		public int gmoney_cost;

		/// <summary>
		/// 必要素材情報.
		/// </summary>
		public UnitLimitBreakMaterialInfo.ItemCost[] items;

		public bool IsEnoughBreakMaterial
		{
			get
			{
				// A null items array means no materials are required.
				if(items == null)
				{
					//必要なし
					return true;
				}
				foreach(UnitLimitBreakMaterialInfo.ItemCost cost in items)
				{
					// A missing itemData means the item is not owned, so the check fails even if
					// num is 0.
					if(cost.itemData == null)
					{
						//所持なし
						return false;
					}
					if(cost.num > cost.itemData.num)
					{
						//必要素材以下
						return false;
					}
				}
				return true;
			}
		}
	}
}
