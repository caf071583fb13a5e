/*
 * Shows the mailbox window: one page of mail from server data as a list, receiving attachments one
 * at a time or in bulk, reading and deleting message mails, and paging. SetData stores the server
 * data and gadget, wires the pagination control and builds the list. Button handlers check
 * capacity limits locally and then send HTTP requests with input locked. Each response unlocks
 * input, replaces m_ServerData.mailData, rebuilds the list, refreshes the page label and badge,
 * and opens dialogs. m_Pagination must be supplied through ReceiveLinkPrefab before SetData runs,
 * because SetData calls it directly.
 */
using UnityEngine;
using System.Collections.Generic;
using ElveVia;
using System;
using Cosmicball;

/// <summary>
/// 受信箱
/// </summary>
public class MailBoxController : AppWindowBase
{
	#region SerializeField

	/// <summary>
	/// Populated by CreateList with one entry per mail; each entry's click goes to
	/// OnClickReceiveButton.
	/// </summary>
	[SerializeField][DisplayName("アダプタ")]
	private ListItemAdapter		m_Adapter;
	[DisplayName("Empty")][SerializeField]
	private GameObject			m_ObjEmpty;
	[DisplayName("一括受取りボタンオブジェ")][SerializeField]
	private GameObject			m_ObjAll;
	[SerializeField][DisplayName("スクロールバー")]
	private GameObject			m_BarObj;

	#endregion

    //! パネル選択モード()
    private enum SelectMode
    {
        /// <summary>
        /// Values start at 1 so they line up with m_NowTabNum; CreateList compares that field with
        /// Mail (3) to hide the bulk-receive button.
        /// </summary>
        All = 1,
        Unit,
        Mail,
        Other,
    }
    
    //! 現在のタブ番号(int)
    private int m_NowTabNum = 1;
	//! サーバーデータ
	private HomeScene.HomeSeverData m_ServerData;
    //! プレゼント受取り
    private List<MailData> m_ReceivePresent = new List<MailData>();
    //! ガジェット
    private HomeGadget m_Gadget;
    //! 全部選択用ボタンList
    private UIButton[] m_AllButtonList;
    //! メッセージダイアログ
    private AppDialog m_MassageDialog;
    //! ダイアログ
    private AppDialog m_Dialog;
    //! 確認ダイアログ
    private AppDialog m_ConfirmationDialog;
    //! 現在のページ
    private int m_Page;
    //! アイテム忘れ用フラグ
    private bool m_NotReceiveFlg;
	//! 削除メール情報
	private MailData m_DisplayMailData;

