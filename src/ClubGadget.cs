/*
 * Fills a club display from a club data record: the club name, the leader unit's portrait and
 * battle-start line, and the current emblem's title and texture. With null data it shows a
 * placeholder name and a fixed character texture instead. ReceiveLinkPrefab replaces
 * m_TextureEmblem, so only SetData calls made after it draw into the linked prefab's loader. The
 * mode passed to the two-argument SetData stays in m_Conduct for later one-argument calls, and in
 * Single mode the win and loss groups are hidden.
 */
using UnityEngine;
using System;

public class ClubGadget : WindowBase
{
    public enum Conduct
    {
        Single,
        Matching,
    }
    /// <summary>
    /// Left at its default of Single until the two-argument SetData runs, so calling only the
    /// one-argument SetData hides the win and loss groups.
    /// </summary>
    private Conduct m_Conduct;

    // クラブ名
    [SerializeField]
    [DisplayName("クラブ名")]
    CMNUILabel m_LabelName;

    // エンブレム
    [DisplayName("エンブレム")]
    public DWLoadTexture m_TextureEmblem;

    // リーダーユニット
    [SerializeField]
    [DisplayName("リーダーユニット")]
    DWLoadTexture m_TextureLeader;

	// ランク
    [SerializeField]
    [DisplayName("ランク")]
    UITexture m_TextureRank;

    // 称号
    [SerializeField]
    [DisplayName("称号")]
    CMNUILabel m_LabelUserTitle;

    // 台詞
    [SerializeField]
    [DisplayName("台詞")]
    CMNUILabel m_LabelComment;

    [SerializeField]
    [DisplayName("勝利")]
    GroupLabel m_GroupWin;

    [SerializeField]
    [DisplayName("敗北")]
    GroupLabel m_GroupLose;

    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        CMNDebug.Log("ReceiveLinkPrefab " + param.gmo.name);
        m_TextureEmblem = param.gmo.GetComponent<DWLoadTexture>();
    }

    public void SetData(Conduct conduct, Cosmicball.ClubData data)
    {
        m_Conduct = conduct;
        SetData(data);
    }

    public void SetData(Cosmicball.ClubData data)
    {
		if(data != null)
		{
	        Cosmicball.UnitData u = null;
	        if (data.team != null && data.team.unitArray != null)
	        {
	            // The leader is slot 0 unless that slot is empty or a helper, in which case slot 1
	            // is taken; with slots [helper, A] the portrait shows A.
	            u = data.team.unitArray[0];
	            if (u == null || u.IsHelper)
	            {
	                u = data.team.unitArray[1];
	            }
	        }

			// ユニット名
			m_LabelName.SafeText(data.name);

	        // With no leader unit, the portrait and comment keep whatever an earlier call
	        // displayed.
	        if (u != null)
	        {
	            // ユニット
				if( m_TextureLeader != null )
				{
	            	m_TextureLeader.ChangeTexture(AppUtil.GetPathCharaTexture(u.resource, AppDefine.ECharaTextureType.eFull));
	            }
				// コメント
				m_LabelComment.SafeText(u.battle_start_comment);
	        }
		
	        // Without a current emblem, the title label and emblem texture are left unchanged.
	        Cosmicball.EmblemData e = data.CurrentEmblem;
	        if (e != null)
	        {
				// 称号
				m_LabelUserTitle.SafeText(e.name);
	            // エンブレム
	            if (m_TextureEmblem != null)
	            {
	                m_TextureEmblem.ChangeTexture(AppUtil.GetPathEmblemTextures(e.resource, e.emblem_resource1, e.emblem_resource2, e.emblem_resource3));
	            }
	            else
	            {
	                CMNDebug.Log("null m_TextureEmblem");
	            }
	        }
		}
		else
		{
			// ルーキーの場合もある＆自分の場合
			m_LabelName.SafeText("????????????");
			// ユニット
			if( m_TextureLeader != null )
			{
            	m_TextureLeader.ChangeTexture(AppUtil.GetPathCharaTexture("dummy001", AppDefine.ECharaTextureType.eFull));
			}
		}

        // Matching mode only skips this block; it does not re-enable groups hidden by an earlier
        // Single call.
        if (m_Conduct == Conduct.Single)
        {
            if (m_GroupWin != null)
            {
                m_GroupWin.Disable();
            }
            if (m_GroupLose != null)
            {
                m_GroupLose.Disable();
            }
        }
    }
}
