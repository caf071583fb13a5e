/*
 * Shows one character's line in a message window, revealing it one character at a time and
 * applying inline bracket commands as it goes. ShowMessage drives the reveal and passes each
 * completed [..] tag to CommandExec; text inside {..} is added without pausing, so it appears in
 * one step. Skip sets a flag that the reveal and wait loops check. After that the whole message is
 * shown at once, with wait and speed tags removed and username tags replaced. SetActiveWindowFlag
 * brightens or greys the icon and labels to mark who is speaking.
 */
using System;
using UnityEngine;
using System.Collections;
using ElveVia;
using System.Collections.Generic;

/**
 * ストーリーメッセージウィンドウ
 */
public class StoryMessageWindow : CMNBehaviour
{
    [DisplayName("名前ラベル")]
    [SerializeField]
    UILabel m_LabelName = null;
    [DisplayName("セリフラベル")]
    [SerializeField]
    UILabel m_LabelMessage = null;
    [DisplayName("文字表示間隔(秒)")]
    [SerializeField]
    [FloatClamp(0)]
    float m_MessageInterval = 0.1f;
    [DisplayName("キャラアイコンテクスチャ")]
    [SerializeField]
    UITexture m_TextureIcon = null;
    [DisplayName("キャラアイコンのロード用")]
    [SerializeField]
    DWLoadTexture m_LoadTexture = null;
    [DisplayName("右側に顔アイコンが来るときの配置場所")]
    [SerializeField]
    GameObject m_ObjRightIconPos = null;
    [DisplayName("タップして次へオブジェクト")]
    [SerializeField]
    GameObject m_ObjTap = null;

    /// <summary>
    /// Set by Skip and reset at the start of every ShowMessage call.
    /// </summary>
    bool m_RequestSkip = false;
    /// <summary>
    /// The icon resource last loaded; a repeated speaker skips loading the texture again.
    /// </summary>
    string m_LastResource = null;
    /// <summary>
    /// Per-character delay for the current line. It starts at m_MessageInterval, and a [speed:x]
    /// tag changes it until the line ends.
    /// </summary>
    float m_CurrentMsgInterval = 0.1f;
    public void SetRightMode()
    {
        if (m_ObjRightIconPos == null || m_LoadTexture == null)
        {
            return;
        }
        // Moves the icon loader to the world position of the right-side anchor; it does nothing if
        // either reference is unset.
        m_LoadTexture.transform.position = m_ObjRightIconPos.transform.position;
    }

    public IEnumerator ShowMessage(string name, string resource, string message, bool showTapNext = true)
    {
        SetActiveWindowFlag(true);
        m_ObjTap.SafeActive(false);
        if (m_LastResource != resource)
        {
            string charaIconTextureFile = AppUtil.GetPathCharaTexture(resource, AppDefine.ECharaTextureType.eFIconL);
            m_LoadTexture.ChangeTexture(charaIconTextureFile);
            m_LastResource = resource;
        }
        m_LabelName.SafeText(name ?? string.Empty);
        m_LabelMessage.SafeText(string.Empty);
        this.gameObject.SetActive(true);
        m_RequestSkip = false;
        // Reset so that a [speed] tag from an earlier line does not carry over.
        m_CurrentMsgInterval = m_MessageInterval;
        System.Text.StringBuilder msgSb = new System.Text.StringBuilder(message.Length);
        System.Text.StringBuilder tagSb = new System.Text.StringBuilder(32);
        bool is_tag = false;
        bool is_emoji = false;
        // Trace for "Hi [username]!": H and i each appear after one interval; the tag's characters
        // go to tagSb unseen; at ] CommandExec appends the user name, which shows in the same
        // step; then ! follows.
        for (int i = 0; i < message.Length; i++)
        {
            char c = message[i];
            if (c == '[')
            {
                is_tag = true;
                Debug.LogWarning("tag start");
            }else if (c == '{'){
                is_emoji = true;
            }else if (c == '}'){
                is_emoji = false;
            }
            if (is_tag)
            {
                tagSb.Append(c);
            }
            else
            {
                msgSb.Append(c);
            }
            if (c == ']')
            {
                // A ] with no open tag has already gone into the visible text and leaves tagSb
                // empty, so no command runs for it.
                if (2 <= tagSb.Length)
                {
                    yield return StartCoroutine(CommandExec(tagSb.ToString(), msgSb));
                }
                is_tag = false;
                tagSb.Length = 0;
            }

            if (!is_tag && !is_emoji)
            {
                m_LabelMessage.SafeText(msgSb.ToString());
                float start = Time.timeSinceLevelLoad;
                // Each character waits for the current interval, or until a skip is requested.
                while (Time.timeSinceLevelLoad - start <= m_CurrentMsgInterval && !m_RequestSkip)
                {
                    yield return null;
                }
            }
            // On skip, the original full message is processed again, not msgSb, so tags the loop
            // had not reached yet are handled too.
            if (m_RequestSkip)
            {
                message = ReplaceMessageAtSkip(message);
                m_LabelMessage.SafeText(message);
                break;
            }
        }
        m_ObjTap.SafeActive(showTapNext);
    }

