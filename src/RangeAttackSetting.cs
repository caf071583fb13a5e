/*
 * Holds range-attack panel data as a scriptable asset. For each of 25 panel positions,
 * RangeAttackInfo packs three values into one decimal int: the in-range flag in the ones digit,
 * the attack rate in the next four digits and the hit rate in the four above. After
 * deserialization, the serialized array is indexed by rangeId so GetCommandData can look it up.
 */
using UnityEngine;
using System.Collections.Generic;
public class RangeAttackSetting : CMNScriptableObject<RangeAttackSetting>, UnityEngine.ISerializationCallbackReceiver
{
	#region Debug以外からアクセスしちゃいけないやつら.
	#pragma warning disable 0414
	[System.Serializable]
	public class RangeAttackInfo
	{
		public bool is_absolute;				///< 絶対かどうか.
		public int[] panel_info;

		public void Set(int _panel_pos,int _is_absolute,bool is_range,int rate_attack,int rate_hit)
		{
			if(panel_info == null)
			{
				panel_info = new int[25];
			}

			is_absolute = _is_absolute == 1;
			// 10進数で、1桁目が射程内かどうか、その上4桁がアタック率、さらにその上4桁がヒットレート.
			panel_info[_panel_pos] = (is_range?1:0);
			// Example: in range, attack 120 and hit 85 give 1 + 1200 + 8500000 = 8501201. Clamping
			// to 9999 keeps each field inside its four digits, and the largest value, 999999991,
			// still fits an int. Each call overwrites the slot.
			panel_info[_panel_pos] += Mathf.Clamp(rate_attack,0,9999) * 10;
			panel_info[_panel_pos] += Mathf.Clamp(rate_hit,0,9999) * 100000;
		}

		// 指定のやつを返します.
		public int GetParam(int no,Battle.RangeInfoType _type)
		{
			switch(_type)
			{
			case Battle.RangeInfoType.IN_RANGE: 	// 射程内かどうか.
				return (panel_info[no] % 10) == 1 ? 1 : 0;
			case Battle.RangeInfoType.ATTACK_RATE: 	// 攻撃能力.
				// For 8501201, skipping 1 digit leaves 850120, and reading 4 digits gives 120;
				// skipping 5 digits gives 85.
				return GetAssignDigitValue(no,1,4);
			case Battle.RangeInfoType.HIT_RATE: 	// 命中補正.
				return GetAssignDigitValue(no,5,4);
			}
			// Any other type is logged and read as 0.
			Debug.LogError("無効な引数です. (no,RangeInfoType) = (" + no + "," + _type + ")");
            return 0;
		}
		// 指定の場所から指定の桁数分の値を取ってきます.
		private int GetAssignDigitValue(int no,int startDigit,int getDigit)
		{
            int data = panel_info[no];
            for (int i = 0; i < startDigit; ++i)
                data /= 10;

			int ret = 0;
            for(int i = 0;i < getDigit;i++)
			{
				ret += (data % 10) * (int)Mathf.Pow(10,i);
				data /= 10;
			}

			return ret;
		}
	}
	
	[System.Serializable]
	public class SerializableRangeAttackData
	{
		[DisplayName("RangeId")]
		public int rangeId;
		[DisplayName("コマンド一覧")]
		public RangeAttackInfo commands;
		[DisplayName("データ管理名")]
		public string name = string.Empty;
	}
	
	[SerializeField] private SerializableRangeAttackData[] m_SerializeData;
		
	private Dictionary<int,RangeAttackInfo> m_RangeAttackData;
        
    #pragma warning restore 0414
	#endregion
	public RangeAttackInfo GetCommandData(int rangeId)
	{
		if(m_RangeAttackData != null && m_RangeAttackData.ContainsKey(rangeId))
		{
			return m_RangeAttackData[rangeId];
		}
		// This returns null for an unknown id, and also before any deserialization has built the
		// dictionary.
		return null;
	}
	 
	/////////////////////////////////////////////////////////////////
	// ISerializationCallbackReceiver
	/////////////////////////////////////////////////////////////////
    public void OnBeforeSerialize()
    {
    }
    
    // シリアル化の後にハッシュ化.
    public void OnAfterDeserialize()
    {
		if(m_SerializeData != null)
		{
			if(m_RangeAttackData == null)
			{
				m_RangeAttackData = new Dictionary<int, RangeAttackInfo>();
			}
			
			// Clearing lets repeated deserialization rebuild the index from scratch.
			m_RangeAttackData.Clear();
			foreach(var data in m_SerializeData)
			{
				// On a duplicate rangeId, the first entry wins and later ones are logged and
				// skipped.
				if(m_RangeAttackData.ContainsKey(data.rangeId))
				{
					Debug.LogError("RangeId = " + data.rangeId + " は既に存在します.");
				}
				else
				{
					m_RangeAttackData.Add(data.rangeId,data.commands);
				}
			}
		}
    }


}
