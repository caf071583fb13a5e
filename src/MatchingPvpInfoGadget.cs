/*
 * Shows the win, loss and rating-point counts for the own and rival entries, plus a rank texture
 * for each side. SetData fills the counters at once, but loads the textures only while the object
 * is active in the hierarchy. Otherwise m_IsSetTexture stays false, and OnEnable loads the
 * textures when the object is next enabled.
 */
using UnityEngine;
public class MatchingPvpInfoGadget : ElveVia.CMNBehaviour
{
	[SerializeField, BeginGroup("自側"), DisplayName("勝ち数")]
    private GroupLabel m_OwnGroupWin;
	[SerializeField, DisplayName("負け数")]
    private GroupLabel m_OwnGroupLose;
	[SerializeField, DisplayName("レーティングpt")]
    private GroupLabel m_OwnGroupRatingPt;
	[SerializeField, EndGroup, DisplayName("レーティングのテクスチャ")]
    private DWLoadTexture m_OwnTextureRating;
	[SerializeField, BeginGroup("相手側"), DisplayName("勝ち数")]
    private GroupLabel m_RivalGroupWin;
	[SerializeField, DisplayName("負け数")]
    private GroupLabel m_RivalGroupLose;
	[SerializeField, DisplayName("レーティングpt")]
    private GroupLabel m_RivalGroupRatingPt;
	[SerializeField, EndGroup, DisplayName("レーティングのテクスチャ")]
    private DWLoadTexture m_RivalTextureRating;

    private Cosmicball.EntryData m_OwnEntry = null;
    private Cosmicball.EntryData m_RivalEntry = null;

    // テクスチャセットフラグ
    private bool m_IsSetTexture = false;

    public void SetData(Cosmicball.EntryData ownEntry, Cosmicball.EntryData rivalEntry)
    {
        // If either entry is null, nothing changes, including the stored entries and the flag.
        if (ownEntry == null || rivalEntry == null)
        {
            return;
        }

        m_OwnEntry = ownEntry;
        m_RivalEntry = rivalEntry;

        m_OwnGroupWin.SafeSetData(string.Empty, ownEntry.win_count);
        m_OwnGroupLose.SafeSetData(string.Empty, ownEntry.lose_count);
        m_OwnGroupRatingPt.SafeSetData(string.Empty, ownEntry.rating_pt);

        m_RivalGroupWin.SafeSetData(string.Empty, rivalEntry.win_count);
        m_RivalGroupLose.SafeSetData(string.Empty,rivalEntry.lose_count);
        m_RivalGroupRatingPt.SafeSetData(string.Empty, rivalEntry.rating_pt);

        // Reset so that a new pair of entries gets its textures loaded on the next enable, even if
        // earlier textures were set.
        m_IsSetTexture = false;

        // テクスチャセット(非表示なのでまだだめ)
        if (gameObject.activeInHierarchy)
        {
            SetTexture();
        }
    }

    protected void OnEnable()
    {
        if(m_IsSetTexture == false)
        {
            SetTexture();
        }
    }

    // テクスチャのセット
    private void SetTexture()
    {
        if (m_OwnEntry == null || m_RivalGroupLose == null)
        {
            return;
        }

        if (m_OwnTextureRating != null)
        {
            // Each side's rank texture path comes from its rating_id.
            m_OwnTextureRating.ChangeTexture(AppUtil.GetPathRank(m_OwnEntry.rating_id));
        }

        if (m_RivalTextureRating != null)
        {
            m_RivalTextureRating.ChangeTexture(AppUtil.GetPathRank(m_RivalEntry.rating_id));
        }

        // Marked done even when one or both texture components are missing, so OnEnable does not
        // retry.
        m_IsSetTexture = true;
    }
}
