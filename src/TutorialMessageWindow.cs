using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;


/// <summary>
/// メッセージを度演出付きで表示するためのクラス
/// </summary>
public class TutorialMessageWindow : ElveVia.CMNBehaviour
{
    #region Serialize Private Field

    /// <summary>
    /// 文字の表示間隔
    /// </summary>
    [FloatClamp(0.0f)]
    [DisplayName("文字表示間隔(秒)")]
    [SerializeField]
    private float m_MessageInterval = 0.1f;


    /// <summary>
    /// 名前用のラベルオブジェクト
    /// </summary>
    [SerializeField]
    [DisplayName("名前ラベル")]
    private UILabel m_LabelName;

    /// <summary>
    /// メッセージ用のラベルオブジェクト
    /// </summary>
    [DisplayName("セリフラベル")]
    [SerializeField]
    private UILabel m_LabelMessage;

    /// <summary>
    /// アイコンテクスチャオブジェクト
    /// </summary>
    [DisplayName("キャラアイコンテクスチャ")]
    [SerializeField]
    private UITexture m_TextureIcon;

    /// <summary>
    /// タップして次へオブジェクト
    /// </summary>
    [DisplayName("タップして次へオブジェクト")]
    [SerializeField]
    private GameObject m_ObjTap;

    #endregion

    /// <summary>
    /// スキップフラグ
    /// </summary>
    private bool m_RequestSkip = false;

    /// <summary>
    /// 現在の文字表示間隔
    /// </summary>
    private float m_CurrentMsgInterval = 0.1f;


    /// <summary>
    /// ウインドウの画面にデータをセットする
    /// </summary>
    /// <param name="name">名前</param>
    /// <param name="resource">リソース名</param>
    /// <param name="message">メッセージ</param>
    /// <param name="showTapNext">タップして次へのアイコンを表示するかどうか</param>
    public void SetData(string name, string resource, string message, bool showTapNext = false)
    {
        m_LabelName.SafeText(name ?? string.Empty);
        m_LabelMessage.SafeText( message ?? string.Empty);

        m_ObjTap.SafeActive(showTapNext);
    }


    /// <summary>
    /// メッセージを表示（演出付き）
    /// </summary>
    public IEnumerator ShowMessage(string name, string resource, string message, bool showTapNext = true)
    {
        // Greys or whitens only the icon texture; the labels keep their colour either way.
        SetActiveWindowFlag(true);

        m_ObjTap.SafeActive(false);
		
		m_LabelName.SafeText(name ?? string.Empty);
		// Cleared first so the typing effect starts from an empty label rather than the previous
		// message.
		m_LabelMessage.SafeText(string.Empty);
		
		base.gameObject.SetActive(true);
		
		// A skip left over from the previous message must not cut this one short.
		m_RequestSkip = false;
		
		m_CurrentMsgInterval = m_MessageInterval;
		
        // message must not be null here, unlike in SetData.
        var msgSb = new StringBuilder(message.Length);
        var tagSb = new StringBuilder(32);

        bool is_tag = false;
        bool is_emoji = false;

        // A '[' starts a tag that is collected into tagSb and executed at ']'. Text inside '{…}'
        // is still appended but not shown or waited on until '}', so an emoji sequence appears at
        // once.
        foreach (var m in message)
        {
            if (m == '[')
            {
                is_tag = true;
            }
            else if(m == '{')
            {
                is_emoji = true;
            }
            else if (m == '}')
            {
                is_emoji = false;
            }

            if (is_tag)
            {
                tagSb.Append(m);
            }
            else
            {
                msgSb.Append(m);
            }

            if (m == ']')
            {
                // "[]" alone is dropped; any longer tag runs, and unknown tags are written back
                // into the text as-is.
                if (tagSb.Length >= 2)
                {
                    yield return StartCoroutine(CommandExec(tagSb.ToString(), msgSb));
                }

                is_tag = false;
                tagSb.Length = 0;
            }

            // Each visible character is followed by one interval wait, which a skip ends early.
            if (!is_tag && !is_emoji)
            {
                m_LabelMessage.SafeText(msgSb.ToString());

                float start = Time.timeSinceLevelLoad;
                while (Time.timeSinceLevelLoad - start <= m_CurrentMsgInterval && !m_RequestSkip)
                {
                    yield return null;
                }
            }

            if (m_RequestSkip)
            {
                // On skip the whole raw message is shown at once with control tags stripped and
                // the name filled in, so text already typed is not repeated.
                message = ReplaceMessageAtSkip(message);
                m_LabelMessage.SafeText(message);
                break;
            }

        }
        
        m_ObjTap.SafeActive(showTapNext);
    }


