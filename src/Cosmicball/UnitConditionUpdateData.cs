/*
 * Plain record of a unit's id, condition code and seconds until recovery.
 */
using LitJson;

namespace Cosmicball
{
	public class UnitConditionUpdateData
	{
		// ユニットID
		public int unit_id;

		// ユニットの状態
		public int condition;

		// 状態復帰までの秒数
		public int condition_next_sec;
		
		public UnitConditionUpdateData()
		{
			
		}
	}
}
