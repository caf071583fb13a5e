/*
 * Fills a window that shows the player's paid and free balances of two currencies, crystals and
 * money, from data the scene got from the server. SetData writes every label in one pass. The
 * title and notice come from the text table, the four message labels each start with an inline
 * icon tag, and the four value labels show the raw counts through ToString. ReceiveLinkPrefab sets
 * the label of a linked child object.
 */
using UnityEngine;

public class CrystalContentsController : AppWindowBase
{
    [SerializeField]
    [DisplayName("タイトル")]
    private CMNUILabel m_LabelTitle;
    [SerializeField]
    [DisplayName("警告")]
    private CMNUILabel m_LabelNotice;

    [BeginGroup("マニー")]
    [SerializeField]
    [DisplayName("有償：メッセージ")]
    private CMNUILabel m_LabelMannayMessage1;
    [SerializeField]
    [DisplayName("有償：個数")]
    private CMNUILabel m_LabelMannayValue1;

    [SerializeField]
    [DisplayName("無償：メッセージ")]
    private CMNUILabel m_LabelMannayMessage2;
    [SerializeField]
    [EndGroup]
    [DisplayName("無償：個数")]
    private CMNUILabel m_LabelMannayValue2;


    [BeginGroup("クリスタル")]
    [SerializeField]
    [DisplayName("有償：メッセージ")]
    private CMNUILabel m_LabelCrystalMessage1;
    [SerializeField]
    [DisplayName("有償：個数")]
    private CMNUILabel m_LabelCrystalValue1;

    [SerializeField]
    [DisplayName("無償：メッセージ")]
    private CMNUILabel m_LabelCrystalMessage2;
    [SerializeField]
    [DisplayName("無償：個数")]
    [EndGroup]
    private CMNUILabel m_LabelCrystalValue2;

    /// <summary>
    /// リンクプレファブから要素をGETする処理
    /// </summary>
    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        // Takes the first CMNUILabel in the linked object or its children and sets it to a fixed
        // system text entry; other labels under that object are left as they are.
        param.gmo.GetComponentInChildren<CMNUILabel>().SafeText(ElveVia.TextData.GetText("System", 10105));
    }

    /// <summary>
    ///サーバーデータを受け取る
    /// </summary>
    public void SetData(EtcMenuScene.EtcMenuSeverData _sever)
    {
        m_LabelTitle.SafeText(ElveVia.TextData.GetText("Home", 60802));
        m_LabelNotice.SafeText(ElveVia.TextData.GetText("Home", 60903));
        m_LabelNotice.alignment = NGUIText.Alignment.Left;

        // Paid and free lines use the same text entries, 60900 and 60901, for crystals and for
        // money; only the icon tag in front tells the two currencies apart.
        m_LabelCrystalMessage1.SafeText("{Icon_Crystal}" + ElveVia.TextData.GetText("Home", 60900));
        m_LabelCrystalMessage2.SafeText("{Icon_Crystal}" + ElveVia.TextData.GetText("Home", 60901));

        m_LabelMannayMessage1.SafeText("{Icon_Money}" + ElveVia.TextData.GetText("Home", 60900));
        m_LabelMannayMessage2.SafeText("{Icon_Money}" + ElveVia.TextData.GetText("Home", 60901));

        //クリスタル
        m_LabelCrystalValue1.SafeText( _sever.vmoney_data.vmoney_charge.ToString() );
        //フリー
        m_LabelCrystalValue2.SafeText( _sever.vmoney_data.vmoney_free.ToString() );
        //有額
        m_LabelMannayValue1.SafeText( _sever.gmoney_data.gmoney_charge.ToString() );
        //無額
        m_LabelMannayValue2.SafeText( _sever.gmoney_data.gmoney_free.ToString() );
    }
}
