/*
 * Repositions each unit's total-damage UI after the camera moves or the device rotates. Initialize
 * caches 12 units, 2 teams of 6, once. LateUpdate does nothing on frames where neither has
 * changed, and it skips removed units.
 */
using UnityEngine;
using ElveVia;

// ユニットに紐づくUIの管轄者
public class BattleUnitUiManager : CMNBehaviour {
	
	private int unitNum; // ユニット数は増えないので, 最初に取得しておく
	private BattleUnit[] unitList; // 全チームのバトルユニットを格納
	private DeviceOrientation currentDeviceOrientation;
	
	// 所有ユニットの取得
	public void Initialize()
	{
		unitNum = 12;
		unitList = new BattleUnit[unitNum];
		
		int cnt = 0;
		for(int teamNo = 0; teamNo < 2; teamNo++)
		{
			for(int i = 0; i < 6; i++)
			{
				unitList[cnt] = BattleManager.GetUnit( teamNo, i );
				cnt++;
			}
		}

		currentDeviceOrientation = Input.deviceOrientation;
	}
	
	void LateUpdate()
	{
		// 画面が回転したので,UI位置の調整をする.
		if(currentDeviceOrientation != Input.deviceOrientation)
		{
			currentDeviceOrientation = Input.deviceOrientation;
		}
		else
		{
			// カメラが動いていなかったら, UIの位置は更新しない.
			if(BattleCameraManager.isMoving == false) {
				return;
			}
		}
		
		for(int i = 0; i < unitNum; i++)
		{
			if(unitList[i].removed == true) continue;
			
			BattleUiManager.SetPositionTotalDamage(unitList[i]);
		}
	}
}
