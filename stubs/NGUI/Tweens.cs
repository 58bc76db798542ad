// Stand-in for the NGUI UI toolkit: tweens (UITweener, TweenPosition, TweenScale, TweenAlpha, TweenRotation,
// TweenTransform), SpringPosition and TypewriterEffect. They run on the engine's frames: each Update advances
// them by Time.deltaTime until they reach their end, then they disable themselves and raise onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public AnimationCurve animationCurve;
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	float mDirection = 1f;
	float mDelayLeft;
	bool mStarted;

	void Update()
	{
		float dt = Time.deltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= dt;
			if (mDelayLeft > 0f)
				return;
			dt = -mDelayLeft;
		}
		mFactor += (duration > 0f ? dt / duration : 1f) * mDirection;

		if (style == Style.Loop)
		{
			if (mFactor > 1f)
				mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mDirection = -1f;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mDirection = 1f;
			}
		}

		// A frame without time (paused, or a delay that ends on the frame's edge) leaves it where it started.
		if (style == Style.Once && (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	public void Sample(float factor, bool isFinished)
	{
		float f = animationCurve != null ? animationCurve.Evaluate(factor) : factor;
		OnUpdate(f, isFinished);
	}

	/// <summary>Applies the tween at f (0: from, 1: to).</summary>
	protected abstract void OnUpdate(float f, bool isFinished);

	/// <summary>Puts the tween back at its start (its end when it runs backwards); it runs again once enabled.</summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	/// <summary>Plays from the current point towards the end.</summary>
	public void PlayForward()
	{
		mDirection = 1f;
		enabled = true;
	}

	/// <summary>Gets or adds a tweener of type T on the object and starts it afresh from its beginning.</summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
			comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.style = Style.Once;
		comp.duration = duration;
		comp.enabled = true;
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float f, bool isFinished)
	{
		transform.localPosition = from * (1f - f) + to * f;
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float f, bool isFinished)
	{
		transform.localScale = from * (1f - f) + to * f;
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = go.transform.localScale;
		comp.to = scale;
		return comp;
	}
}

/// <summary>Fades the widget or panel on its object.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float f, bool isFinished)
	{
		UIRect rect = GetComponent<UIRect>();
		if (rect != null)
			rect.alpha = Mathf.Lerp(from, to, f);
	}

	public static TweenAlpha Begin(GameObject go, float duration)
	{
		return Begin<TweenAlpha>(go, duration);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		UIRect rect = go.GetComponent<UIRect>();
		comp.from = rect != null ? rect.alpha : 1f;
		comp.to = alpha;
		return comp;
	}
}

public class TweenRotation : UITweener
{
	public Quaternion from = Quaternion.identity;
	public Quaternion to = Quaternion.identity;

	protected override void OnUpdate(float f, bool isFinished)
	{
		transform.localRotation = Quaternion.Slerp(from, to, f);
	}

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation comp = Begin<TweenRotation>(go, duration);
		comp.from = go.transform.localRotation;
		comp.to = rot;
		return comp;
	}
}

/// <summary>Moves, turns and scales its object from one transform's place to another's.</summary>
public class TweenTransform : UITweener
{
	public Transform from;
	public Transform to;

	protected override void OnUpdate(float f, bool isFinished)
	{
		if (to == null)
			return;
		Transform a = from != null ? from : to;
		transform.position = a.position * (1f - f) + to.position * f;
		transform.rotation = Quaternion.Slerp(a.rotation, to.rotation, f);
		transform.localScale = a.localScale * (1f - f) + to.localScale * f;
	}
}

/// <summary>Pulls its object towards target each frame (faster with strength) and stops there.</summary>
public class SpringPosition : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public bool worldSpace;
	public bool ignoreTimeScale;

	void Update()
	{
		float dt = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
		Vector3 pos = worldSpace ? transform.position : transform.localPosition;
		float k = 1f - Mathf.Exp(-strength * dt);
		pos += (target - pos) * k;
		if ((target - pos).sqrMagnitude < 0.0001f)
		{
			pos = target;
			enabled = false;
		}
		if (worldSpace)
			transform.position = pos;
		else
			transform.localPosition = pos;
	}
}

/// <summary>Types the text of the label on its object a few characters a second; Finish shows the rest at once.</summary>
public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 20;

	UILabel mLabel;
	string mFullText;
	float mShown;

	void OnEnable()
	{
		mLabel = GetComponent<UILabel>();
		mFullText = mLabel != null ? mLabel.text ?? "" : "";
		mShown = 0f;
		if (mLabel != null)
			mLabel.text = "";
	}

	void Update()
	{
		if (mLabel == null)
			return;
		mShown += charsPerSecond * Time.deltaTime;
		if (mShown >= mFullText.Length)
			Finish();
		else
			mLabel.text = mFullText.Substring(0, (int)mShown);
	}

	public void Finish()
	{
		if (mLabel != null)
			mLabel.text = mFullText;
		enabled = false;
	}
}
