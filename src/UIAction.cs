/*
 * Keeps a HUD widget in step with one battler: Init binds the battler, and each LateUpdate fills
 * the hp and rage sliders and moves the widget above the battler.
 */
using UnityEngine;

public class UIAction : MonoBehaviour
{

    public UISlider hp;
    public UISlider en;
    public UILabel labelEn;
    public UISprite bg;
    public UITexture group;
    public UISlider rage;
    public UILabel labenRage;


    private enum EbgSpriteName
    { 
        over,
        action,
    }

    private enum EgroupSpriteName
    {
        my,
        enemy,
        party,
    }

    void Start()
    {

    }

    Transform _pos;

    GameBattler _battler;

    int last_en = -1;
    /// <summary>
    /// Starts at -1 so that the first LateUpdate always writes the rage label.
    /// </summary>
    int last_rage= -1;

    void LateUpdate()
    {
         hp.value = (float)_battler.hp / (float)_battler.maxhp();

        // Rage fills against the cost of skill2 when that skill is valid and against 40 otherwise,
        // so 20 rage with no valid skill gives 0.5.
        rage.value = (float)_battler.rage / (float)(_battler.skill2().valid ? Mathf.Abs( _battler.skill2().costRage()) : 40);
        if (_battler.rage != last_rage)
        {
            labenRage.text = _battler.rage.ToString();
            last_rage = _battler.rage;
        }

        bg.color = GameCard.GetQualityColor( _battler.quality());

        if (Camera.main != null)
        {
            // A point 1.5 units above the pelvis, or above the battler's transform when there is
            // no pelvis, is projected to the screen and then into UI-camera world space.
            Vector3 pos = Camera.main.WorldToScreenPoint((_pos != null ? _pos.position : _battler.transform.position) + new Vector3(0, 1.5f, 0));
            pos.z = 0;
            pos = UICamera.mainCamera.ScreenToWorldPoint(pos);
            transform.position = pos;
        }

    }

    public void Init(GameBattler battler)
    {
        _battler = battler;
        group.mainTexture = ResourceManager.LoadIcon(battler.group.icon);
        _pos = battler.Pelvis;
    }

    public static UIAction Create()
    {
        return NGUITools.AddChild(UIPanelHUD.Instance.gameObject, Level.Instance.uiactionPrefab.gameObject).GetComponent<UIAction>();

    }
}
