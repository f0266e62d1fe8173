/*
 * Small battle icon that shows the bound battler's hp fraction each frame and keeps the energy
 * slider empty; Init must run before Update.
 */
using UnityEngine;

public class UIBattleIcon : MonoBehaviour {

    public UISlider hp;
    public UISlider en;
    public UISprite icon;

    private GameBattler _card;

	void Start () {
	
	}

    void Update()
    {
        hp.value = (float)_card.hp / (float)_card.maxhp();
        en.value = 0;

    }
	public void Init(GameBattler card)
    {
        _card = card;

        icon.spriteName = _card.icon1();

        Debug.Log("hp: " + card.hp.ToString() + "  maxHp: " + card.maxhp());
    }    
  
}
