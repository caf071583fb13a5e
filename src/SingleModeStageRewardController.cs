/*
 * Fills the first-clear reward dialog for a stage. SetData sets the title and clears the list. It
 * then builds one entry per item in first_reward_list, or, when that list is null, shows the empty
 * object and a single placeholder entry. The two link callbacks set the close button and
 * empty-state labels.
 */
using UnityEngine;
using ElveVia;

public class SingleModeStageRewardController : AppWindowBase 
{
    [SerializeField, DisplayName("ダイアログタイトル")]
	private CMNUILabel m_TitleLabel = null;

    [SerializeField, DisplayName("未報酬オブジェクト")]
	private GameObject m_Empty = null;
    [SerializeField, DisplayName("報酬アイテムリスト")]
	private ListItemAdapter m_RewardAdapter = null;



    /// <summary>
    /// アイテム作成コールバック
    /// </summary>
    /// <param name="param"></param>
    public void CreateLinkPrefab(LinkPrefab.SendParam param)
    {
        var t2 = param.gmo.GetComponentInChildren<CMNUILabel>();
        t2.SafeText(TextData.GetText("System", 10105));
    }

    public void CreateEmptyLinkPrefab(LinkPrefab.SendParam param)
    {
        var t3 = param.gmo.GetComponentInChildren<CMNUILabel>();
        t3.SafeText(TextData.GetText("SingleMode", 90503));
    }

	/// <summary>
	/// データ反映
	/// </summary>
	/// <param name="_stage"></param>
	public void SetData(Cosmicball.StageData _stage)
	{
		m_TitleLabel.SafeText(TextData.GetText("SingleMode", 90500));

		if (m_RewardAdapter != null)
		{
			// リストクリア
			m_RewardAdapter.Clear();

			Cosmicball.ItemData[] reward_list;
			
			// Only null takes the empty branch; an empty array instead hides the empty object and
			// creates no entries.
			if (_stage.first_reward_list != null)
            {
				reward_list = _stage.first_reward_list;
				m_Empty.SafeActive(false);
			}
            else
            {
                m_Empty.SafeActive(true);

				// The placeholder entry carries a null item, and the return skips the normal list
				// build.
				var data1 = new SingleModeStageSelectReward.Data[1];
				data1[0] = new SingleModeStageSelectReward.Data()
				{
					item = null,
				};
				m_RewardAdapter.Create(data1, null);
                return;
            }

			int cnt = (reward_list != null) ? reward_list.Length : 0;

			var data = new SingleModeStageSelectReward.Data[cnt];
			for (int i = 0; i < cnt; i++)
			{
				Cosmicball.ItemData item_data = reward_list[i];
				data[i] = new SingleModeStageSelectReward.Data()
				{
					item = item_data,
				};
			}
			m_RewardAdapter.Create(data, null);
		}
	}
}
