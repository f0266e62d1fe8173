/*
 * Shows animated hp and rage bars over a battler. Init binds the battler and styles the widget,
 * Start snaps both bars to the current values, and LateUpdate slides each bar toward its target,
 * hides it after a delay and keeps the widget above the battler. Init must run before Start, for
 * example right after Create, because Start reads the battler.
 */
using UnityEngine;

public class UIActionNew : MonoBehaviour
{
    public UISlider hp;
    public UISlider en;
    public UITexture group;
    public UISlider rage;
    public UnityEngine.GameObject rageEffect;
    public UISprite e;
    public UISprite[] classType;

    float _hp = -1;
    float _rage = -1;

    float _hp_timer;
    float _rage_timer;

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

    Transform _pos;

    public UISprite[] hp_sprites;
    int last_hp = 0;
    int last_en = 0;
    int last_rage = 0;

    /// <summary>
    /// Gap between the displayed value and the target at the moment the target last changed; it
    /// scales the slide speed.
    /// </summary>
    float hp_step;
    float en_step;
    float rage_step;

    void Start()
    {
        _hp = _battler.hp;
        _rage = _battler.rage;

        hp.value = (float)_hp / (float)_battler.maxhp();
        rage.value = (float)_rage / (float)_battler.maxrage();
    }

    GameBattler _battler;
    void LateUpdate()
    {
        if (last_hp != _battler.hp)
        {
            last_hp = _battler.hp;
            // Example: hp drops from 100 to 40 while 100 is shown, so hp_step is 60 and the bar
            // moves at 120 per second, arriving in about half a second whatever the gap.
            hp_step = Mathf.Abs(_battler.hp - _hp);
        }
        if (last_rage != _battler.rage)
        {
            last_rage = _battler.rage;
            rage_step = Mathf.Abs(_battler.rage - _rage);
        }

        // The values are compared after truncation to int, so the slide ends once the shown value
        // truncates to the target.
        if ((int)_hp != _battler.hp)
        {
            _hp = Mathf.MoveTowards(_hp, _battler.hp, 2f * Time.deltaTime * hp_step);
            hp.value = (float)_hp / (float)_battler.maxhp(); ;
            hp.gameObject.SetActive(true);
            if ((int)_hp == _battler.hp) 
            {
                // The hide countdown starts only when the bar arrives at its target.
                _hp_timer = DataSet.world.client_battle_action_bar_delay_hide_time;
            }
        }
        else 
        {
            // The countdown uses RealTime.deltaTime while the slide uses Time.deltaTime. The bar
            // hides at 0 unless the always-show setting is on.
            _hp_timer -= RealTime.deltaTime;
            if (_hp_timer <= 0 && !DataSet.world.client_battle_aways_hp)
            {
                hp.gameObject.SetActive(false);
            }
        }
        if ((int)_rage != _battler.rage)
        {
            _rage = Mathf.MoveTowards(_rage, _battler.rage, 2f * Time.deltaTime * rage_step);
            rage.value = (float)_rage / (float)_battler.maxrage();
            rage.gameObject.SetActive(true);
            if ((int)_rage == _battler.rage)
            {
                _rage_timer = DataSet.world.client_battle_action_bar_delay_hide_time;
            }
        }
        else
        {
            _rage_timer -= RealTime.deltaTime;
            if (_rage_timer <= 0 && !DataSet.world.client_battle_aways_rage)
            {
                rage.gameObject.SetActive(false);
            }

        }

        // Rage takes the energy bar's place when energy is hidden, and otherwise sits at double
        // the energy bar's y offset.
        if (rage.gameObject.activeSelf) 
        {
            if (!en.gameObject.activeSelf)
            {
                rage.transform.localPosition = en.transform.localPosition;
            }
            else
            {
                Vector3 pos = en.transform.localPosition;
                rage.transform.localPosition = new Vector3(pos.x, pos.y * 2, pos.z);
            }
        }
        e.gameObject.SetActive(_battler.actionEnd);


        if (Camera.main != null)
        {
            Vector3 pos = Camera.main.WorldToScreenPoint((_pos != null ? _pos.position : _battler.transform.position) + new Vector3(0f, DataSet.world.client_battler_action_height, 0f));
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

        if (DataSet.world.client_battle_show_quality_color) 
        {
            hp.backgroundWidget.color = Util.quality_color(battler.quality());
            en.backgroundWidget.color = Util.quality_color(battler.quality());
            rage.backgroundWidget.color = Util.quality_color(battler.quality());
        }

        for (int i = 0; i < hp_sprites.Length; i++)
        {
            hp_sprites[i].gameObject.SetActive(false);
        }
        // Only one hp foreground is shown, picked by group id: with 3 sprites, group id 5 uses
        // index (5 - 1) % 3 = 1.
        hp.foregroundWidget = hp_sprites[(battler.group.id - 1) % hp_sprites.Length];
        hp.foregroundWidget.gameObject.SetActive(true);

        GameCharactor charactor = battler as GameCharactor;
        if (charactor != null && charactor.card != null) 
        {
            
            // Shows only the class icon whose index equals the card's classType; battlers without
            // a card leave the icons as they were.
            for (int i = 0; i < classType.Length; i++) 
            {
                classType[i].gameObject.SetActive(charactor.card.BaseData().classType == i);

            }
        }
    }

    public static UIActionNew Create()
    {
        return NGUITools.AddChild(UIPanelHUD.Instance.gameObject, Level.Instance.uiactionPrefab.gameObject).GetComponent<UIActionNew>();

    }
}
