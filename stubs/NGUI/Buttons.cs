// Stand-in for NGUI's clickables (UIEventListener, UIButton, UIImageButton, UIToggle, UICamera): clicks come from the engine's OnClick/OnPress messages.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Internal;

public class UIEventListener : MonoBehaviour, IScreenText
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public object parameter;
	/// <summary>
	/// NGUI's listener also has hover, select, drag, drop and key delegates; this stub keeps only
	/// click and press.
	/// </summary>
	public VoidDelegate onClick;
	public BoolDelegate onPress;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}

	// A disabled button takes no touches, as its collider would be off.
	bool Blocked
	{
		get
		{
			UIButton button = GetComponent<UIButton>();
			UIImageButton image = GetComponent<UIImageButton>();
			return (button != null && !button.isEnabled) || (image != null && !image.isEnabled);
		}
	}

	void OnClick()
	{
		if (onClick != null && !Blocked) onClick(gameObject);
	}

	void OnPress(bool isPressed)
	{
		if (onPress != null && !Blocked) onPress(gameObject, isPressed);
	}

	// A button, image button or toggle on the same object already shows itself.
	public string ScreenText
	{
		get
		{
			if (onClick == null && onPress == null) return null;
			if (GetComponent<UIButton>() != null || GetComponent<UIImageButton>() != null || GetComponent<UIToggle>() != null) return null;
			return "[button]";
		}
	}
}

public class UIButton : MonoBehaviour, IScreenText
{
	public static UIButton current;

	public Color defaultColor = Color.white;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	bool mEnabled = true;

	public bool isEnabled
	{
		get { return mEnabled && enabled; }
		// Setting only stores the flag; NGUI's UIButton also switches its collider and its state
		// colour.
		set { mEnabled = value; }
	}

	void OnClick()
	{
		if (!isEnabled) return;
		UIButton prev = current;
		current = this;
		EventDelegate.Execute(onClick);
		current = prev;
	}

	public string ScreenText { get { return isEnabled ? "[button]" : "[button off]"; } }
}

public class UIImageButton : MonoBehaviour, IScreenText
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	/// <summary>
	/// Hover and pressed sprites never show: unlike NGUI, this stub has no hover or press handlers.
	/// </summary>
	public string pressedSprite;
	public string disabledSprite;
	bool mEnabled = true;

	public bool isEnabled
	{
		get { return mEnabled; }
		set
		{
			mEnabled = value;
			if (target != null && !string.IsNullOrEmpty(value ? normalSprite : disabledSprite)) target.spriteName = value ? normalSprite : disabledSprite;
		}
	}

	public string ScreenText { get { return mEnabled ? "[button]" : "[button off]"; } }
}

public class UIToggle : MonoBehaviour, IScreenText
{
	public static List<UIToggle> list = new List<UIToggle>();
	public static UIToggle current;

	public int group;
	public bool startsActive;
	public bool optionCanBeNone;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mIsActive = true;
	bool mStarted;

	public bool startsChecked
	{
		get { return startsActive; }
		set { startsActive = value; }
	}

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone) Set(value);
		}
	}

	public bool isChecked
	{
		get { return value; }
		set { this.value = value; }
	}

	public static UIToggle GetActiveToggle(int group)
	{
		foreach (UIToggle toggle in list)
			if (toggle != null && toggle.group == group && toggle.value) return toggle;
		return null;
	}

	void OnEnable() { list.Add(this); }

	void OnDisable() { list.Remove(this); }

	void Start()
	{
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}

	void Set(bool state)
	{
		if (mIsActive == state) return;
		if (state && group != 0)
		{
			foreach (UIToggle other in list.ToArray())
				if (other != this && other != null && other.group == group && other.mStarted) other.Set(false);
		}
		mIsActive = state;
		UIToggle prev = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = prev;
	}

	public string ScreenText { get { return value ? "[x]" : "[ ]"; } }
}

public class UICamera : MonoBehaviour
{
	public enum ClickNotification { None, Always, BasedOnDelta }

	public class MouseOrTouch
	{
		public Vector2 pos;
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	/// <summary>
	/// Unlike NGUI's UICamera, this stub reads no input and sends no events; the touch and hover
	/// statics change only when other code sets them.
	/// </summary>
	static List<UICamera> mList = new List<UICamera>();
	static Camera mCurrentCamera;

	public static MouseOrTouch currentTouch = new MouseOrTouch();
	public static int currentTouchID = -1;
	public static GameObject hoveredObject;
	public static RaycastHit lastHit;

	public static Camera mainCamera
	{
		get
		{
			foreach (UICamera cam in mList)
			{
				Camera c = cam != null ? cam.GetComponent<Camera>() : null;
				if (c != null) return c;
			}
			return Camera.main;
		}
	}

	public static Camera currentCamera
	{
		get { return mCurrentCamera != null ? mCurrentCamera : mainCamera; }
		set { mCurrentCamera = value; }
	}

	public static bool IsHighlighted(GameObject go) { return go != null && hoveredObject == go; }

	void OnEnable() { mList.Add(this); }

	void OnDisable() { mList.Remove(this); }
}
