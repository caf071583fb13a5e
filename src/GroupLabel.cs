/*
 * Fills a group of heading, value, unit and append labels, and shows or hides its body object.
 * Awake saves the first colors of the heading and value labels so that the Reset color methods can
 * restore them. When the value and append fields point at the same label, both SetData overloads
 * write the joined text into that one label.
 */
using UnityEngine;

public class GroupLabel : ElveVia.CMNBehaviour
{
	[SerializeField, DisplayName("本体")]
	public GameObject m_ObjBody = null;
	[SerializeField, DisplayName("見出し(Text)")]
	public CMNUILabel m_LabelText = null;
	[SerializeField, DisplayName("値(Value)")]
	public CMNUILabel m_LabelValue = null;
	[SerializeField, DisplayName("単位(Unit)")]
	public CMNUILabel m_LabelUnit = null;
	[SerializeField, DisplayName("値(Append)")]
	public CMNUILabel m_LabelAppend = null;

	[SerializeField, DisplayName("追加値の表示形式")]
	private string m_FormatAppend = "({1}{0:D})";

	/// <summary>
	/// Makes sure the colors are captured only once, because SetTextColor and SetValueColor may
	/// call Awake before Unity does.
	/// </summary>
	private bool m_IsAwakeCalled = false;
	private Color m_DefaultTextColor = new Color(1f, 1f, 1f, 1f);
	private Color m_DefaultValueColor = new Color(1f, 1f, 1f, 1f);

	/// <summary>
	/// Only the first call copies the colors. A later call after a color change would otherwise
	/// save the changed color as the default.
	/// </summary>
	protected void Awake()
	{
		if(!m_IsAwakeCalled)
		{
			if(m_LabelText != null)
			{
				m_DefaultTextColor = m_LabelText.color;
			}
			if(m_LabelValue != null)
			{
				m_DefaultValueColor = m_LabelValue.color;
			}
		}
		m_IsAwakeCalled = true;
	}

	// 有効
	public void Enable()
	{
		m_ObjBody.SafeActive(true);
	}

	// 無効
	public void Disable()
	{
		m_ObjBody.SafeActive(false);
	}

	public void SetData(string text, string value, string append = "")
	{
		m_LabelText.SafeText(text);
		// A shared label gets the value and the append text joined, so "10" and "(+2)" become
		// "10(+2)". Separate labels each get their own part.
		if(m_LabelValue == m_LabelAppend)
		{
			m_LabelValue.SafeText(value + append);
		}
		else
		{
			m_LabelValue.SafeText(value);
			m_LabelAppend.SafeText(append);
		}
	}

	/// <summary>
	/// An append of zero shows nothing. With the default format, 5 shows "(+5)" and -5 shows
	/// "(-5)": the sign is written explicitly, so the number is formatted without its own.
	/// </summary>
	public void SetData(string text, int value, int append = 0)
	{
		m_LabelText.SafeText(text);
		m_LabelValue.SafeText(value.ToString());

		string strAppend = string.Empty;
		if(append != 0)
		{
			strAppend = string.Format(m_FormatAppend, Mathf.Abs(append), append > 0 ? "+" : "-");
		}

		// When both fields name one label, the value written above is overwritten with the value
		// plus the append text. For example, 10 and 3 give "10(+3)".
		if(m_LabelValue == m_LabelAppend)
		{
			m_LabelAppend.SafeText(value.ToString() + strAppend);
		}
		else
		{
			m_LabelAppend.SafeText(strAppend);
		}
	}

	public void SetTextColor(Color col)
	{
		// Editorで動いているため
		if(!m_IsAwakeCalled)
		{
			Awake();
		}
		if(m_LabelText != null)
		{
			m_LabelText.color = col;
		}
	}

	/// <summary>
	/// Restores the color saved by Awake. If Awake has not run yet, the starting white is used.
	/// </summary>
	public void ResetTextColor()
	{
		if(m_LabelText != null)
		{
			m_LabelText.color = m_DefaultTextColor;
		}
	}

	public void SetValueColor(Color col)
	{
		// Editorで動いているため
		if(!m_IsAwakeCalled)
		{
			Awake();
		}
		if(m_LabelValue != null)
		{
			m_LabelValue.color = col;
		}
	}

	public void ResetValueColor()
	{
		if(m_LabelValue != null)
		{
			m_LabelValue.color = m_DefaultValueColor;
		}
	}
}

public static class GroupLabelExtension
{
	/// <summary>
	/// Unlike GroupLabel.SetData, these leave the append label untouched and never join texts into
	/// a shared label.
	/// </summary>
	public static void SafeSetData(this GroupLabel self, string text, string value)
	{
		if(self != null)
		{
			self.m_LabelText.SafeText(text);
			self.m_LabelValue.SafeText(value);
		}
	}

	public static void SafeSetData(this GroupLabel self, string text, int value)
	{
		if(self != null)
		{
			self.m_LabelText.SafeText(text);
			self.m_LabelValue.SafeText(value.ToString());
		}
	}
}
