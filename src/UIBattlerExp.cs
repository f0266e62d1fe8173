/*
 * Animates experience gain on a card. Init saves the card's state and removes the gained exp, then
 * Update adds it back a little each frame over about one second, showing lvUp when the card
 * reports a level-up. OnDestroy restores the saved state and unhooks the callback.
 */
using UnityEngine;

public class UIBattlerExp : MonoBehaviour
{
    public UILabel labelExp;
    public GameObject lvUp;
    public UISprite spriteExp;
    public UITexture spriteIcon;
    public UISprite spriteFrame;
    
    GameCard _card;
    int count_last;
    int allExp;
    float timer;

    public void Init(GameCard card, int exp)
    {
		card.SaveState();
		card.LoseExp(exp);
		lvUp.SetActive(false);
        _card = card;
        allExp = exp;
        card.onLevelUp = OnLevelUp;
        labelExp.text = "EXP+" + exp;

        spriteFrame.color = Util.quality_color(card.quality());
        spriteIcon.mainTexture = ResourceManager.LoadIcon(card.icon1());
    }

	// Use this for initialization
	void Start ()
    {
	}

    void OnLevelUp(GameCard card)
    {
        lvUp.SetActive(true);
    }
	
	void Update ()
    {
        if (_card != null)
        {
            timer += Time.deltaTime;
            // The total given so far scales with elapsed seconds, and only the change since the
            // last frame is added. For example, 200 exp at 0.25s totals 50; from 1s on it stays at
            // 200, so later frames add 0.
            int count = (int)(allExp * timer);
            count = Mathf.Min(allExp, count);

            _card.AddExp(count-count_last);

            count_last = count;

            // The bar fill is current exp over the level's threshold from cardexp, indexed by
            // level minus one.
            spriteExp.fillAmount = (float)_card.exp / (float)DataSet.cardexp[_card.level() - 1].type1;
        }
	}

	void OnDestroy()
    {
        if(_card!=null)
        {
			_card.PopState();
            _card.onLevelUp = null;
        }
    }
}
