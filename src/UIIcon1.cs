/*
 * Shows a battler's icon and quality frame. Each frame, while the map is a GameMapHand, it
 * enlarges the current target's icon and tints icon and frame cyan once the battler's action has
 * ended.
 */
using UnityEngine;

public class UIIcon1 : MonoBehaviour
{
    public UISprite spriteFrame;
    public UITexture spriteIcon;

    GameBattler _battler;

    public GameBattler battler
    {
        get
        {
            return _battler;
        }
    }

    void Start()
    {
    }

    void Update()
    {
        if (_battler == null)
        {
            return;
        }
        // On any other map type, nothing changes after Init.
        GameMapHand f = GameMap.Instance as GameMapHand;
        if (f != null)
        {
            if (f.target == _battler)
            {
                transform.localScale = new Vector3(1.1f, 1.1f, 1);
            }
            else
            {
                // Icons that are not the target shrink to 0.9 on all three axes, while the target
                // scales to 1.1 on x and y only.
                transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            }
            if (_battler.actionEnd)
            {
                spriteIcon.color = new Color(0, 1f, 1f);
                spriteFrame.color = new Color(0, 1f, 1f);
            }
            else
            {
                spriteIcon.color = new Color(1f, 1f, 1f);
                spriteFrame.color = Util.quality_color(battler.quality());
            }
        }
    }

    public void Init(GameBattler battler)
    {
        _battler = battler;
        spriteIcon.mainTexture = ResourceManager.LoadIcon(battler.icon1());
        spriteFrame.color = Util.quality_color(battler.quality());
    }
}
