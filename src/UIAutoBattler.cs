/*
 * Portrait button for one battler. A click arms or cancels its skill2 by toggling the AI
 * controller's appointment flag, and Update redraws the rage bar, the full-rage effect, the tip
 * text and the dead tint.
 */
using UnityEngine;

public class UIAutoBattler : MonoBehaviour
{
    public UITexture icon;
    public UISprite frame;
    public UISlider rage;
    public GameObject tipText;
    public GameObject fullAnim;
    private GameBattler _battler;

	public void Init(GameBattler bt)
    {
        _battler = bt;
        icon.mainTexture = ResourceManager.LoadIcon(bt.icon1());
        frame.color = Util.quality_color(bt.quality());
    }

    void Start()
    {
        UIEventListener.Get(gameObject).onClick = OnClickIcon;
    }
    public void OnClickIcon(GameObject go)
    {
        if (_battler != null)
        {
            if (_battler.hp > 0)
            {
                AIController con = _battler.controller as AIController;
                // Arming needs the battler alive, skill2 learned and rage at least the absolute
                // skill cost; a click while armed always cancels.
                if (!con.appointment)
                {
                    if (_battler.skill2().learn() &&_battler.rage >= Mathf.Abs(_battler.skill2().costRage()))
                    {
                        con.appointment = true;
                    }
                }
                else 
                {
                    con.appointment = false;
                }

            }


        }
    }

    void Update()
    {
        if (_battler != null)
        {

            if (_battler.hp > 0 && _battler.skill2().learn())
            {
                rage.value = (float)_battler.rage / (float)Mathf.Abs(_battler.skill2().costRage());
                fullAnim.SetActive(_battler.skill2().learn() && !(_battler.rage < Mathf.Abs(_battler.skill2().costRage())));
                AIController con = _battler.controller as AIController;
                if (con != null)
                {
                    // Rage falling below the cost disarms the skill, so the tip disappears as
                    // well.
                    if (_battler.rage < Mathf.Abs(_battler.skill2().costRage()))
                    {
                        con.appointment = false;
                    }
                    tipText.SetActive(con.appointment);
                }

            }
            else 
            {
                // A dead battler, or one without skill2 learned, shows an empty bar and no
                // effects.
                rage.value = 0;
                fullAnim.SetActive(false);
                tipText.SetActive(false);
                
            }
        }

        if (_battler == null)
            return;

        GameMapHand map = GameMap.Instance as GameMapHand;

        if (map != null)
        {
            // In a GameMapHand map, a battler at exactly 0 hp gets a cyan tint on icon and frame;
            // otherwise the quality colour is restored.
            if (_battler.hp == 0)
            {
                icon.color = new Color(0f, 1f, 1f);
                frame.color = new Color(0f, 1f, 1f);
            }
            else
            {
                icon.color = new Color(1f, 1f, 1f);
                frame.color = Util.quality_color(_battler.quality());
            }
        }

     


    }

    

 
}
