using Cosmicball;
using UnityEngine;

/// <summary>
/// バトル結果（勝ち or 負け）のガジェット
/// </summary>
public class BattleResultGadget : WindowBase {
	[SerializeField][DisplayName("勝ち")]
	private GameObject			m_ObjWin;
	[SerializeField][DisplayName("負け")]
	private GameObject			m_ObjLose;
	
	private CMNUILabel			m_LabelComment;
	private UITexture			m_Texture;
	
	public override void Awake()
	{
		base.Awake();
	}
	
	/// <summary>
	/// Only Battle.BattleResult.WIN counts as a win; any other value shows the lose panel.
	/// The comment label and texture are taken from the panel that was just shown.
	/// </summary>
	public void SetData(int result, UnitData unit)
	{
		if (result == Battle.BattleResult.WIN)
		{
			m_ObjWin.SafeActive(true);
			m_ObjLose.SafeActive(false);
			
			if (m_ObjWin != null)
			{
				m_LabelComment	= m_ObjWin.GetComponentInChildren<CMNUILabel>();
				m_Texture		= m_ObjWin.GetComponentInChildren<UITexture>();
			}
		}
		else
		{
			m_ObjWin.SafeActive(false);
			m_ObjLose.SafeActive(true);
			
			if (m_ObjLose != null)
			{
				m_LabelComment	= m_ObjLose.GetComponentInChildren<CMNUILabel>();
				m_Texture		= m_ObjLose.GetComponentInChildren<UITexture>();
			}
		}
		
		m_LabelComment.SafeText(unit.battle_win_comment);
		AppUtil.ChangeCharaTexture(m_Texture, unit, AppDefine.ECharaTextureType.eFull);
	}
}
