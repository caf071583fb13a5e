using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 攻撃エフェクトを破壊する為のコンポーネント
/// </summary>
public class BattleEffectClose : ElveVia.CMNBehaviour< BattleEffectClose > {

	class EffectCloseInfo {
		public ParticleEffectManager.EffectData m_data;
		public Battle.EffectCloseTiming m_Timing;
	}

	/// <summary>
	/// Reused for each matched effect and overwritten on every match.
	/// </summary>
	private UnityEngine.ParticleSystem[] m_PartSysList = null;
	// Created with the component, so entries registered before Start are kept.
	List<EffectCloseInfo> m_ReservedList = new List<EffectCloseInfo> ();

	/// <summary>
	/// 閉じるタイミングの登録
	/// </summary>
	public static void SetCloseTiming( ParticleEffectManager.EffectData _data, Battle.EffectCloseTiming _timing ) {
		var addInfo = new EffectCloseInfo ();
		addInfo.m_data = _data;
		addInfo.m_Timing = _timing;

		Instance.m_ReservedList.Add( addInfo );
	}

	/// <summary>
	/// 指定したタイミングの処理を実行
	/// </summary>
	/// <param name="_timing">Timing.</param>
	public static void CheckCloseEffect( Battle.EffectCloseTiming _timing ) {

		// i holds the live count, so both i and j are stepped back on removal to avoid skipping
		// the next entry.
		for ( int i = Instance.m_ReservedList.Count, j = 0; j < i; j++ ) {
			
			//一致するタイミングの出力を探す
			if ( Instance.m_ReservedList[ j ].m_Timing == _timing ) {
				//--- Particle停止
				Instance.m_PartSysList = Instance.m_ReservedList[ j ].m_data.gameObject.transform.GetComponentsInChildren< ParticleSystem > ();
			
				//削除
				Instance.m_ReservedList.RemoveAt( j ); //除去
				i--;//インデックス調整
				j--;
				
				//止める
				foreach(var particle in Instance.m_PartSysList ){
					// Particles are stopped, not destroyed, and the effect is taken off the list
					// before they are stopped.
					particle.Stop();
				}
			}
		}
	}
}
