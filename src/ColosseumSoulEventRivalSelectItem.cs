/*
 * Shows one difficulty row and reports it. SetData takes the matched stage: it sets the difficulty
 * label, the description and the condition icon, and stores the callback. OnClickButtonChallenge
 * passes the row's Mode, as an int, to that callback.
 */
using System;
using UnityEngine;
using ElveVia;

public class ColosseumSoulEventRivalSelectItem : CMNBehaviour
{
    [SerializeField]
    [DisplayNameAttribute("難易度ラベル")]
    private CMNUILabel m_DifficultyLabel;
    [SerializeField]
    [DisplayNameAttribute("説明文ラベル")]
    private CMNUILabel m_DetailLabel;
    [SerializeField]
    [DisplayNameAttribute("コンディションアイコン")]
    private UISprite m_IconSprite;

    private Action<int> m_OnSelectCallback;

    public enum Difficulty
    {
        Easy = 1,
        Normal,
        Hard,
    }
    /// <summary>
    /// Default used until the rival-select controller assigns Mode from the prefab number.
    /// </summary>
    private Difficulty m_Difficulty = Difficulty.Easy;
    /// <summary>
    /// 難易度
    /// </summary>
    public Difficulty Mode
    {
        get { return m_Difficulty; }
        set { m_Difficulty = value; }
    }

    public void NotifyCreateLinkPrefab(LinkPrefab.SendParam param)
    {
        var label = param.gmo.GetComponent<CmnButton>();
        if (null != label)
        {
            label.SetText(TextData.GetText("Colosseum", 40407));
        }
    }

    public void SetData(Cosmicball.SoulEventStageData stage, Action<int> selectCallback)
    {
        // Difficulty is 1-based, so difficulty 3 gives index 2 and text ID 40712; a null stage
        // gives 0 and leaves the labels unchanged.
        int index = (null != stage) ? stage.difficulty - 1 : 0;

        m_OnSelectCallback = selectCallback;

        if (null != stage)
        {
            m_DifficultyLabel.SafeText(TextData.GetText("Colosseum", 40710 + index));
            m_DetailLabel.SafeText(stage.text);

            var sprite = m_IconSprite.spriteName;
            // The last two characters of the current sprite name are replaced by the zero-padded
            // condition, e.g. "icon_01" with condition 5 becomes "icon_05"; the name needs at
            // least two characters.
            sprite = sprite.Substring(0, sprite.Length - 2) + string.Format("{0:D2}", stage.condition);
            m_IconSprite.spriteName = sprite;
        }
    }

    public void OnClickButtonChallenge()
    {
        if(null != m_OnSelectCallback)
        {
            // Sends 1, 2 or 3 for Easy, Normal or Hard.
            m_OnSelectCallback((int)m_Difficulty);
        }
    }
}
