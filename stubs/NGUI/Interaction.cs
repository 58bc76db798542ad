// Stand-in for the NGUI UI toolkit: the interactive controls (buttons, button messages, event listeners,
// toggles, inputs, sliders and bars, popup lists, click sounds) and UICamera. A click reaches a control as the
// "OnClick" message on its GameObject (as NGUI's event camera sends it); nothing is read from a device here.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	/// <summary>The object whose widget shows the button's state; the button's own object by default.</summary>
	public GameObject tweenTarget;
	public Color hover = Color.white;
	public Color pressed = new Color(0.7f, 0.7f, 0.7f, 1f);
	public Color disabledColor = Color.grey;

	protected State mState = State.Normal;
	bool mHasDefaultColor;
	Color mDefaultColor = Color.white;

	protected virtual void Awake()
	{
		if (tweenTarget == null)
			tweenTarget = gameObject;
	}

	protected UIWidget targetWidget
	{
		get
		{
			GameObject go = tweenTarget != null ? tweenTarget : gameObject;
			return go.GetComponent<UIWidget>();
		}
	}

	/// <summary>The colour of the normal state: the target widget's colour unless set.</summary>
	public Color defaultColor
	{
		get
		{
			Init();
			return mDefaultColor;
		}
		set
		{
			mDefaultColor = value;
			mHasDefaultColor = true;
			if (mState == State.Normal)
				Apply(mState);
		}
	}

	/// <summary>Takes the normal look from the target before it is first changed.</summary>
	protected virtual void Init()
	{
		if (mHasDefaultColor)
			return;
		UIWidget w = targetWidget;
		if (w != null)
			mDefaultColor = w.color;
		mHasDefaultColor = true;
	}

	public State state
	{
		get { return mState; }
		set { SetState(value, false); }
	}

	/// <summary>Shows the given state on the target at once (nothing is drawn, so there is no fade).</summary>
	public void SetState(State s, bool immediate)
	{
		Init();
		mState = s;
		Apply(s);
	}

	protected virtual void Apply(State s)
	{
		UIWidget w = targetWidget;
		if (w == null)
			return;
		switch (s)
		{
			case State.Hover: w.color = hover; break;
			case State.Pressed: w.color = pressed; break;
			case State.Disabled: w.color = disabledColor; break;
			default: w.color = defaultColor; break;
		}
	}
}

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] bool mIsEnabled = true;
	[SerializeField] string mNormalSprite;
	[SerializeField] string mHoverSprite;
	[SerializeField] string mPressedSprite;
	[SerializeField] string mDisabledSprite;

	/// <summary>A disabled button shows its disabled state and ignores clicks.</summary>
	public bool isEnabled
	{
		get { return mIsEnabled; }
		set
		{
			mIsEnabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	UISprite targetSprite
	{
		get
		{
			GameObject go = tweenTarget != null ? tweenTarget : gameObject;
			return go.GetComponent<UISprite>();
		}
	}

	/// <summary>The sprite of the normal state: the target sprite's own unless set.</summary>
	public string normalSprite
	{
		get
		{
			Init();
			return mNormalSprite;
		}
		set
		{
			mNormalSprite = value;
			if (mState == State.Normal)
				Apply(mState);
		}
	}

	public string hoverSprite { get { return mHoverSprite; } set { mHoverSprite = value; if (mState == State.Hover) Apply(mState); } }

	public string pressedSprite { get { return mPressedSprite; } set { mPressedSprite = value; if (mState == State.Pressed) Apply(mState); } }

	public string disabledSprite { get { return mDisabledSprite; } set { mDisabledSprite = value; if (mState == State.Disabled) Apply(mState); } }

	protected override void Init()
	{
		base.Init();
		if (mNormalSprite == null)
		{
			UISprite sp = targetSprite;
			if (sp != null)
				mNormalSprite = sp.spriteName;
		}
	}

	protected override void Apply(State s)
	{
		base.Apply(s);
		UISprite sp = targetSprite;
		if (sp == null)
			return;
		string name = null;
		switch (s)
		{
			case State.Hover: name = mHoverSprite; break;
			case State.Pressed: name = mPressedSprite; break;
			case State.Disabled: name = mDisabledSprite; break;
		}
		if (string.IsNullOrEmpty(name))
			name = normalSprite;
		if (!string.IsNullOrEmpty(name))
			sp.spriteName = name;
	}

	void OnClick()
	{
		if (enabled && mIsEnabled)
			EventDelegate.Execute(onClick);
	}
}

/// <summary>Sends a message named functionName to the target (or its own object) when clicked.</summary>
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick)
			Send();
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName))
			return;
		GameObject go = target != null ? target : gameObject;
		go.SendMessage(functionName, gameObject);
	}
}

