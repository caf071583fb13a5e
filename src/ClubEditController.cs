/*
 * Shows the club's profile and serves as the hub for editing it. SetData fills labeled rows from
 * the club-house server data and loads the emblem and rating icons. Its buttons open the emblem
 * list, the name-input dialog, the VIP menu, or a copy of the club ID to the clipboard. A name
 * change is sent to the server. On success, the new name is written to the shown row, to runtime
 * data and to the local save.
 */
using Cosmicball;
using ElveVia;
using UnityEngine;

public class ClubEditController : AppWindowBase
{
    private const int MAX_PARAM_NUM = 5;

    /// <summary>クラブ一覧</summary>
    //--------------------------------------------------------------------------------------------	
    [DisplayName("クラブ名")]
    [SerializeField]
    private GroupLabel m_GroupName = null;

    [DisplayName("称号")]
    [SerializeField]
    private GroupLabel m_GroupEmblem = null;


    [DisplayName("レーティングのランク")]
    [SerializeField]
    private GroupLabel m_GroupRatingRank = null;


    [DisplayName("レーティングPt")]
    [SerializeField]
    private GroupLabel m_GroupRatingPt = null;

    [DisplayName("ヒーロー数")]
    [SerializeField]
    private GroupLabel m_GroupUnit = null;

    [DisplayName("フレンド数")]
    [SerializeField]
    private GroupLabel m_GroupFriend = null;

    [DisplayName("VIP")]
    [SerializeField]
    private GroupLabel m_GroupVip = null;

    [DisplayName("フレンドID")]
    [SerializeField]
    private GroupLabel m_GroupFriendId = null;

    [DisplayName("クラブID")]
    [SerializeField]
    private GroupLabel m_GroupClubId = null;

    private ClubData m_ClubData = null;

    private NameInputController m_CtrlNameInputDialog;          // 名前入力ダイアログ


    /// <summary>
    /// Filled by ReceiveLinkPrefab_Emblem. It stays null if no linked object named EmblemIcon
    /// arrives, and SetEmblem then skips drawing.
    /// </summary>
    DWLoadTexture           m_EmblemTex;			// アイコンテクスチャ
    /// <summary>
    /// Filled by ReceiveLinkPrefab_Emblem from the object named RatingRankIcon. SetRatigIcon skips
    /// drawing while it is null.
    /// </summary>
    DWLoadTexture           m_RatingTex;			// アイコンテクスチャ

    /// <summary>
    /// The copy-confirmation dialog, built on first use by OpenDialogCopy.
    /// </summary>
    private AppDialog			m_Dialog;

    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        CMNUILabel clubNameLb = null;
        CMNUILabel emblemLb = null;
        CMNUILabel vipLb = null;

