// Stand-in for NGUI's UITweener: base of the tweens; while enabled it moves a 0..1 factor over
// `duration` seconds each Update (unscaled time when ignoreTimeScale), then runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public enum Style { Once, Loop, PingPong }

	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float mFactor;
	float mDirection = 1f;
	float mDelayLeft;
	bool mStarted;

	public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }
	public bool isForward { get { return mDirection > 0f; } }

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	public void Toggle() { mDirection = -mDirection; enabled = true; }

	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	protected virtual void Update()
	{
		float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!mStarted) { mStarted = true; mDelayLeft = delay; }
		if (mDelayLeft > 0f) { mDelayLeft -= dt; return; }
		mFactor += (duration > 0f ? dt / duration : 1f) * mDirection;
		bool finished = false;
		if (style == Style.Loop) mFactor -= Mathf.Floor(mFactor);
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 2f - mFactor; mDirection = -mDirection; }
			else if (mFactor < 0f) { mFactor = -mFactor; mDirection = -mDirection; }
		}
		else finished = mDirection > 0f ? mFactor >= 1f : mFactor <= 0f;
		mFactor = Mathf.Clamp01(mFactor);
		Sample(mFactor, finished);
		if (!finished) return;
		enabled = false;
		mStarted = false;
		if (current != null) return;
		current = this;
		try { EventDelegate.Execute(onFinished); }
		finally { current = null; }
	}

	public void Sample(float factor, bool isFinished)
	{
		float f = Mathf.Clamp01(factor);
		// These curves are polynomials (EaseIn at 0.5 gives 0.25), while NGUI's own EaseIn,
		// EaseOut and EaseInOut are sine-based, so eased values differ between the two.
		if (method == Method.EaseIn) f = f * f;
		else if (method == Method.EaseOut) f = 1f - (1f - f) * (1f - f);
		else if (method == Method.EaseInOut) f = f * f * (3f - 2f * f);
		OnUpdate(f, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);
}
