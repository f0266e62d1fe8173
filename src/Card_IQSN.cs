/*
 * Fills a card slot with an icon, a quality-tinted frame, a name, a row of stars and a have/need
 * counter. Init looks up the card config and the local player's package, and SetStar rebuilds the
 * star children under starRoot.
 */
using UnityEngine;

public class Card_IQSN : MonoBehaviour
{
    public UITexture texIcon;
    public UISprite spriteFrame;
    public UILabel labelName;
    public UILabel labelCount;
    public UIGrid starRoot;
    public GameObject starPrefab;

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// Destroys the current star children, adds one starPrefab per star, then asks the grid to
    /// reposition. Destroy is deferred to the end of the frame, so childCount does not shrink while
    /// the loop runs.
    /// </summary>
    void SetStar(int star)
    {

        for (int i = 0; i < starRoot.transform.childCount; ++i)
        {
            Destroy(starRoot.transform.GetChild(i).gameObject);


        }

        for (int i = 0; i < star; ++i)
        {
            NGUITools.AddChild(starRoot.gameObject, starPrefab);


        }

        starRoot.repositionNow = true;
    }

    public void Init(int card_id, int star)
    {
        config_card card = DataSet.GetCard(card_id);

        // An unknown card id clears the slot: no icon, a white frame, no stars, an empty name and
        // a 0/0 counter.
        if (card == null)
        {
            texIcon.mainTexture = null;
            spriteFrame.color = new Color(1f, 1f, 1f);

            SetStar(0);
            labelName.text = "";
            labelCount.text = "0/0";
        }
        else
        {
            texIcon.mainTexture = ResourceManager.LoadIcon(card.icon1);
            spriteFrame.color = Util.quality_color(card.quality);

            SetStar(star);
            GameCard card2 = GamePlayer.LocalPlayer.Package.FindCardByBaseId(card_id);
            labelName.text = card.name;

            // The counter reads 1/1 only when the player owns a card of this base id with at least
            // the requested star level. For example, owning a 3-star card when star is 4 shows
            // 0/1.
            if (card2 != null && card2.star() >= star)
            {
                labelCount.text = "1/1";
            }
            else
            {
                labelCount.text = "0/1";
            }
        }
    }
}
