// Stand-in for NGUI's value controls (UIInput, UIPopupList, UIProgressBar, UISlider): they keep their value and fire onChange/onSubmit;
// `type` sets an input's text or a slider's value.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Internal;

public class UIInput : MonoBehaviour, IScreenText, ITypeTarget
{
	public static UIInput current;

	public UILabel label;
	public bool isSelected;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			value = value ?? "";
			if (mValue == value) return;
			mValue = value;
			if (label != null) label.text = value;
			Fire(onChange);
		}
	}

	public string text
	{
		get { return value; }
		set { this.value = value; }
	}

	void Fire(List<EventDelegate> list)
	{
		UIInput prev = current;
		current = this;
		EventDelegate.Execute(list);
		current = prev;
	}

	public void TypeText(string text)
	{
		value = text;
		Fire(onSubmit);
	}

	public string ScreenText { get { return "[input] " + mValue; } }
}

public class UIPopupList : MonoBehaviour, IScreenText
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string mSelected;

	public string value
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			mSelected = value;
			UIPopupList prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}

	void Start()
	{
		if (string.IsNullOrEmpty(mSelected) && items.Count > 0) value = items[0];
	}

	// Each click picks the next item, standing in for opening the list and choosing.
	void OnClick()
	{
		if (items.Count > 0) value = items[(items.IndexOf(mSelected) + 1) % items.Count];
	}

	public string ScreenText { get { return "[popup] " + mSelected; } }
}

public class UIProgressBar : MonoBehaviour, IScreenText
{
	public static UIProgressBar current;

	public UIWidget foregroundWidget;
	public UIWidget backgroundWidget;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			value = Mathf.Clamp01(value);
			if (mValue == value) return;
			mValue = value;
			UIProgressBar prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}

	public string ScreenText { get { return Mathf.RoundToInt(mValue * 100f) + "%"; } }
}

public class UISlider : UIProgressBar, ITypeTarget
{
	// `type PATH VALUE` drags the thumb to VALUE: 0 to 1, or a percentage as `screen` shows it ("50%").
	public void TypeText(string text)
	{
		text = text.Trim();
		if (float.TryParse(text.TrimEnd('%'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float v))
			value = text.EndsWith("%") ? v / 100f : v;
	}
}
