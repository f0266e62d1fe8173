/*
 * Speech panel that shows a battler's icon, a line of text and a half-body picture that hides
 * itself after bodyShowTime seconds. Awake registers the single Instance and hides the panel, so
 * callers run Init and then Show, which replays the Animation component.
 */
using UnityEngine;

public class UIPanelDialog : MonoBehaviour
{

    public static UIPanelDialog Instance;
    public float bodyShowTime = 1.8f;

    public UILabel LabelText;

    public UITexture SpriteIcon;
    public UITexture HalfBody;

    private Animation anim;

    private float _timer;

    void Awake()
    {
        Instance = this;
        gameObject.SetActive(false);
        anim = GetComponent<Animation>();
    }

    void Update()
    {
        // _timer advances only while the half-body is visible, and Init resets it. With the
        // default 1.8, the picture disappears about 1.8 seconds after Init.
        if (HalfBody.gameObject.activeSelf)
        {
            _timer += Time.deltaTime;
            if (_timer >= bodyShowTime)
            {
                HalfBody.gameObject.SetActive(false);
            }
        }
    }

    public virtual void Init(GameBattler battler, string text)
    {
        _timer = 0;
        SpriteIcon.mainTexture = ResourceManager.LoadIcon(battler.icon2());
        LabelText.text = text;
        Texture t = ResourceManager.Load<Texture>(battler.halfBody());
        HalfBody.mainTexture = t;
        // The picture is hidden when the texture fails to load. A warning is logged only when a
        // path was given but nothing loaded.
        HalfBody.gameObject.SetActive(t != null);
        if (!string.IsNullOrEmpty(battler.halfBody()) && t == null)
        {
            Debug.LogWarning(battler.halfBody() + " Not Found");
        }
    }

    /// <summary>
    /// This text-only form leaves the icon and half-body as they were from the last battler Init.
    /// </summary>
    public void Init(string text)
    {
        LabelText.text = text;
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
        anim.Play();

    }

    void OnDestroy()
    {
        Instance = null;
    }
}
