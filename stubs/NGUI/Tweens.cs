// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenAlpha, TweenScale): they run over frames while enabled and fire onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public static UITweener current;

	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float mFactor;
	float mDirection = 1f;
	float mDelayLeft = -1f;

	protected void Update()
	{
		// Always scaled time; NGUI tweens by default ignore Time.timeScale.
		float delta = Time.deltaTime;
		if (mDelayLeft < 0f) mDelayLeft = delay;
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			if (mDelayLeft > 0f) return;
			delta = -mDelayLeft;
		}
		mDelayLeft = 0f;
		// The factor stays linear in time; NGUI's UITweener reshapes it with its method and
		// animation curve before OnUpdate, which this stub lacks.
		mFactor += (duration > 0f ? delta / duration : 1f) * mDirection;
		if (style == Style.Loop && mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
		else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
			mDirection = -mDirection;
		}
		if (style == Style.Once && (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			OnUpdate(mFactor, true);
			enabled = false;
			UITweener prev = current;
			current = this;
			EventDelegate.Execute(onFinished);
			current = prev;
			return;
		}
		OnUpdate(mFactor, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		mDelayLeft = -1f;
		enabled = true;
	}

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }

	public void ResetToBeginning()
	{
		mDelayLeft = -1f;
		mFactor = mDirection > 0f ? 0f : 1f;
		OnUpdate(mFactor, false);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localPosition = from + (to - from) * factor;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localScale = from + (to - from) * factor;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		float a = from + (to - from) * factor;
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) widget.alpha = a;
		else
		{
			UIPanel panel = GetComponent<UIPanel>();
			if (panel != null) panel.alpha = a;
		}
	}
}
