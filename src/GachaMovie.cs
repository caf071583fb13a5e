/*
 * Plays the gacha movie's camera animations and calls back into the caller when the movie reaches
 * the item or effect points. StartCamera switches clips at once. StartCameraFade runs the
 * yieldStartCamera coroutine, which cross-fades from the camera's default clip to the named one
 * over about m_Frame steps. m_IsAnimChange is set while that fade runs and blocks StartCamera
 * until the coroutine clears it.
 */
using System;
using System.Collections;
using ElveVia;
using UnityEngine;

public class GachaMovie : CMNBehaviour
{
	[DisplayName("カメラのアニメーション")]
	[SerializeField]
	private Animation m_AnimCamera;
	[DisplayName("AIMカメラ")]
	[SerializeField]
	private DWAimCamera m_AimCamera;
	[DisplayName("ターゲットカメラのアニメーション")]
	[SerializeField]
	private Animation m_AnimTargetCamera;
	[DisplayName("カメラのアニメーションカーブ")]
	[SerializeField]
	private AnimationCurve m_CurveCamera;
	[DisplayName("カメラ変更までのフレーム数")]
	[SerializeField]
	private float m_Frame = 8f;
	[DisplayName("エフェクト")]
	[SerializeField]
	private Animator m_AnimatorEffect;
	/// <summary>
	/// Loop-exit flag of the fade coroutine.
	/// </summary>
	private bool m_AnimChange;
	/// <summary>
	/// True while a fade is running; StartCamera returns early while it is set.
	/// </summary>
	private bool m_IsAnimChange;
	private Action m_FuncCreate;
	private Action m_FuncEffect;
	public void SetData(Action _func, Action _funcEffect)
	{
		m_FuncCreate = _func;
		m_FuncEffect = _funcEffect;
	}
	/// <summary>
	/// Clip names are built by appending "camera" and "AimTarget" to _name, so both clips must
	/// exist with those suffixes.
	/// </summary>
	public void StartCamera(string _name)
	{
		if (m_IsAnimChange)
		{
			return;
		}
		string cameraClip = _name + "camera";
		if (m_AnimCamera != null)
		{
			m_AnimCamera.Play(cameraClip, PlayMode.StopAll);
			if (m_AimCamera.cameraTransform != null && m_AimCamera.cameraTransform.animation != null)
			{
				m_AimCamera.cameraTransform.animation.Play(cameraClip, PlayMode.StopAll);
			}
		}
		string aimTargetClip = _name + "AimTarget";
		if (m_AnimTargetCamera != null)
		{
			m_AnimTargetCamera.Play(aimTargetClip, PlayMode.StopAll);
		}
	}
	/// <summary>
	/// Unlike StartCamera, this does not check m_IsAnimChange, so it can restart a fade that is
	/// already running.
	/// </summary>
	public void StartCameraFade(string _name)
	{
		m_AnimChange = false;
		m_IsAnimChange = true;
		string cameraClip = _name + "camera";
		base.StartCoroutine(yieldStartCamera(cameraClip));
		string aimTargetClip = _name + "AimTarget";
		if (m_AnimTargetCamera != null)
		{
			m_AnimTargetCamera.Play(aimTargetClip, PlayMode.StopAll);
		}
	}
	/// <summary>
	/// The default clip goes on layer 2 and the new clip on layer 1, starting at weight 0. Each
	/// step sets the old clip's weight to 1 - curve(tm) and the new clip's weight to curve(tm),
	/// capped at 1. The fade ends when nothing plays, the old weight reaches 0, or tm reaches 1,
	/// which stops the old clip. With m_Frame 8, tm rises by 0.125 per playing state, so one
	/// playing state takes 8 frames.
	/// </summary>
	public IEnumerator yieldStartCamera(string _name)
	{
		if (!(m_AnimCamera == null))
		{
			m_AnimCamera[m_AnimCamera.clip.name].layer = 2;
			m_AnimCamera[_name].layer = 1;
			m_AnimCamera[_name].weight = 0f;
			m_AnimCamera.Play(_name);
			if (m_AimCamera.cameraTransform != null)
			{
				if (m_AimCamera.cameraTransform.animation != null)
				{
					m_AimCamera.cameraTransform.animation.Play(_name);
				}
			}
			if (m_AnimCamera.GetClipCount() > 0)
			{
				float tm = 0f;
				while (!m_AnimChange)
				{
					if (!m_AnimCamera.isPlaying)
					{
						m_AnimChange = true;
						m_IsAnimChange = false;
					}
					foreach (AnimationState state in m_AnimCamera)
					{
						if (m_AnimCamera.IsPlaying(state.name))
						{
							if (state.layer == 2)
							{
								state.weight = 1f - m_CurveCamera.Evaluate(tm);
								if (state.weight <= 0f)
								{
									m_AnimChange = true;
									m_IsAnimChange = false;
									state.weight = 0f;
								}
							}
							else
							{
								state.weight = m_CurveCamera.Evaluate(tm);
								if (state.weight > 1f)
								{
									state.weight = 1f;
								}
							}
							if (tm >= 1f)
							{
								m_AnimChange = true;
								m_IsAnimChange = false;
								if (state.layer == 2)
								{
									m_AnimCamera.Stop(state.name);
								}
							}
							// tm advances once for every playing state inside the foreach, not
							// once per frame.
							tm += 1f / m_Frame;
						}
					}
					// Yields only while the fade continues, so the coroutine ends in the same
					// frame the fade finishes.
					if (!m_AnimChange)
					{
						yield return null;
					}
				}
			}
		}
	}
	/// <summary>
	/// Both this and StartEffect ignore their string and only invoke the callbacks stored by
	/// SetData, if any.
	/// </summary>
	public void ItemView(string _name)
	{
		if (m_FuncCreate != null)
		{
			m_FuncCreate();
		}
	}
	public void StartEffect(string _name)
	{
		if (m_FuncEffect != null)
		{
			m_FuncEffect();
		}
	}
}
