using System.Text;
using UnityEngine;
using ElveVia;

/// <summary>
/// 情報テキスト(UnitNum)
/// </summary>
public class CmnInfoUnitNum : CMNBehaviour
{
	/// <summary>
	/// タイトル部分
	/// </summary>
	[DisplayName("タイトル部分のテキスト")]
	[SerializeField]
	private UILabel m_LabelTitle = null;
	
	/// <summary>
	/// 値部分
	/// </summary>
	[SerializeField]
	[DisplayName("値部分のテキスト")]
	private UILabel m_LabelValue = null;
	
	/// <summary>
	/// データを反映する
	/// </summary>
	/// <param name="title">タイトル文字列</param>
	/// <param name="num">表示する値</param>
	/// <param name="max">maxの値なら入力する。要らなければ0か未入力で</param>
	public void SetData(string title, int num, int max)
	{
		// タイトル部分
		if(m_LabelTitle != null)
		{
			m_LabelTitle.text = title;
		}
		
		// 値部分
		if(m_LabelValue != null)
		{
			StringBuilder _sb = new StringBuilder(16);
			_sb.Append(num);
			// Zero or negative max shows only the value, for example 5; max 10 gives 5/10.
			if(max > 0)
			{
				_sb.Append('/').Append(max);
			}
			
			m_LabelValue.text = _sb.ToString();
		}
	}
}
