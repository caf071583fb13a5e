/*
 * Defines serializable records for skill parameter effects. SkillParamData pairs an id with an
 * array of ParamData entries. Each ParamData carries a parameter type, up to four values, and the
 * target and skill slot it applies to. The constructor starts the target and slot at -1 and every
 * other value at 0.
 */
using UnityEngine;

using ElveVia.Extension;

namespace Cosmicball
{
	[System.Serializable]
	public class ParamData
	{
		// ターゲットクロッグ番号
		// 自分自身は-1
		public int unitClogsNo;

		// スキル枠番号
		// ダメージ減算値の0をマージし終えているか判別用
		public int skillIndex;

		// -------------------------------------------------------------------------------------------------------------
		// 攻撃時パラメータ追加効果
		// -------------------------------------------------------------------------------------------------------------
		//
		// ▽param_type
		// 10:実効ATK(仕様了解済:区画補正あり、個性補正なし)
		// 11:下限攻撃力
		// 12:個性補正値(事前計算)
		// 13:ダメージ計算値
		// 15:HP減少割合(適用時点でのHPを参照し、最後に一度だけ変動させる)
		//
		// ▽param1～
		// 固定値 or 計算後の値を1～4で格納
		public int param_type;
		public int param1;
		public int param2;
		public int param3;
		public int param4;

		public ParamData()
		{
			unitClogsNo = -1;
			skillIndex = -1;

			param_type = 0;
			param1 = 0;
			param2 = 0;
			param3 = 0;
			param4 = 0;
		}
	}
	
	[System.Serializable]
	public class SkillParamData
	{
		// パラメータ追加用ID
		public int param_id;
		
		// パラメータ配列
		public ParamData[] param_data;
	}
}
