/*
 * Activates the battle start menu's game object when Enable is called.
 */
using UnityEngine;

/// <summary>
/// BattleStartMenuController.
/// バトル開始画面のコントローラ.
/// </summary>
public class BattleStartMenuController : WindowBase {
	
#region	public
	public void Enable()
	{
		gameObject.SetActive(true);
	}
#endregion
}