    /// <summary>
    /// Assigned only by ReceiveLinkPrefab; SetData, PageSet and every response use it without a
    /// null check.
    /// </summary>
    private CmnPagination m_Pagination;

    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        // Only the linked object named exactly "CmnPagination" is used; any other linked prefab is
        // ignored.
        if (param.gmo.name == "CmnPagination")
        {
            m_Pagination = param.gmo.GetComponentInChildren<CmnPagination>();
        }
    }

    /// <summary>
    /// Awake()
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        if (m_ObjAll != null)
        {
            // Takes every UIButton on the bulk-receive object, so CreateList can enable or disable
            // them together.
            m_AllButtonList = m_ObjAll.GetComponents<UIButton>();
        }
    }

    /// <summary>
    /// データ設定
    /// </summary>
    /// <param name="data">データ</param>
    /// <param name="param">パラメータ</param>
    /// <param name="gadget">ガジェット</param>
    public void SetData(HomeScene.HomeSeverData data, HomeScene.HomeCtrlParam param, HomeGadget gadget)
    {
        // Sets the window caption text with an empty second argument.
        SettingWidget(TextData.GetText("Caption", 400004), string.Empty);

        // キャプションギャジェット
        var caption = WidgetEngine.GetWidget<CaptionWidget>();
        if (caption != null)
        {
            caption.HomeDisable();
        }

        //データ設定
        m_ServerData = data;
        m_Gadget = gadget;

        // The list and page label are built while the window is at scale 1, and the previous scale
        // is put back at the end of SetData.
        var scale = transform.localScale;
        transform.localScale = new Vector3(1, 1, 1);

        // Registers the back and next handlers; PageSet later calls the one-argument overload to
        // update only the label.
        m_Pagination.SetData(OnClickBackPage, OnClickNextPage, string.Empty);

        CreateList(true);
        PageSet();

        transform.localScale = scale;
    }

    /// <summary>
    /// リスト作成
    /// </summary>
    private void AfterOpen()
    {
        CreateList(true);
    }

	/// <summary>
	/// リスト作成
	/// </summary>
    private void CreateList(bool clear = false)
	{
        int count = 0;
		if (m_Adapter != null)
		{
            if( clear )
            {
                m_Adapter.Clear();
            }

            count = m_ServerData.mailData.mail_list != null ? m_ServerData.mailData.mail_list.Length : 0;

			// リスト作成
			if (count > 0)
			{
				var list = new HomePresentBoxItem.Data[count];

				for (int i = 0, index = 0; i < count; ++i, ++index)
				{
                    // Index and i advance together, so entry i always wraps mail i. Every entry
                    // shares one click handler, which reads the mail from the clicked item.
                    list[index].data = m_ServerData.mailData.mail_list[i];
                    list[index].onClickFunction = OnClickReceiveButton;
				}

				m_Adapter.Create(list);
                
				m_ObjEmpty.SafeActive(false);
				// The bulk-receive button is shown only when the current tab is not the Mail tab.
				m_ObjAll.SafeActive(m_NowTabNum != (int)SelectMode.Mail);
				m_BarObj.SafeActive(true);

			}
			else
			{
                // Emptyの表示を出す
				m_ObjEmpty.SafeActive(true);
				var labels = m_ObjEmpty.GetComponentsInChildren<CMNUILabel>();
				foreach (var label in labels)
				{
                    label.SafeText(TextData.GetText("Home", 60506));
				}
				m_ObjAll.SafeActive(false);
				m_BarObj.SafeActive(false);

                // The empty branch refreshes the page label itself, so the pagination shows 1/1.
                PageSet();
            }
		}

        if (m_AllButtonList != null)
        {
            foreach (var b in m_AllButtonList)
            {
                // The bulk buttons are enabled only when the current page has at least one mail.
                b.isEnabled = (count == 0) ? false : true;
            }
        }
    }

    /// <summary>
    /// ページ数のセット
    /// </summary>
    private void PageSet()
    {
        var nowPage = m_Page + 1;
        var maxPage = m_ServerData.mailData.page_max + 1;

        // A null mail list is treated as an empty box, as in CreateList.
        if(m_ServerData.mailData.mail_list == null || m_ServerData.mailData.mail_list.Length == 0) {
            nowPage = 1;
            maxPage = 1;
        }

        // From here on, m_Page follows the server's page. The arrows are disabled at the ends:
        // right when m_Page >= page_max, left when m_Page <= 0.
        m_Page = m_ServerData.mailData.page;
        m_Pagination.SetData(nowPage.ToString() + "/" + maxPage.ToString());

        if (m_Page >= m_ServerData.mailData.page_max)
        {
            m_Pagination.RightDisabled();
        }
        else
        {
            m_Pagination.RightEnabled();
        }

        if (m_Page <= 0)
        {
            m_Pagination.LeftDisabled();
        }
        else
        {
            m_Pagination.LeftEnabled();
        }
    }

    /// <summary>
    /// 受取りダイアログ生成
    /// </summary>
    /// <param name="_presentList">MailDataリスト</param>
    public void CreateReceiveDialog(List<MailData> _presentList)
    {
        if( _presentList == null)
        {
            return;
        }

        string subject = string.Empty;
        string body = string.Empty;
        string message = string.Empty;
        string option = string.Empty;

        // The single-mail layout is used only for one mail when no mail was held back during a
        // bulk receive. Any bulk case with skips, or any case with several mails, goes to the list
        // layout. Only attachment[0] of each mail is shown.
        if(_presentList.Count <= 1 && m_NotReceiveFlg == false)
        {
            // 受取りプレゼント1つの場合
            subject = _presentList[0].subject;
            body = _presentList[0].body;
            message = TextData.GetText("Home", 60504) + "\n";

            // Categories 200 and 201 use the text that includes the rarity name; every other
            // category uses the name and count text.
            if (_presentList[0].attachment[0].category != 201 && _presentList[0].attachment[0].category != 200 ){
                message += CMNUtil.StrFormat(TextData.GetText("Home", 60505), string.Format("{0:#,0}", _presentList[0].attachment[0].name), string.Format("{0:#,0}", _presentList[0].attachment[0].num) );
            } else {
                message += CMNUtil.StrFormat(TextData.GetText("Home", 60507), string.Format("{0:#,0}", AppUtil.GetUnitRarityName( _presentList[0].attachment[0].rarity ) ), string.Format("{0:#,0}", _presentList[0].attachment[0].name), string.Format("{0:#,0}", _presentList[0].attachment[0].num) );
            }
        }
        else
        {
            subject = TextData.GetText("Home", 60503); //"受取完了";
            body = TextData.GetText("Home", 60504); //"以下のアイテムを受取りました";

            message = string.Empty;

            var attachmentData = new List<PresentAttachmentData>();
            bool hit = false;

            // Merges entries by item_id so each item gets one line. A category-201 attachment
            // never merges and always gets its own line. The sum is written into the entry already
            // in the list, which is the earlier mail's attachment object. For example, two mails
            // carrying item 5 with counts 3 and 2 produce one line showing 5.
            foreach (var mail in _presentList)
            {
                hit = false;
                for (int i = 0; i < attachmentData.Count; i++)
                {
                    if( mail.attachment[0].category == 201 ){
                        continue;
                    }

                    if (attachmentData[i].item_id == mail.attachment[0].item_id)
                    {
                        attachmentData[i].num += mail.attachment[0].num;
                        hit = true;
                    }
                }

                if (!hit)
                {
                    attachmentData.Add(mail.attachment[0]);
                }
            }

            for (int i = 0; i < attachmentData.Count; i++)
            {
                if (attachmentData[i].category != 201 && attachmentData[i].category != 200 ){
                    message += CMNUtil.StrFormat(TextData.GetText("Home", 60505), string.Format("{0:#,0}", attachmentData[i].name), string.Format("{0:#,0}", attachmentData[i].num) ) + "\n";
                } else {
                    message += CMNUtil.StrFormat(TextData.GetText("Home", 60507), string.Format("{0:#,0}", AppUtil.GetUnitRarityName( attachmentData[i].rarity ) ), string.Format("{0:#,0}", attachmentData[i].name), string.Format("{0:#,0}", attachmentData[i].num)  ) + "\n";
                }
            }

            // The extra note is shown only when some mails were left out of the bulk receive.
            option = (m_NotReceiveFlg) ? TextData.GetText("Home", 60500) : string.Empty;
        }

		//ダイアログ生成
		var uicamera = SceneBase.Instance.Camera2D();

		// m_Dialog is created once and reused by the receive, delete-complete and error dialogs.
		// It is parented under the 2D camera's "Panel" child, or under null when there is no
		// camera.
		if (m_Dialog == null)
		{
			 m_Dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "Dialog", uicamera != null ? uicamera.transform.Find("Panel") : null);
		}

		// The last argument is true for the receive notice; the other dialogs that share m_Dialog
		// call SetData instead.
		m_Dialog.SetDataNotice(subject, body, message, option, null, true);
		m_Dialog.SetButtonText(TextData.GetText("System", 10105), null);
		m_Dialog.Open();

		SEPlayer.PlayOneShot("se_005_moneyget");
    }

    /// <summary>
    /// メッセージダイアログ生成
    /// </summary>
    /// <param name="_mail">メールデータ</param>
    public void CreateMessageDialog(MailData _mail)
    {
        if (_mail == null)
        {
            return;
        }
        
        string subject = _mail.subject;
        string body = _mail.body;
        
        var uicamera = SceneBase.Instance.Camera2D();

        if (m_MassageDialog == null)
        {
            m_MassageDialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "MessageDialog", uicamera != null ? uicamera.transform.Find("Panel") : null);
        }

        m_MassageDialog.SetData(subject, body, null);
        m_MassageDialog.ButtonFunction = OnClickDeleteCreate;
        m_MassageDialog.SetButtonText(TextData.GetText("System", 10105), TextData.GetText("System", 10130));
        m_MassageDialog.Open();
    }

    /// <summary>
    /// 削除完了ダイアログ生成
    /// </summary>
    public void CreateDeleteDialog()
    {
        string subject = TextData.GetText("Home", 60510);//"削除完了";
        string body = TextData.GetText("Home", 60511);

        var uicamera = SceneBase.Instance.Camera2D();

        if (m_Dialog == null)
        {
            m_Dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "Dialog", uicamera != null ? uicamera.transform.Find("Panel") : null);
        }

        m_Dialog.SetData(subject, body, null);
        m_Dialog.SetButtonText(TextData.GetText("System", 10105), null);
        m_Dialog.Open();
    }

	/// <summary>
	/// エラーダイアログ生成
	/// </summary>
    public void CreateErrorDialog(bool _notMail = false)
	{
		string subject = TextData.GetText("Home", 61300);
		string body = _notMail ? TextData.GetText("Home", 61301) : TextData.GetText("Home", 61302);

		var uicamera = SceneBase.Instance.Camera2D();

		if (m_Dialog == null)
		{
			m_Dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "Dialog", uicamera != null ? uicamera.transform.Find("Panel") : null);
		}

		m_Dialog.SetData(subject, body, null);
		m_Dialog.SetButtonText(TextData.GetText("System", 10105), null);
		m_Dialog.Open();
	}

    /// <summary>
    /// 閉じる
    /// </summary>
    public void OnClickCloseButton()
    {
		Close(false);
    }

    #region ページ切り替え
    /// <summary>
    /// 次のページ
    /// </summary>
    public void OnClickNextPage()
    {
        // m_Page moves before the request so PageSet shows the requested page when
        // ResponsePresentList arrives. PageSet then syncs m_Page with the server's page.
        m_Page++;
        RequestPresentList(m_Page);
    }

    //! 前のページ
    public void OnClickBackPage()
    {
        m_Page--;
        RequestPresentList(m_Page);
    }
    #endregion

    /// <summary>
    /// メッセージダイアログ確認
    /// </summary>
    /// <param name="result">押されたボタン</param>
    private void OnClickDeleteCreate(int result)
    {
        // Result 1 is the first button and only closes the dialog. Result 0 is the second button,
        // which opens the delete confirmation.
        if (result == 1)    //Yes
        {
        }
        else if (result == 0)       //No
        {
            //削除の確認画面の生成
			string subject = TextData.GetText("Home", 60508); //"メッセージ削除";
			string body = TextData.GetText("Home", 60509); //本当に削除しますか？
            var uicamera = SceneBase.Instance.Camera2D();

            if (m_ConfirmationDialog == null)
            {
                m_ConfirmationDialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "ConfirmationDialog", uicamera != null ? uicamera.transform.Find("Panel") : null);
            }

            m_ConfirmationDialog.SetData(subject, body, null);
            m_ConfirmationDialog.ButtonFunction = OnClickConfirmation;
            m_ConfirmationDialog.SetButtonText(TextData.GetText("System", 10101), TextData.GetText("System", 10102));
            m_ConfirmationDialog.Open();
        }
    }

    /// <summary>
    /// 確認クリック
    /// </summary>
    /// <param name="result"></param>
    private void OnClickConfirmation(int result)
    {
        if( result == 1 ) {
            // Deletes the mail stored in m_DisplayMailData, which was saved when the message
            // dialog opened.
            var mailId = new int[] { m_DisplayMailData.mail_id };
            RequestMailDelete(mailId);
        } else if( result == 0) {

        }
    }

    #region 受取りボタン処理
    /// <summary>
    /// 受取りボタンクリック
    /// </summary>
    /// <param name="_item">選択したアイテム</param>
    public void OnClickReceiveButton(HomePresentBoxItem _item)
    {
        //選択した情報の取得
        var itemData = _item.ItemData;

        // The list is replaced, not cleared, so it holds only the clicked mail.
        m_ReceivePresent = new List<MailData>();
        m_ReceivePresent.Add(itemData.data);

        MailData mail = m_ReceivePresent[0];
        var mailId = new int[] { mail.mail_id };

        // A message mail that is already read opens directly with no server call. An unread
        // message goes through the receive request; the response then shows it if it was the only
        // mail.
        if (mail.mail_type == 2 && mail.read_type != 0)
        {
            m_DisplayMailData = mail;
            CreateMessageDialog(mail);
        }
        else
        {
            if (mail.attachment != null)
            {
                var attachLength = mail.attachment.Length;
                for (int i = 0; i < attachLength; i++)
                {
                    // Any attachment over its limit stops the whole receive and shows an error.
                    // For item-like categories, incoming plus held must not exceed num_max. For
                    // example, 3 incoming with 7 held and a max of 10 passes. Category 401 has no
                    // check.
                    switch (mail.attachment[i].category)
                    {
                    case 101:	// アバターのかけら
                    case 102:
                    case 131: //ゆめのかけら
                    case 132: //封印ののかけ
                    case 301: //ボスかけら
                    case 302: //ボスドット絵
                    case 121: // カードのかけら

                        if (mail.attachment[i].num + mail.attachment[i].has_num > mail.attachment[i].num_max)
                        {
                            CMNDebug.Log(string.Format("{0:D} / {1:D}", mail.attachment[i].num + mail.attachment[i].has_num, mail.attachment[i].num_max));
                            CreateErrorDialog();
                            return;
                        }
                        break;
                    case 200:	// キャラクター
                    case 201:
                        // A unit count of 0 counts as 1. For example, unit_num 99 with limit 100
                        // accepts one more unit but refuses two.
                        var unitNum = (mail.attachment[i].unit_data.num != 0) ? mail.attachment[i].unit_data.num : 1;
                        if (unitNum + m_ServerData.mailData.unit_num > m_ServerData.mailData.unit_limit)
                        {
                            CreateErrorDialog();
                            return;
                        }
                        break;
                    case 401:

                        break;
                    default:
                        if (mail.attachment[i].num + mail.attachment[i].has_num > mail.attachment[i].num_max)
                        {
                            CMNDebug.Log(string.Format("{0:D} / {1:D}", mail.attachment[i].num + mail.attachment[i].has_num, mail.attachment[i].num_max));
                            CreateErrorDialog();
                            return;
                        }
                        break;
                    }
                }
            }

            RequestReceivePresent(mailId);
        }
    }

    /// <summary>
    /// 一括受取りボタンクリック
    /// </summary>
    public void OnClickReceiveAllButton()
    {
        // Collects every non-message mail whose attachments all fit and sends their ids in one
        // request. Message mails (type 2) are never bulk-received. messageExist stays true only if
        // the page has no non-message mail, which selects the error text.
        if (m_ServerData.mailData.mail_list == null)
        {
            return;
        }

        m_ReceivePresent = new List<MailData>();
        var mailIdList = new List<int>();
        var messageExist = true;

        // 受取りメール数、メール数分回す
        foreach (var mail in m_ServerData.mailData.mail_list)
        {
            bool skip = false;
            // メール種別がメッセージだった時
            if (mail.mail_type == 2)
            {
                skip = true;
            }
            else
            {
                // メッセージ以外があるなら一括受け取り
                messageExist = false;

                // メールの添付ファイルの数
                if (mail.attachment != null)
                {

                    var attachLength = mail.attachment.Length;
                    for (int i = 0; i < attachLength; i++)
                    {
                        switch (mail.attachment[i].category)
                        {
                        case 101:	//アバターのかけら

                        // 被り制限をかける場合は以下のカテゴリも
                        case 102:
                        case 131: //ゆめのかけら
                        case 132: //封印ののかけ
                        case 301: //ボスかけら
                        case 302: //ボスのドット絵
                        case 121: // カードのかけら

                            // The bulk check rejects at equality (>=), unlike the single receive
                            // (>). For example, 3 incoming with 7 held and max 10 is skipped here
                            // but accepted by OnClickReceiveButton. The continue moves on to the
                            // next attachment of the same mail.
                            if (mail.attachment[i].num + mail.attachment[i].has_num >= mail.attachment[i].num_max)
                            {
                                m_NotReceiveFlg = true;
                                skip = true;
                                continue;
                            }
                            break;
                        case 200:	// キャラクター
                        case 201:
                            var unitNum = (mail.attachment[i].unit_data.num != 0) ? mail.attachment[i].unit_data.num : 1;
                            if (unitNum + m_ServerData.mailData.unit_num > m_ServerData.mailData.unit_limit)
                            {
                                m_NotReceiveFlg = true;
                                skip = true;
                                continue;
                            }

                            // Adds to a running unit total in the server data, so later mails in
                            // the same pass are checked against units already accepted earlier in
                            // it. A successful response replaces this total with the server's
                            // value.
                            m_ServerData.mailData.unit_num += unitNum;
                            break;
                        case 401:
                            break;
                        default:

                            // In the default case, an attachment under the limit continues to the
                            // next attachment; one at or over the limit marks the mail as skipped.
                            if (mail.attachment[i].num + mail.attachment[i].has_num >= mail.attachment[i].num_max)
                            {
                                m_NotReceiveFlg = true;
                                skip = true;
                            }
                            else
                            {
                                continue;
                            }

                            break;
                        }
                    }
                }

                //一括受取可能な場合
                if (!skip)
                {
                    //受取りIDの保存
                    m_ReceivePresent.Add(mail);
                }
            }
        }

        var count = (m_ReceivePresent != null) ? m_ReceivePresent.Count : 0;

        if (count == 0)
		{
            // Nothing could be received. The error body depends on whether the page held only
            // message mails.
            CreateErrorDialog(messageExist);
			return;
		}

        //受け取りリクエスト
        for (int i = 0; i < count; i++)
        {
            mailIdList.Add(m_ReceivePresent[i].mail_id);
        }

        RequestReceivePresent(mailIdList.ToArray());
    }
    #endregion

    #region ネットワーク
    /// <summary>
    /// リクエスト送信
    /// </summary>
    /// <param name="_mailIds">プレゼントID配列</param>
    private void RequestReceivePresent(int[] _mailIds)
    {
        var scene = SceneBase.Instance as AppScene;
        // Input stays locked until ReceivePresentResponse unlocks it, whether the request succeeds
        // or fails.
        scene.LockInput();
        var reqData = new RequestData_HomeReceivePresent();	// リクエストデータ

        reqData.mail_id_list = _mailIds;

        // 送信
        HttpRequestManager.Request(HttpRequestDefine.HOME_RECEIVE_PRESENT, reqData, ReceivePresentResponse);
    }

    /// <summary>
    /// 応答
    /// </summary>
    /// <param name="response">応答データ</param>
    private void ReceivePresentResponse(HttpMsgPackRequest response)
    {
        var scene = SceneBase.Instance as AppScene;
        // Unlocks before checking success, so a failed response does not leave input locked.
        scene.UnLockInput();

        if (response.isSuccess)
        {
            // レスポンスデータ取得
            var resData = response.GetResponseData<ResponseData_HomeReceivePresent>();

            CMNDebug.Log("成功 home/ReceivePresent");

            RuntimeData.GameMoney = resData.userData.game_money;
            RuntimeData.RealMoney = resData.vmoney_data.vmoney_total;
            RuntimeData.ExchangeMoney = resData.userData.exchange_money;
            RuntimeData.Stamina = resData.userData.stamina_data;
            RuntimeData.Level = resData.userData.level_data;

            if (RuntimeData.IsExistsCacheTeamData)
            {
                // Skill and skill-parameter caches are converted before units, because the unit
                // conversion takes both dictionaries as input. This runs only when team data is
                // cached.
                TeamUnitCollectionConverter.ConvertSkillData(ref RuntimeData.dictSkillDataCache, resData.skillArray);
                TeamUnitCollectionConverter.ConvertSkillParamData(ref RuntimeData.dictSkillParamDataCache, resData.skillParamArray);
                TeamUnitCollectionConverter.ConvertUnitDictionary(ref RuntimeData.dictUnitDataCache, resData.addUnitArray, RuntimeData.dictSkillDataCache, RuntimeData.dictSkillParamDataCache);
            }

            m_ServerData.mailData = resData.mailData;
            CreateList(true);

            // Returns to page 0 so PageSet labels the page as 1 after the mail data is replaced.
            m_Page = 0;
            PageSet();

            if (m_Gadget != null)
            {
                m_Gadget.SetBoxBadge(m_ServerData.mailData.mail_num);
            }

            // メッセージ1件のみの場合はメッセージを表示
            if (resData.mail_list_success.Length == 1 && resData.mail_list_success[0].mail_type == 2)
            {
                m_DisplayMailData = resData.mail_list_success[0];
                CreateMessageDialog(resData.mail_list_success[0]);
            }
            else
            {
                //受取り成功ダイアログ生成
                var messageList = new List<MailData>();
                foreach (var mail in resData.mail_list_success)
                {
                    if (mail.mail_type == 1)
                    {
                        messageList.Add(mail);
                    }
                }

                if (messageList.Count >= 1)
                {
                    CreateReceiveDialog(messageList);
                }
            }

            // フラグリセット
            m_NotReceiveFlg = false;
        }

        // 実績情報要求
        RequestGetAchievement();
    }

    /// <summary>
    /// 受取り一覧要求送信
    /// </summary>
    /// <param name="_page"></param>
    private void RequestPresentList(int _page)
    {
        var scene = SceneBase.Instance as AppScene;
        scene.LockInput();

        var reqData = new RequestData_HomeGetPresentList();	// リクエストデータ

        reqData.page = _page;
		
		// 送信
        HttpRequestManager.Request(HttpRequestDefine.HOME_GET_PRESENT_LIST, reqData, ResponsePresentList);
    }

	/// <summary>
	/// 応答
	/// </summary>
	/// <param name="response">応答データ</param>
    private void ResponsePresentList(HttpMsgPackRequest response)
    {
        var scene = SceneBase.Instance as AppScene;
        scene.UnLockInput();

        if (response.isSuccess)
        {
            CMNDebug.Log("成功 home/Present");

            var resData = response.GetResponseData<ResponseData_HomeGetPresentList>();

            m_ServerData.mailData = resData.mailData;
            // m_Page is not reset here, so PageSet labels the page that OnClickNextPage or
            // OnClickBackPage requested.
            CreateList(true);
            PageSet();

            if (m_Gadget != null)
            {
                m_Gadget.SetBoxBadge(m_ServerData.mailData.mail_num);
            }
        }
    }

    /// <summary>
    /// 削除リクエスト送信
    /// </summary>
    /// <param name="_mailIds">プレゼントID配列</param>
    private void RequestMailDelete(int[] _mailIds)
    {
        var scene = SceneBase.Instance as AppScene;
        scene.LockInput();
        var reqData = new RequestData_HomeMailDelete();	// リクエストデータ

        reqData.mail_ids = _mailIds;

        // 送信
        HttpRequestManager.Request(HttpRequestDefine.HOME_MAIL_DELETE, reqData, ResponseMailDelete);
    }

    /// <summary>
    /// 応答
    /// </summary>
    /// <param name="response">応答データ</param>
    private void ResponseMailDelete(HttpMsgPackRequest response)
    {
        var scene = SceneBase.Instance as AppScene;
        scene.UnLockInput();

        if (response.isSuccess)
        {
            var resData = response.GetResponseData<ResponseData_HomeMailDelete>();

            CMNDebug.Log("成功 home/MailDelete");

            m_ServerData.mailData = resData.mailData;

            CreateList(true);
            // After a delete, the view returns to page 0, and a completion dialog opens on the
            // shared m_Dialog.
            m_Page = 0;
            PageSet();

            CreateDeleteDialog();

            if (m_Gadget != null)
            {
                m_Gadget.SetBoxBadge(m_ServerData.mailData.mail_num);
            }
        }
    }

    /// <summary>
    /// 実績情報要求
    /// </summary>
    private void RequestGetAchievement()
    {
        SceneBase.Instance.LockInput();
        HttpRequestManager.Request(HttpRequestDefine.HOME_GET_ACHIEVEMENT, null, ResponseGetAchievement);
    }

    /// <summary>
    /// 上記のレスポンス
    /// </summary>
    /// <param name="response"></param>
    private void ResponseGetAchievement(HttpMsgPackRequest response)
    {
        SceneBase.Instance.UnLockInput();

        // Two checks apply: the transport must succeed, and the response body must report success.
        // Either failure leaves the mission data unchanged.
        if (!response.isSuccess)
        {
            return;
        }

        var resData = response.GetResponseData<ResponseData_GetAchievement>();

        if (resData == null || !resData.isSuccess) {
            return;
        }

        CMNDebug.Log("成功 home/GetAchievement");

        var scene = SceneBase.Instance as AppScene;
        var homeScene = scene as HomeScene;
        // The current scene is cast to HomeScene, and its mission data is replaced with the
        // returned achievement list.
        homeScene.ResetMissionData(resData.achievement_list);
    }
    #endregion
}
