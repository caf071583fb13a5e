using System;
using UnityEngine;

/// <summary>
/// Camera rig that aims at a target: cameraTransform is the part that is placed (the camera itself unless
/// another transform is set), target the point it looks at. While aimEnable is set the camera turns to the
/// target (plus fixOffsetPos) every frame. Camera animations are set by number (SetAnimationClip) and played
/// on cameraTransform (Play), with a callback at their end.
/// </summary>
public class DWAimCamera : MonoBehaviour
{
	public Transform cameraTransform;
	public Transform target;
	public bool aimEnable = true;
	public Vector3 fixOffsetPos = Vector3.zero;

	private AnimationClip[] m_Clips = new AnimationClip[0];
	private Action m_EndFunction;
	private bool m_Playing = false;

	private void Awake()
	{
		if (cameraTransform == null)
		{
			cameraTransform = transform;
		}
		if (target == null)
		{
			target = new GameObject(name + "_Target").transform;
			target.parent = transform.parent;
		}
	}

	private Camera AimCamera
	{
		get
		{
			Camera cam = GetComponent<Camera>();
			return cam != null ? cam : cameraTransform.GetComponentInChildren<Camera>();
		}
	}

	public float GetFov()
	{
		Camera cam = AimCamera;
		return cam != null ? cam.fieldOfView : 0f;
	}

	public void SetFov(float fov)
	{
		Camera cam = AimCamera;
		if (cam != null)
		{
			cam.fieldOfView = fov;
		}
	}

	/// <summary>
	/// Puts the camera at pos (local position), e.g. to shake it around its rest position.
	/// </summary>
	public void SetAimPos(Vector3 pos)
	{
		cameraTransform.localPosition = pos;
	}

	/// <summary>
	/// Puts camera and target (local positions), sets the field of view and turns the camera to the target;
	/// it keeps aiming while aim is true.
	/// </summary>
	public void SetAim(Vector3 cameraPos, Vector3 targetPos, float fov, bool aim)
	{
		cameraTransform.localPosition = cameraPos;
		target.localPosition = targetPos;
		SetFov(fov);
		Aim();
		aimEnable = aim;
	}

	public void SetAnimationClip(int no, AnimationClip clip)
	{
		if (no >= m_Clips.Length)
		{
			Array.Resize(ref m_Clips, no + 1);
		}
		m_Clips[no] = clip;
	}

	/// <summary>
	/// Plays camera animation number no on cameraTransform, aiming while it plays; endFunction is called when
	/// it has ended (at once when there is no such animation).
	/// </summary>
	public void Play(int no, Action endFunction)
	{
		m_EndFunction = endFunction;
		AnimationClip clip = (no >= 0 && no < m_Clips.Length) ? m_Clips[no] : null;
		if (clip == null)
		{
			EndPlay();
			return;
		}
		Animation anim = cameraTransform.GetComponent<Animation>();
		if (anim == null)
		{
			anim = cameraTransform.gameObject.AddComponent<Animation>();
		}
		if (anim.GetClip(clip.name) == null)
		{
			anim.AddClip(clip, clip.name);
		}
		aimEnable = true;
		m_Playing = anim.Play(clip.name);
		if (!m_Playing)
		{
			EndPlay();
		}
	}

	private void EndPlay()
	{
		m_Playing = false;
		Action func = m_EndFunction;
		m_EndFunction = null;
		if (func != null)
		{
			func();
		}
	}

	private void Aim()
	{
		if (target != null)
		{
			cameraTransform.LookAt(target.position + fixOffsetPos);
		}
	}

	private void LateUpdate()
	{
		if (m_Playing)
		{
			Animation anim = cameraTransform.GetComponent<Animation>();
			if (anim == null || !anim.isPlaying)
			{
				EndPlay();
			}
		}
		if (aimEnable)
		{
			Aim();
		}
	}
}