/// <summary>Calls C# delegates when its object is clicked.</summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	void OnClick()
	{
		if (onClick != null)
			onClick(gameObject);
	}

	/// <summary>The listener of the object, added when it has none.</summary>
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null)
			listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

/// <summary>
/// A check box. Toggles of the same non-zero group are exclusive: turning one on turns the others off, and the
/// one that is on can't be turned off unless optionCanBeNone. A value set before the toggle starts is kept
/// quietly; a toggle that starts on tells its onChange then.
/// </summary>
public class UIToggle : MonoBehaviour
{
	static List<UIToggle> mList = new List<UIToggle>();

	/// <summary>The toggle whose onChange is running.</summary>
	public static UIToggle current;

	public int group;
	public bool optionCanBeNone;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] bool mIsActive;
	bool mStarted;

	public bool value
	{
		get { return mIsActive; }
		set { Set(value, false); }
	}

	void OnEnable()
	{
		mList.Add(this);
	}

	void OnDisable()
	{
		mList.Remove(this);
	}

	void Start()
	{
		mStarted = true;
		if (mIsActive)
			Notify();
	}

	void OnClick()
	{
		if (enabled)
			value = !value;
	}

	void Set(bool state, bool fromGroup)
	{
		if (mIsActive == state)
			return;
		if (!state && !fromGroup && group != 0 && !optionCanBeNone)
			return;
		if (state && group != 0)
		{
			foreach (UIToggle other in mList.ToArray())
			{
				if (other != this && other.group == group)
					other.Set(false, true);
			}
		}
		mIsActive = state;
		if (mStarted)
			Notify();
	}

	void Notify()
	{
		UIToggle prev = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = prev;
	}
}

/// <summary>Shows the listed objects while the toggle on the same object is on, and hides them while it is off.</summary>
public class UIToggledObjects : MonoBehaviour
{
	public List<GameObject> activate = new List<GameObject>();

	void Awake()
	{
		UIToggle toggle = GetComponent<UIToggle>();
		if (toggle != null)
			EventDelegate.Add(toggle.onChange, Toggle);
	}

	void Toggle()
	{
		bool on = UIToggle.current.value;
		foreach (GameObject go in activate)
		{
			if (go != null)
				go.SetActive(on);
		}
	}
}

/// <summary>A text field: keeps its value and shows it (or the default text when empty) on its label.</summary>
public class UIInput : MonoBehaviour
{
	static UIInput mSelection;

	public UILabel label;
	public int characterLimit;

	[SerializeField] string mValue = "";
	[SerializeField] string mDefaultText = "";

	public string value
	{
		get { return mValue; }
		set
		{
			string v = value ?? "";
			if (characterLimit > 0 && v.Length > characterLimit)
				v = v.Substring(0, characterLimit);
			mValue = v;
			UpdateLabel();
		}
	}

	public string defaultText
	{
		get { return mDefaultText; }
		set { mDefaultText = value; UpdateLabel(); }
	}

	/// <summary>Whether this field has the keyboard focus; one field at a time has it.</summary>
	public bool isSelected
	{
		get { return mSelection == this; }
		set
		{
			if (value)
				mSelection = this;
			else if (mSelection == this)
				mSelection = null;
		}
	}

	void UpdateLabel()
	{
		if (label != null)
			label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
	}
}

public class UIProgressBar : MonoBehaviour
{
	[SerializeField] float mValue = 1f;

	/// <summary>The fill, from 0 to 1.</summary>
	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UIProgressBar
{
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public string value;
}

/// <summary>Plays its clip once through the object's AudioSource (which plays nothing here).</summary>
public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;
	public float volume = 1f;

	public void Play()
	{
		if (audioClip == null || !enabled)
			return;
		AudioSource source = GetComponent<AudioSource>();
		if (source == null)
			source = gameObject.AddComponent<AudioSource>();
		source.PlayOneShot(audioClip, volume);
	}
}

/// <summary>NGUI's event camera. No input device is read; it names the camera that handles UI events.</summary>
public class UICamera : MonoBehaviour
{
	public static Camera currentCamera;

	void Awake()
	{
		if (currentCamera == null)
			currentCamera = GetComponent<Camera>();
	}
}
