// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UITexture, UIAtlas, UITooltip): they keep their state.
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Internal;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Pivot pivot = Pivot.Center;
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;
	public bool autoResizeBoxCollider;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	public virtual Texture mainTexture { get; set; }

	/// <summary>
	/// Always false here, even with anchors set; in NGUI it is true when the widget has anchor
	/// targets.
	/// </summary>
	public bool isAnchored { get { return false; } }

	public Vector2 localSize { get { return new Vector2(width, height); } }

	// The nearest widget or panel above; the parent object itself when none is there.
	public Component parent
	{
		get
		{
			Transform up = transform.parent;
			if (up == null) return null;
			for (Transform t = up; t != null; t = t.parent)
			{
				Component c = t.GetComponent<UIWidget>();
				if (c == null) c = t.GetComponent<UIPanel>();
				if (c != null) return c;
			}
			return up;
		}
	}

	public virtual void MakePixelPerfect() { }

	public void ResizeCollider() { }
}

public class UILabel : UIWidget, IScreenText
{
	static readonly Regex mCodes = new Regex(@"\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[bisu]|/?sub|/?sup)\]");
	string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	/// <summary>
	/// Gives the widget's own size here, not the size the text takes once printed as in NGUI.
	/// </summary>
	public Vector2 printedSize { get { return localSize; } }

	public string ScreenText
	{
		get { return enabled && mText.Length > 0 ? mCodes.Replace(mText, "") : null; }
	}
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName = "";
	public float fillAmount = 1f;

	public Vector4 border { get { return Vector4.zero; } }
}

public class UITexture : UIWidget
{
}

public class UIAtlas : MonoBehaviour
{
}

public class UITooltip : MonoBehaviour
{
	protected static UITooltip mInstance;

	public Camera uiCamera;
	public UILabel text;
	public UISprite background;

	protected Transform mTrans;
	protected float mTarget;
	protected Vector3 mPos;
	protected Vector3 mSize;

	protected virtual void Awake()
	{
		mInstance = this;
		mTrans = transform;
	}
}
