/*
 * Edits a user name in a dialog. SetData loads the current name and the OK callback. The decide
 * button passes the input text to the callback, and both buttons close the window. Awake hooks the
 * input's change, submit and validate events. It also saves the input's own character limit and
 * sets that limit to 0, so the length is cut only in OnSubmit. While the field is unselected and
 * empty, Update refills it with the saved name.
 */
using UnityEngine;
using ElveVia;
using System;
using System.Text;

public class NameInputController : WindowBase
{
	[SerializeField, DisplayName("入力")] private UIInput m_Input;
	[SerializeField, DisplayName("タイトル")] CMNUILabel m_uiTitle = null;
	[SerializeField, DisplayName("メッセージ")] CMNUILabel m_uiMessage = null;
	[SerializeField, DisplayName("注意文")] CMNUILabel m_uiNotice = null;
	[SerializeField, DisplayName("変更ボタン")] GameObject m_ObjButton;

	private int m_CharacterLimit;

	UIButton[] m_ButtonArray;

    /// <summary>
    /// Relabels the linked decide and close buttons with system texts, chosen by object name. Other
    /// names are left alone.
    /// </summary>
    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        CMNUILabel label = param.gmo.GetComponentInChildren<CMNUILabel>();

        if(param.gmo.name == "BtnDecide")
        {
            label.SafeText(ElveVia.TextData.GetText("System", 10104));
        }
        else if(param.gmo.name == "BtnClose")
        {
            label.SafeText(ElveVia.TextData.GetText("System", 10105));    
        }
    }

	public override void Awake()
	{
		base.Awake();

		if(m_Input != null)
		{
			// EventDelegate finds CheckInput and OnSubmit by the method name strings, so renaming
			// those methods breaks these hooks.
			EventDelegate inputDel = new EventDelegate();
			inputDel.target = this;
			inputDel.methodName = "CheckInput";
			m_Input.onChange.Add(inputDel);

			EventDelegate submitDel = new EventDelegate();
			submitDel.target = this;
			submitDel.methodName = "OnSubmit";
			m_Input.onSubmit.Add(submitDel);
			
			m_Input.onValidate = OnInputValidate;
			m_Input.keyboardType = UIInput.KeyboardType.Default;

			// Must run before OnSubmit uses the limit. A limit of 0 or less turns truncation off.
			m_CharacterLimit = m_Input.characterLimit;
			m_Input.characterLimit = 0;
		}
		if(m_ObjButton != null)
		{
			m_ButtonArray = m_ObjButton.GetComponentsInChildren<UIButton>();
		}
	}

	private string m_UserName = string.Empty;
	private Action<string> m_OKFunc = null;

	public void SetData(string nameText, string title, string mess, string notice, Action<string> func)
	{
		m_UserName = nameText;
		m_OKFunc = func;
		if(m_Input != null)
		{
			m_Input.defaultText = m_UserName;
			m_Input.value = m_UserName;
		}
		m_uiTitle.SafeText(title);
		m_uiMessage.SafeText(mess);
		m_uiNotice.SafeText(notice);
		CheckInput();
	}

	private void Update()
	{
		if (m_Input != null &&
			!m_Input.isSelected &&
			string.IsNullOrEmpty(m_Input.value))
		{
			m_Input.value = m_UserName;
		}
	}

	public void CheckInput()
	{
		// The buttons are enabled only when the text differs from the saved name. An empty value
		// leaves them as they were.
		var inputValue = m_Input.value;
		if(!string.IsNullOrEmpty(inputValue))//Nullまたはコンポーネントが取れな状態での変更を防ぐため
		{
			if(m_ButtonArray != null)
			{
				foreach (var button in m_ButtonArray)
				{
					// For example, with the saved name "abc", typing "abd" enables the buttons and
					// going back to "abc" disables them.
					button.isEnabled = m_UserName != inputValue;
				}
			}
		}
	}

	public void OnSubmit()
	{
		var inputValue = m_Input.value;
		// Null characters are dropped before the length is measured. The input is rewritten only
		// when the cleaned text is over the limit: with a limit of 8, ten characters become the
		// first 8.
		StringBuilder sb = new StringBuilder(inputValue.Length);
		for(int i = 0; i < inputValue.Length; ++i)
		{
			var ch = inputValue[i];
			if(ch == 0)
			{
				continue;
			}
			sb.Append(ch);
		}
		if(m_CharacterLimit > 0 && sb.Length > m_CharacterLimit)
		{
			m_Input.value = sb.ToString(0, m_CharacterLimit);
		}
	}

	/// <summary>
	/// Returning '\0' rejects the character. Half-width and full-width spaces, line breaks and
	/// every UTF-16 surrogate are refused.
	/// </summary>
	public char OnInputValidate(string text, int pos, char ch)
	{
		// 半角スペース、全角スペースは入力できない
		if(ch == ' ' ||
			ch == '　')
		{
			return '\0';
		}
		
		if (ch == '\n' ||
			ch == '\r')
		{
			return '\0';
		}
		
		// サロゲートペアの途中で入力が止まってる場合
		if (pos > 0)
		{
			// Also refuses any character typed directly after a surrogate that is already in the
			// text.
			char preCh = text[pos - 1];
			//High
			if (0xD800 <= preCh &&
				preCh <= 0xDBFF)
			{
				return '\0';
			}
			//Low
			if (0xDC00 <= preCh &&
				preCh <= 0xDFFF)
			{
				return '\0';
			}
		}
		
		// サロゲートペアの文字は入力できない、サロゲートペアの文字はHigh、Lowの２文字に分けて入力させる
		//High
		if (0xD800 <= ch &&
			ch <= 0xDBFF)
		{
			return '\0';
		}
		//Low
		if (0xDC00 <= ch &&
			ch <= 0xDFFF)
		{
			return '\0';
		}
		return ch;
	}

	// OKボタンタップ
	public void OnClickButton_Decide()
	{
		// Truncates first, so the callback receives the limited text.
		OnSubmit();
		if(m_OKFunc != null)
		{
			m_OKFunc(m_Input.value);
		}
		Close(false);
	}

	// キャンセルボタンタップ
	public void OnClickButton_Close()
	{
		Close(false);
	}
}