        // The checks form an else-if chain, so each linked object gets at most one label.
        if (param.SetComponentToObjectWithNameCheck(ref clubNameLb, "ButtonClubName", true))
        {
            clubNameLb.text = TextData.GetText("ClubHouse", 32001);
        }
        else if (param.SetComponentToObjectWithNameCheck(ref emblemLb, "ButtonClubEmblem", true))
        {
            emblemLb.text = TextData.GetText("ClubHouse", 32000);
        }
        else if (param.SetComponentToObjectWithNameCheck(ref vipLb, "ButtonVIP", true))
        {
            vipLb.text = TextData.GetText("ClubHouse", 32002);
        }
        else if (param.gmo.name == "ButtonCopy")
        {
            // Every label under the copy button gets the same text.
            CMNUILabel[] lbs = param.gmo.GetComponentsInChildren<CMNUILabel>();
            foreach (CMNUILabel lb in lbs)
            {
                lb.SafeText(TextData.GetText("System", 10128));
            }
        }
    }

    /// <summary>
    /// Only captures the two icon components. The empty branches just stop the chain after the
    /// first match.
    /// </summary>
    public void ReceiveLinkPrefab_Emblem(LinkPrefab.SendParam param)
    {
        if (param.SetComponentToObjectWithNameCheck(ref m_EmblemTex, "EmblemIcon", true))
        {

        }
        else if (param.SetComponentToObjectWithNameCheck(ref m_RatingTex, "RatingRankIcon", true))
        {

        }
    }

    /// <summary>
    /// データの設定
    /// </summary>
    public void SetData(ClubHouseScene.ClubHouseSeverData data , ClubHouseScene.ClubHouseCtrlParam ctrlParam)
    {
        SettingWidget(TextData.GetText("Caption", 400208), string.Empty);
        m_ClubData = data.clubData;

        // Each row pairs a caption text with a value. A missing emblem or rating rank shows
        // "none", and missing VIP data shows "0".
        m_GroupName.SafeSetData(TextData.GetText("ClubHouse", 31900), m_ClubData.name);
        m_GroupEmblem.SafeSetData(TextData.GetText("ClubHouse", 31901), m_ClubData.CurrentEmblem != null ? m_ClubData.CurrentEmblem.name : "none");
        m_GroupRatingRank.SafeSetData(TextData.GetText("ClubHouse", 31902), data.ratingRankData != null ? data.ratingRankData.name : "none");
        m_GroupRatingPt.SafeSetData(TextData.GetText("ClubHouse", 31903), data.allRatingPt.ToString());
        // Shown as "count/limit", for example 12 owned units with a limit of 50 gives "12/50".
        m_GroupUnit.SafeSetData(TextData.GetText("ClubHouse", 31904), data.dictUnit.Count.ToString() + "/" + data.unitLimit.ToString());
        m_GroupFriend.SafeSetData(TextData.GetText("ClubHouse", 31905), data.friendNum.ToString() + "/" + data.friendMaxNum.ToString());
        m_GroupVip.SafeSetData(TextData.GetText("ClubHouse", 31906), data.user_vip_data != null ? data.user_vip_data.level.ToString() : "0");
        m_GroupFriendId.SafeSetData(TextData.GetText("ClubHouse", 31907), data.friendID);
        m_GroupClubId.SafeSetData(TextData.GetText("ClubHouse", 31908), data.clubID);
        // Icons are drawn last, after the rows, using the emblem id and rank data just read.
        SetEmblem(m_ClubData.emblem_id);
        SetRatigIcon(data.ratingRankData);

    }

    /// <summary>
    /// エンブレムの更新
    /// </summary>
    public void SetEmblem(int emblem_id)
    {
        // The id is stored on the club data before CurrentEmblem is read.
        m_ClubData.emblem_id = emblem_id;
        EmblemData ed = m_ClubData.CurrentEmblem;

        if(ed != null &&( m_EmblemTex != null ))
        {
            CMNDebug.Log("Emblem " + ed.name);
            // Four texture paths are passed in order: the emblem's resource followed by
            // emblem_resource1 to emblem_resource3.
            m_EmblemTex.ChangeTexture(new string[]{ AppUtil.GetPathEmblemTexture(ed.resource),
                AppUtil.GetPathEmblemTexture(ed.emblem_resource1), 
                AppUtil.GetPathEmblemTexture(ed.emblem_resource2), 
                AppUtil.GetPathEmblemTexture(ed.emblem_resource3) });
        }
    }


    private void SetRatigIcon(RatingRankData data)
    {
        if (data == null || m_RatingTex == null)
        {
            return;
        }

        // The rank icon path is built from data.rank.
        m_RatingTex.ChangeTexture(AppUtil.GetPathRank(data.rank));
    }


    /// <summary>
    /// 名前入力ダイアログ生成
    /// </summary>
    private void CreateNameInputDialog()
    {
        // The dialog is built once from a linked prefab through the ClubHouseScene, with a 50%
        // black background. Later opens reuse it.
        if (m_CtrlNameInputDialog == null)
        {
            ClubHouseScene scene = SceneBase.Instance as ClubHouseScene;
            GameObject gmo = scene.CreateLinkPrefab("[Dialog]ClubNameChange");
            m_CtrlNameInputDialog = gmo.GetComponent<NameInputController>();
            m_CtrlNameInputDialog.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f), null);
        }

        if (m_CtrlNameInputDialog != null)
        {
            // Open runs before SetData. Each open refills the current name, the three texts and
            // the OnClickNameInput callback.
            m_CtrlNameInputDialog.Open();
            m_CtrlNameInputDialog.SetData(m_ClubData.name, TextData.GetText("ClubHouse", 32100), TextData.GetText("ClubHouse", 32110), TextData.GetText("ClubHouse", 32120), OnClickNameInput);
        }
    }

    private void OnClickNameInput(string nameText)
    {
        // Whatever the dialog returns is sent to the server without further checks here.
        RequestEditName(nameText);
    }

    /// <summary>
    /// 名前入力
    /// </summary>
    public void OnClickButton_ChangeName()
    {
        CreateNameInputDialog();
    }

    /// <summary>
    /// エンブレム変更
    /// </summary>
    public void OnClickButton_Emblem()
    {
        ClubHouseScene scene = SceneBase.Instance as ClubHouseScene;
        // Moves to the emblem list menu. The emblem is saved there, not in this window.
        scene.OpenMenuAnimWait((int)ClubHouseScene.MENU_TYPE.CLUB_EDIT_EMBLEM);
    }

    /// <summary>
    /// 決定ボタン
    /// </summary>
	public void OnClickButton_Decide()
	{
        AppScene scene = SceneBase.Instance as AppScene;
        // Goes back to the club-house menu without sending anything, since name changes are
        // already saved by their own request.
        scene.OpenMenuAnimWait((int)ClubHouseScene.MENU_TYPE.CLUBHOUSE);
	}

    /// <summary>
    /// Vipボタン
    /// </summary>
    public void OnClickButton_Vip()
    {
        OpenDialogVip();
    }

    /// <summary>
    /// コピーボタン
    /// </summary>
    public void OnClickButton_Copy()
    {
        if (m_GroupClubId != null && m_GroupClubId.m_LabelValue != null)
        {
            // Copies the club ID as shown in its row label.
            NativeAccessor.Clipboard = m_GroupClubId.m_LabelValue.text;
        }

        // The dialog opens even when the label is missing and nothing was copied.
        OpenDialogCopy();
    }


    public void OpenDialogVip()
    {
        AppScene scene = SceneBase.Instance as AppScene;
        scene.OpenMenuAnimWait((int)ClubHouseScene.MENU_TYPE.CLUBINFO_RATING_VIP);
    }
    
	private void OpenDialogCopy()
	{
		// A medium close-only dialog, built once under the 2D panel and reused.
		if(m_Dialog == null) {
			GameObject panel = SceneBase.Instance.Panel2D();
			m_Dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eClose, "CopyDialog", panel != null ? panel.transform : null);
		}
		
		if(m_Dialog != null) {
			string message = TextData.GetText("ClubHouse", 32600);
			string memo = TextData.GetText("ClubHouse", 32601);				// メモ
			m_Dialog.SetData(message, memo, null);
			// A null second text is passed because the dialog has only the close button.
			m_Dialog.SetButtonText(TextData.GetText("System", 10105), null);
			m_Dialog.Open();
		}
	}


    private void RequestEditName(string name)
    {
        // Input stays locked until ResponseEditName runs.
        SceneBase.Instance.LockInput();
        RequestData_ClubHouseEditName requestData = new RequestData_ClubHouseEditName(name);
        HttpRequestManager.Request(HttpRequestDefine.CLUBHOUSE_EDIT_NAME, requestData, ResponseEditName);
    }

    private void ResponseEditName(HttpMsgPackRequest response)
    {
        // Unlocked first, so failure paths also release input.
        SceneBase.Instance.UnLockInput();
        if (response.isSuccess)
        {
            ResponseData_ClubHouseEditName rdata = response.GetResponseData<ResponseData_ClubHouseEditName>();
            if (rdata != null && rdata.isSuccess == true)
            {
                // The name returned by the server is used rather than the typed text, for the
                // data, the row label and the runtime user name.
                m_ClubData.name = rdata.name;
                m_GroupName.SafeSetData(TextData.GetText("ClubHouse", 31900), m_ClubData.name);
                RuntimeData.UserName = rdata.name;

                // クライアントセーブも更新しておく
                SDUserData sd = SaveDataAccessor<SDUserData>.Data;
                // Read, modify, write back and save: the saved user name is updated the same way.
                sd.user.userName = rdata.name;
                SaveDataAccessor<SDUserData>.Data = sd;
                SaveDataAccessor.Save(typeof(SDUserData));
            }
        }
    }
}
