/*
 * Dialogue panel that reveals its text one character at a time. Init stores the full text and
 * resets the counters. Update then adds one character every speed seconds until the whole string
 * is shown. Setting showAll skips straight to the end. Show slides the panel in from 300 units
 * below.
 */
using UnityEngine;

public class UIPanelDialogScript : MonoBehaviour
{
    public static UIPanelDialogScript Instance;

    public float speed = 0.1f;
    public UILabel labelName;
    public UISprite spriteBG;
    public UILabel LabelText;

    public UITexture SpriteIcon;

    private string _text;
    private int _count;

    private float _timer;

    private bool _show_all;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {

    }

    void Update()
    {
        // _text is non-null only while characters are still being revealed; null means the reveal
        // is finished.
        if (_text != null)
        {
            // Keeps the label 320 units narrower than the background, even if the background is
            // resized.
            LabelText.width = spriteBG.width - 320;
            _timer += Time.deltaTime;
            if (_timer > speed)
            {
                _count++;
                _timer = 0;
                // With "Hi" and speed 0.1, "H" appears after about 0.1 s and "Hi" after 0.2 s. The
                // third tick finds _count past the length, clears _text and marks everything
                // shown.
                if (_count <= _text.Length)
                {
                    LabelText.text = _text.Substring(0, _count);
                }
                else
                {
                    _text = null;
                    _show_all = true;
                }
            }
        }
    }

    /// <summary>
    /// Setting this to true mid-reveal prints the full text and ends the reveal. Setting it back to
    /// false afterwards does not restart the reveal.
    /// </summary>
    public bool showAll {
        get
        {
            return _show_all;
        }
        set
        {
            _show_all = value;
            if (_show_all && _text != null)
            {
                LabelText.text = _text;
                _text = null;
            }
        }
    }

    public void Init(GameBattler battler, string text)
    {
        SpriteIcon.mainTexture = ResourceManager.LoadIcon(battler.icon2());
        _text = text;
        LabelText.text = string.Empty;
        Commom.Debug(battler.name());
        // The battler's name is used as a key into DataSet.text for the displayed name.
        labelName.text = DataSet.text(battler.name());
        _count = 0;
        _timer = 0;
        _show_all = false;
    }

    public void Init(string text)
    {
        _text = text;
        LabelText.text = string.Empty;
        _count = 0;
        _timer = 0;
        _show_all = false;
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);

    }

    public virtual void Show()
    {
 
        gameObject.SetActive(true);
        // Needs a TweenPosition on the same object. from and to are set on every call, so the
        // slide always starts at the same place.
        TweenPosition tp = GetComponent<TweenPosition>();
		tp.from = new Vector3(0, -300, 0);
		tp.to = Vector3.zero;
        tp.enabled = true;
        tp.PlayForward();
    }

    void OnDestroy()
    {
        Instance = null;
    }
}