    private IEnumerator CommandExec(string tag, StringBuilder sb)
    {
        // Strips the surrounding brackets, so "[wait:1.5]" gives the arguments "wait" and "1.5".
        string t = tag.Substring(1, tag.Length - 2);
        string[] commandArgs = t.Split(':');

        switch (commandArgs[0])
        {
            case "wait":
                float sec = 0.0f;
                // A bare "[wait]" or "[speed]" has no second argument and would index past the
                // array.
                if (float.TryParse(commandArgs[1], out sec))
                {
                    float start = Time.timeSinceLevelLoad;
                    while (Time.timeSinceLevelLoad - start <= sec && !m_RequestSkip)
                    {
                        yield return null;
                    }
                }
                break;

            case "speed":
                float speed = 0.0f;
                if (float.TryParse(commandArgs[1], out speed))
                {
                    // The new interval stays in effect until the next speed tag or the next
                    // message.
                    m_CurrentMsgInterval = speed;
                }
                else
                {
                    // An unparsable value restores the default interval from the inspector.
                    m_CurrentMsgInterval = m_MessageInterval;
                }
                break;

            case "username":
                // Inserted without any per-character delay, since the name is added in one step.
                sb.Append(Cosmicball.RuntimeData.UserName);
                break;

            default:
                sb.Append(tag);
                break;
        }
    }


    /// <summary>
    /// スキップされた時に、文字が流れている途中の文を全部表示する
    /// [wait:nn]や[speed:n.nn]は表示する必要なし
    /// </summary>
    private string ReplaceMessageAtSkip(string message)
    {
        message = message.Replace("[username]", Cosmicball.RuntimeData.UserName);

        var tags = new[] { "[wait", "[speed" };
        foreach (var t in tags)
        {
            int startIndex = 0;
            // After a removal the search resumes where the removed tag started, so adjacent
            // tags are still caught.
            while (startIndex <= message.Length)
            {
                var p = message.IndexOf(t, startIndex);

                if (p == -1) break;

                var end = message.IndexOf("]", p);

                // A tag with no closing ']' is left in the text.
                if (end != -1)
                {
                    message = message.Remove(p, (end - p) + 1);
                }

                startIndex = (end != -1) ? p : p + 1;
            }
        }

        m_LabelMessage.SafeText(message);

        return message;
    }


    /// <summary>
    /// スキップを掛ける
    /// </summary>
    public void Skip()
    {
        m_RequestSkip = true;
    }

    /// <summary>
    /// 「タップして次へ」表示を有効無効にする
    /// </summary>
    public void DisableTapNext()
    {
        m_ObjTap.SafeActive(false);
    }

    /// <summary>
    /// ウインドウがアクティブな状態かどうかのフラグをセットする
    /// 通常は白、非アクティブ時は灰色にする
    /// </summary>
    /// <param name="isActive">アクティブ状態かどうか</param>
    public void SetActiveWindowFlag(bool isActive)
    {
        Color32 c;
        if (isActive)
        {
            c = new Color32(255, 255, 255, 255);
        }
        else
        {
            c = new Color32(150, 150, 150, 255);
        }

        m_TextureIcon.color = c;
    }

}
