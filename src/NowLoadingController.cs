/*
 * Reads loading-screen tips from a comma-separated text asset in Awake and shows the caption and
 * content of a random tip. Each tip goes into the battle list, the menu list or both, depending on
 * its second field. SetData picks from the battle list for "Battle" and from the menu list
 * otherwise. OnClickButton repeats the pick with the same name to show another tip.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class NowLoadingController : WindowBase
{
	[System.Serializable]
	public class TipsData
	{
		public int no;
		public string caption;
		public string content;
		public string resource;
		public bool isBattle;
		public bool isMenu;

		/// <summary>
		/// The fields are number, category, caption, content and resource, so no field may contain
		/// a comma. "Battle" makes a tip battle-only, "Menu" makes it menu-only, and any other
		/// value puts it in both lists. A literal backslash-n in the content becomes a newline.
		/// </summary>
		public TipsData(string line)
		{
			string[] array = line.Split(new char[]{','});
			no = int.Parse(array[0]);
			isBattle = true;
			isMenu = true;
			if(array[1] == "Battle")
			{
				isMenu = false;
			}
			else if(array[1] == "Menu")
			{
				isBattle = false;
			}
			caption = array[2];
			content = array[3].Replace("\\n", "\n");
			resource = array[4];
		}

		/// <summary>
		/// This constructor leaves isBattle and isMenu false.
		/// </summary>
		public TipsData(int _no, string _caption, string _content, string _resource)
		{
			no = _no;
			caption = _caption;
			content = _content;
			resource = _resource;
		}
	}

	[System.Serializable]
	public struct Tips
	{
		public CMNUILabel title;
		public CMNUILabel caption;
		public CMNUILabel content;
		public UITexture image;     //非表示化

		public void SetData(TipsData data)
		{
			// キャプションとコンテンツのみ
			if(data != null)
			{
				caption.SafeText(data.caption);
				content.SafeText(data.content);
			}
		}
	}

	[SerializeField, DisplayName("TipsText")] private TextAsset m_Text;
	[SerializeField, DisplayName("Tips")] private Tips m_Tips;

	private int m_TotalCount = 0;

	private List<TipsData> m_ListBattle = new List<TipsData>();		// バトル用
	private List<TipsData> m_ListMenu = new List<TipsData>();		// グローバルメニュー用

	public override void Awake()
	{
		base.Awake();
		Serialize();
	}
	
	private void Serialize()
	{
		if(m_Text != null)
		{
			StringReader sr = new StringReader(m_Text.text);

			while (sr.Peek() > -1)
			{
				string line = sr.ReadLine();
				// Blank lines are skipped. A line with fewer than five fields makes the
				// constructor throw.
				if (!string.IsNullOrEmpty(line))
				{
					TipsData tips = new TipsData(line);
					if(tips.isBattle)
					{
						m_ListBattle.Add(tips);
					}
					if(tips.isMenu)
					{
						m_ListMenu.Add(tips);
					}
				}
			}
			// A tip in both lists is counted twice. SetData uses this total only to check whether
			// any tips exist.
			m_TotalCount = m_ListBattle.Count + m_ListMenu.Count;
		}
	}

	private string m_CurrentName = string.Empty;
	public void SetData(string name = "")
	{
		m_CurrentName = name;
		if(m_TotalCount > 0)
		{
			int number = 0;
			if(name == "Battle")
			{
				// バトル
				if(m_ListBattle.Count > 0)
				{
					// The integer Random.Range excludes its upper bound, so every index is valid.
					number = Random.Range(0, m_ListBattle.Count);
					m_Tips.SetData(m_ListBattle[number]);
				}
            }
            else
			{
				if(m_ListMenu.Count > 0)
				{
					number = Random.Range(0, m_ListMenu.Count);
					m_Tips.SetData(m_ListMenu[number]);
				}
            }
		}
	}

	public override void Open()
	{
		base.Open();
	}

    public void OnClickButton()
    {
        SetData(m_CurrentName);
    }
}
