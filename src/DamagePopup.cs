/*
 * Shows a floating damage or recovery number. Its scale and damage colour depend on the value's
 * tier. It plays the attached Animation, polls until playback stops, calls the finish callback and
 * then deactivates itself.
 */
using System;
using UnityEngine;
using System.Collections;
using ElveVia;

[RequireComponent( typeof( Animation ) )]
public class DamagePopup : CMNBehaviour
{
	// 表示のタイプ
	public enum PopupType
	{
		Damage = 0,		// ダメージ
		Recovery,		// 回復
	}

	// 数値表示ラベル
	[DisallowNullOrEmpty]
	[DisplayName("数値ラベル")]
	[SerializeField]
	UILabel m_UILabel;
	// ダメージ表示を行うスケールを[3段階]
	[SerializeField]
	[DisplayName("ダメージ時のスケール[3段階]")]
	float[] m_DamageScale = new float[] { 1.0f, 1.5f, 2.5f};
	// ダメージ表示の色[3段階]
	[SerializeField]
	[DisplayName("ダメージ時の色[3段階]")]
	Color[] m_DamageColor = new Color[] { Color.white, Color.white, Color.white };
	// 回復表示の色
	[DisplayName("回復時の色")]
	[SerializeField]
	Color m_RecoverColor = Color.white;

	// アニメーションの完了時コールバック
	[HideInInspector]
	public Action<DamagePopup> animationFinishCallback;

	//-----------------------------

	// ダメージ数値表示.
	public void PopupStart(PopupType type, int value)
	{
		Color color = Color.white;

		int damage = 0;		// ダメージのタイプ

		// Tiers are 0 below 100, 1 from 100 to 999, and 2 from 1000 up. For example, 250 uses
		// scale 1.5 with the default array and damage colour index 1.
		float scale = m_DamageScale[0];
		// ダメージが1000以上
		if (value >= 1000)
		{
			scale = m_DamageScale[2];
			damage = 2;
		}
		// ダメージが100以上
		else if (value >= 100)
		{
			scale = m_DamageScale[1];
			damage = 1;

		}

		// スケールを設定
		this.transform.localScale = new Vector3(scale, scale, scale);

		switch (type)
		{
			// ダメージ.
			case PopupType.Damage:
				color = m_DamageColor[damage];
				break;
			// 回復.
			case PopupType.Recovery:
				// Recovery uses a single colour but is still scaled by the same tiers.
				color = m_RecoverColor;
				break;
		}

		m_UILabel.color = color;
		m_UILabel.text = value.ToString();

		gameObject.SetActive(true);
		animation.Play();

		// アニメーションの再生速度を戻す
		animation[animation.clip.name].speed = 1.0f;

		StartCoroutine(WaitAnimationEnd());
	}

	// アニメーションの完了待ち.
	private IEnumerator WaitAnimationEnd()
	{
		// Polls once per frame. The callback runs while the object is still active, and the object
		// is deactivated afterwards.
		while (animation.isPlaying)
		{
			yield return 0;
		}

		// コールバックが存在したら、コールバック処理を行う
		if (animationFinishCallback != null)
		{
			animationFinishCallback(this);
		}
		gameObject.SetActive(false);
	}
}
