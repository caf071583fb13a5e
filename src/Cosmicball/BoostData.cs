/*
 * One boost item offered before a battle, with its icon name and the item cost of using it.
 */
using System;

namespace Cosmicball
{
	/// <summary>
	/// バトル前に使うブーストアイテム.
	/// </summary>
	[Serializable]
	public class BoostData
	{
		public int boost_id;
		public string name;
		public string description;
		/// <summary>アイコンのスプライト名</summary>
		public string resource;
		/// <summary>使用に必要なアイテムと数</summary>
		public ItemData cost_item;
	}
}
