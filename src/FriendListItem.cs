/*
 * Displays one row of a friend-related list, such as friends, requests, search results, versus
 * matching or helpers. The linked button and unit prefabs report in through ReceiveLinkPrefab,
 * which fills the button, label, sound and unit-gadget references that OnItemShow later uses.
 * OnItemShow reads the row's Data, fills the club, rank and captain labels, then sets button
 * texts, sounds and the elapsed-time label according to the mode. It then stores the callbacks
 * that the click handlers forward to. In Helper mode the mode also decides the unit icon's
 * trimming and lets a click write the chosen helper into RuntimeData.
 */
using System;
using UnityEngine;
using ElveVia;
using Cosmicball;

/// <summary>
/// フレンドアイテム
/// </summary>
public class FriendListItem : ListItemGeneric<FriendListItem.Data>
{
    #region Field

    [SerializeField]
    [DisplayName("クラブ名")]
    private CMNUILabel m_LabelName = null;

    [SerializeField]
    [DisplayName("最終プレイ")]
    private CMNUILabel m_LabelTime = null;

    /// <summary>
    /// Shown only in Friend mode when support_has_been is set, and hidden again by Reset on the
    /// next non-Search show.
    /// </summary>
    [DisplayName("バフ付与済み(フレンド一覧)")]
    [SerializeField]
    private CMNUILabel m_LabelSupport = null;

    /// <summary>
    /// Helper-mode counterpart of m_LabelSupport, shown when support_has_been is set.
    /// </summary>
    [SerializeField]
    [DisplayName("バフ付与済み(助っ人一覧)")]
    private CMNUILabel m_LabelBuff = null;

    [DisplayName("クラブランク")]
    [SerializeField]
    private CMNUILabel m_LabelRank = null;

    [DisplayName("キャプテンユニット名")]
    [SerializeField]
    private CMNUILabel m_LabelUnitName = null;

    [SerializeField]
    [DisplayName("キャプテンスキル名")]
    private CMNUILabel m_LabelUnitSkill = null;

    [DisplayName("キャプテンスキルレベル")]
    [SerializeField]
    private CMNUILabel m_LabelUnitSkillLevel = null;

    /// <summary>
    /// Turned on only in Helper mode for entries with is_friend; Reset turns it off.
    /// </summary>
    [SerializeField]
    [DisplayName("フレンドマークオブジェクト")]
    private GameObject m_ObjFriend = null;

    // プレファブからリンクさせたもの
    private FriendData m_FriendData = null;
    /// <summary>
    /// Found under the linked prefab named "ButtonYes"; OnItemShow shows, enables and relabels it
    /// on every show.
    /// </summary>
    private CmnButton m_BtnYes = null;
    /// <summary>
    /// Only the No button's label is kept; its sound component is held separately in m_UiSoundNo.
    /// </summary>
    private CMNUILabel m_LabelBtnNo = null;
    private UIPlaySoundExtension m_UiSoundYes = null;
    private UIPlaySoundExtension m_UiSoundNo = null;

    /// <summary>
    /// Copied from Data at the end of OnItemShow; each click handler skips its call when the
    /// matching callback is null.
    /// </summary>
    private System.Action m_FuncClickHelper;
    private System.Action<UnitData> m_FuncClickItem;
    private System.Action<FriendData> m_FuncClickYes;
    private System.Action<FriendData> m_FuncClickNo;
    private System.Action<UnitData> m_FuncLongItem;

    /// <summary>
    /// Taken from any linked prefab that is not named "ButtonYes" or "ButtonNo", so the last such
    /// prefab to report wins.
    /// </summary>
    private UnitGadget m_UnitGadget = null;

    /// <summary>
    /// Besides choosing the layout in OnItemShow, this gates OnClickHelperBtn, OnLongEvent and the
    /// icon trimming in UnitAfterSetting.
    /// </summary>
    private AppDefine.EFriendMode m_Mode;
    private GameObject m_ObjBuff = null;

    #endregion Field

    #region Method

    #region Public

    #endregion Public

    #region Protected