    private IEnumerator CommandExec(string tag, System.Text.StringBuilder sb)
    {
        // Strips the outer brackets: "[wait:0.5]" becomes "wait:0.5" and then {"wait", "0.5"}.
        // Names are compared case-sensitively against the lower-case labels below.
        string t = tag.Substring(1, tag.Length - 2);
        string[] commandArgs = t.Split(':');
        switch (commandArgs[0])
        {
            case "wait":
                // [WAIT:0.1]
                float sec = 0;
                // A missing or unparsable value means no pause; the pause also ends early on skip.
                if (commandArgs.Length > 1 && float.TryParse(commandArgs[1], out sec))
                {
                    float start = Time.timeSinceLevelLoad;
                    while (Time.timeSinceLevelLoad - start <= sec && !m_RequestSkip)
                    {
                        yield return null;
                    }
                }
                break;
            case "speed":
                // [SPEED]
                float speed = 0;
                // [speed:0.05] sets a 0.05 s delay per character; [speed] with no value restores
                // the inspector default.
                if (commandArgs.Length > 1 && float.TryParse(commandArgs[1], out speed))
                {
                    m_CurrentMsgInterval = speed;
                }
                else
                {
                    m_CurrentMsgInterval = m_MessageInterval;
                }
                break;
            case "username":
                // [USERNAME]
                sb.Append(Cosmicball.RuntimeData.UserName);
                break;
            default:
                // Unknown tags go back into the text unchanged, brackets included.
                sb.Append(tag);
                break;
        }
    }

    /// <summary>
    /// スキップ時、メッセージ中のコマンドを整理する
    /// </summary>
    /// <param name="message"></param>
    /// <returns></returns>
    private string ReplaceMessageAtSkip(string message)
    {
        // Only the exact lower-case form [username] is replaced.
        message = message.Replace("[username]", Cosmicball.RuntimeData.UserName);
        var commands = new string[] { "[wait", "[speed" };
        foreach (var command in commands)
        {
            int searchPos = 0;
            while (true)
            {
                // Example: "a[wait:1]b" becomes "ab". A tag is cut through its ], and the search
                // resumes at the same index because the text after it has shifted left.
                int commandHeadPos = message.IndexOf(command, searchPos);
                if (commandHeadPos == -1)
                {
                    break;
                }
                int commandTailPos = message.IndexOf("]", commandHeadPos);
                if (commandTailPos != -1)
                {
                    message = message.Remove(commandHeadPos, commandTailPos - commandHeadPos + 1);
                }
                // An unclosed "[wait" is left in place, and the search steps one character past it
                // so the loop can end.
                searchPos = commandTailPos != -1 ? commandHeadPos : commandHeadPos + 1;
            }
        }
        // Shows the cleaned text here as well; ShowMessage then sets the same text again.
        m_LabelMessage.SafeText(message);
        return message;
    }

    public void Skip()
    {
        m_RequestSkip = true;
    }

    public void DisableTapNext()
    {
        m_ObjTap.SafeActive(false);
    }

    /// <summary>
    /// Full white for the speaker and grey 150 for the other window; alpha stays 255 in both cases.
    /// </summary>
    public void SetActiveWindowFlag(bool isActive)
    {
        Color32 color;
        if (isActive)
        {
            color = new Color32(255, 255, 255, 255);
        }
        else
        {
            color = new Color32(150, 150, 150, 255);
        }

        m_TextureIcon.color = color;
        m_LabelName.color = color;
        m_LabelMessage.color = color;
    }
}