    /// <summary>
    /// リンクするプレハブが読み込まれた時のコールバック
    /// </summary>
    /// <param name="param"></param>
    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        // The prefab's GameObject name picks which references are filled; every other name is
        // treated as the unit gadget holder.
        if (param.gmo.name == "ButtonYes")
        {
            m_BtnYes = param.gmo.GetComponentInChildren<CmnButton>();
            m_UiSoundYes = param.gmo.GetComponentInChildren<UIPlaySoundExtension>();
        }
        else if (param.gmo.name == "ButtonNo")
        {
            m_LabelBtnNo = param.gmo.GetComponentInChildren<CMNUILabel>();
            m_UiSoundNo = param.gmo.GetComponentInChildren<UIPlaySoundExtension>();
        }
        else
        {
            m_UnitGadget = param.gmo.GetComponentInChildren<UnitGadget>();
        }
    }

    /// <summary>
    /// 表示された時の関数
    /// </summary>
    /// <param name="index">読み込まれた順</param>
    /// <param name="item">データ</param>
    protected override void OnItemShow(int index, Data item)
    {
        m_FriendData = item.friendData;
        m_Mode = item.friendMode;
        // A row without friend data is hidden, and the method returns before the mode layout and
        // callbacks are touched.
        if (item.friendData == null)
        {
            this.gameObject.SafeActive(false);
            return;
        }

        // Reset clears markers left over from a recycled row; Search rows skip it, so those
        // objects keep whatever state they had.
        if (m_Mode != AppDefine.EFriendMode.Search)
        {
            this.Reset();
        }

        m_LabelName.SafeText(m_FriendData.club_name);
        // "{0:#,0}" groups thousands, so a rank of 12345 becomes "12,345" under a comma-grouping
        // culture before it is placed into text 700234.
        m_LabelRank.SafeText(CMNUtil.StrFormat(TextData.GetText("FriendList", 700234), String.Format("{0:#,0}", this.m_FriendData.user_rank)));
        // Without a captain unit, the unit name and skill labels are not written and keep their
        // earlier text.
        if (m_FriendData.captain_unit != null)
        {
            if (null != m_UnitGadget)
            {
                // The callback is assigned before SetData so that UnitAfterSetting is already in
                // place while the gadget is being filled.
                m_UnitGadget.AfterSetting = UnitAfterSetting;
                m_UnitGadget.SetData(m_FriendData.captain_unit, null, null, true);
            }
            m_LabelUnitName.SafeText(m_FriendData.captain_unit.short_name);
            SkillSlotData leaderSkillSlot = m_FriendData.captain_unit.GetSpecialActiveSkillSlot();
            // The skill name is written only when the special active slot and its skill both
            // exist.
            if (leaderSkillSlot != null && leaderSkillSlot.skill != null)
            {
                m_LabelUnitSkill.SafeText(leaderSkillSlot.skill.name);
            }
        }

        var diffTime = new TimeSpan();

        // The Yes button is re-shown and re-enabled on every show, because Helper mode hides it
        // and Friend mode can disable it on a reused row.
        m_BtnYes.SafeActive(true);
        m_BtnYes.Enable();

        // サウンド初期化
        if (null != m_UiSoundNo)
        {
            // Re-shown here because the VsMatching and Helper branches hide this sound object.
            m_UiSoundNo.gameObject.SafeActive(true);
        }

        m_ObjBuff.SafeActive(false);

        switch (m_Mode)
        {
            case AppDefine.EFriendMode.Friend:
                m_BtnYes.SafeText(TextData.GetText("FriendList", 700201));
                // Friend mode enables the Yes button only while supprot_possible is true.
                if (m_FriendData.supprot_possible)
                {
                    m_BtnYes.Enable();
                }
                else
                {
                    m_BtnYes.Disable();
                }
                m_LabelBtnNo.SafeText(TextData.GetText("FriendList", 700202));

                if (null != m_UiSoundNo)
                {
                    SoundData sound = SoundSetting.SearchData("se_008_cancel", SoundType.SE);
                    if (sound != null)
                    {
                        m_UiSoundNo.audioName = sound.name;
                    }
                }

                // Elapsed time is local now minus the parsed login string. A login 90.7 minutes
                // ago gives TotalMinutes 90.7, and the int cast truncates it to 90 for
                // GetTimeText. DateTime.Parse throws FormatException on a string it cannot read.
                diffTime = System.DateTime.Now - System.DateTime.Parse(m_FriendData.last_login_datetime);
                m_LabelTime.SafeText(CMNUtil.StrFormat(TextData.GetText("FriendList", 700200), AppUtil.GetTimeText((int)diffTime.TotalMinutes)));

                if (this.m_FriendData.support_has_been)
                {
                    this.m_LabelSupport.gameObject.SafeActive(true);
                    this.m_LabelSupport.SafeText(TextData.GetText("FriendList", 700233));
                }
                break;
            // Request rows measure time from request_time instead of the last login, and set both
            // the Yes and No sounds.
            case AppDefine.EFriendMode.Request:
                m_BtnYes.SafeText(TextData.GetText("FriendList", 700301));
                m_LabelBtnNo.SafeText(TextData.GetText("FriendList", 700302));

                if (null != m_UiSoundYes)
                {
                    SoundData sound = SoundSetting.SearchData("se_006_ok_light", SoundType.SE);
                    if (sound != null)
                    {
                        m_UiSoundYes.audioName = sound.name;
                    }
                }

                if (null != m_UiSoundNo)
                {
                    SoundData sound = SoundSetting.SearchData("se_008_cancel", SoundType.SE);
                    if (sound != null)
                    {
                        m_UiSoundNo.audioName = sound.name;
                    }
                }

                diffTime = System.DateTime.Now - System.DateTime.Parse(m_FriendData.request_time);
                m_LabelTime.SafeText(CMNUtil.StrFormat(TextData.GetText("FriendList", 700300), AppUtil.GetTimeText((int)diffTime.TotalMinutes)));
                break;
            // Search rows set only the Yes text and time label; the No label and both sounds keep
            // their previous values.
            case AppDefine.EFriendMode.Search:
                m_BtnYes.SafeText(TextData.GetText("FriendList", 700403));
                diffTime = System.DateTime.Now - System.DateTime.Parse(m_FriendData.last_login_datetime);
                m_LabelTime.SafeText(CMNUtil.StrFormat(TextData.GetText("FriendList", 700200), AppUtil.GetTimeText((int)diffTime.TotalMinutes)));
                break;
            case AppDefine.EFriendMode.VsMatching:
                m_BtnYes.SafeActive(true);
                m_UiSoundNo.gameObject.SafeActive(false);
                m_BtnYes.SafeText(TextData.GetText("Colosseum", 42100));
                // When a versus request is pending, a fixed text replaces the elapsed-time label.
                if (m_FriendData.is_request_vs)
                {
                    m_LabelTime.SafeText(TextData.GetText("FriendList", 700205));
                }
                else
                {
                    diffTime = System.DateTime.Now - System.DateTime.Parse(m_FriendData.last_login_datetime);
                    m_LabelTime.SafeText(CMNUtil.StrFormat(TextData.GetText("FriendList", 700200), AppUtil.GetTimeText((int)diffTime.TotalMinutes)));
                }
                break;
            case AppDefine.EFriendMode.Helper:
                // Helper rows hide the Yes button and No sound; selection goes through
                // OnClickHelperBtn instead.
                m_BtnYes.SafeActive(false);
                m_UiSoundNo.gameObject.SafeActive(false);
                diffTime = System.DateTime.Now - System.DateTime.Parse(m_FriendData.last_login_datetime);
                m_LabelTime.SafeText(CMNUtil.StrFormat(TextData.GetText("FriendList", 700200), AppUtil.GetTimeText((int)diffTime.TotalMinutes)));
                if (m_FriendData.is_friend)
                {
                    m_ObjFriend.SafeActive(true);
                }
                if (this.m_FriendData.support_has_been)
                {
                    this.m_LabelBuff.gameObject.SafeActive(true);
                    this.m_LabelBuff.SafeText(TextData.GetText("FriendList", 700235));
                }
                break;
        }

        // The callbacks are stored only after the layout succeeds, so a hidden null-data row keeps
        // the previous callbacks.
        m_FuncClickHelper = item.onClickHelper;
        m_FuncClickItem = item.onClickItem;
        m_FuncClickYes = item.onClickYes;
        m_FuncClickNo = item.onClickNo;
        m_FuncLongItem = item.onLongItem;
    }

    /// <summary>
    /// 非表示にされた時の関数
    /// </summary>
    /// <param name="index">読み込まれた順</param>
    /// <param name="item">データ</param>
    protected override void OnItemHide(int index, Data item)
    {

    }

    /// <summary>
    /// リストから削除された時点で呼び出される関数
    /// </summary>
    /// <param name="index">読み込みが完了した順</param>
    /// <param name="item">データ</param>
    protected override void OnItemRelease(int index, Data item)
    {

    }

    /// <summary>
    /// Hides the mode-specific markers, the buff label, the support label and the friend mark, and
    /// empties the skill-level label, so a reused row starts blank.
    /// </summary>
    private void Reset()
    {
        this.m_LabelBuff.gameObject.SafeActive(false);
        this.m_LabelSupport.gameObject.SafeActive(false);
        this.m_ObjFriend.SafeActive(false);
        this.m_LabelUnitSkillLevel.SafeText(string.Empty);
    }

    /// <summary>
    /// Called back from UnitGadget.AfterSetting. Only an object whose exact runtime type is
    /// GroupIcon is handled, and a subclass would fail the GetType comparison.
    /// </summary>
    private void UnitAfterSetting(System.Object obj)
    {
        if (null == obj)
        {
            return;
        }

        if (obj.GetType() == typeof(UnitGadget.GroupIcon))
        {
            var gadget = (UnitGadget.GroupIcon)obj;
            // Helper rows hide only the condition and favorite icons; every other mode also hides
            // rarity, level, cost and job.
            if (this.m_Mode == AppDefine.EFriendMode.Helper)
            {
                if (null != gadget.spriteCondition)
                {
                    gadget.spriteCondition.gameObject.SafeActive(false);
                }
                if (null != gadget.favoriteIcon)
                {
                    gadget.favoriteIcon.SafeActive(false);
                }
            }
            else
            { 
                if (null != gadget.spriteCondition)
                {
                    gadget.spriteCondition.gameObject.SafeActive(false);
                }
                if (null != gadget.favoriteIcon)
                {
                    gadget.favoriteIcon.SafeActive(false);
                }
                if (null != gadget.rarity)
                {
                    gadget.rarity.gameObject.SafeActive(false);
                }
                if (null != gadget.groupLevel)
                {
                    gadget.groupLevel.gameObject.SafeActive(false);
                }
                if (null != gadget.groupCost)
                {
                    gadget.groupCost.gameObject.SafeActive(false);
                }
                if (null != gadget.spriteJob)
                {
                    gadget.spriteJob.gameObject.SafeActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Forwards the captain unit, which can be null when the friend has none.
    /// </summary>
    public void OnClickBtn()
    {
        if (null != m_FuncClickItem)
        {
            m_FuncClickItem(m_FriendData.captain_unit);
        }
    }

    /// <summary>
    /// Acts only in Helper mode. It stores the helper's user id and captain unit id, using 0 when
    /// there is no captain, in RuntimeData. It then swaps a helper copy of the captain into the
    /// cached team and unit dictionaries before notifying the list.
    /// </summary>
    public void OnClickHelperBtn()
    {
        if (this.m_Mode == AppDefine.EFriendMode.Helper)
        {
            RuntimeData.HelperUserId = m_FriendData.friend_user_id;
            RuntimeData.HelperUnitId = m_FriendData.captain_unit != null ? m_FriendData.captain_unit.unit_id : 0;
            TeamUnitCollectionConverter.ReplaceHelperUnit(RuntimeData.dictTeamDataCache, RuntimeData.dictUnitDataCache, UnitData.CreateHelperCopyData(this.m_FriendData.captain_unit));
            if (m_FuncClickHelper != null)
            {
                m_FuncClickHelper();
            }
        }
    }

    public void OnClickYes()
    {
        if (null != m_FuncClickYes)
        {
            m_FuncClickYes(m_FriendData);
        }
    }

    public void OnClickNo()
    {
        if (null != m_FuncClickNo)
        {
            m_FuncClickNo(m_FriendData);
        }
    }

    /// <summary>
    /// Long presses are forwarded only for Helper rows; other modes ignore them.
    /// </summary>
    public void OnLongEvent()
    {
        if ((null != m_FuncLongItem) && (this.m_Mode == AppDefine.EFriendMode.Helper))
        {
            m_FuncLongItem(m_FriendData.captain_unit);
        }
    }

    #endregion Protected

    #endregion Method

    /// <summary>
    /// リストのデータ
    /// </summary>
    public struct Data
    {
        /// <summary>
        /// A null friendData makes OnItemShow hide the row; friendMode picks the layout, and any
        /// callback may be left null.
        /// </summary>
        public FriendData friendData;
        public AppDefine.EFriendMode friendMode;
        public System.Action<UnitData> onClickItem;
        public System.Action onClickHelper;
        public System.Action<FriendData> onClickYes;
        public System.Action<FriendData> onClickNo;
        public System.Action<UnitData> onLongItem;
    };
}
