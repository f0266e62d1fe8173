/*
 * Shows the icon of a super evolution's target card: Init stores the evolution id, looks up its
 * config, then loads that target card's icon1 texture.
 */
using UnityEngine;

public class Card_IQS : MonoBehaviour
{
    public UITexture icon;

    int _ev_id;
    public int ev_id
    {
        get
        {
            return _ev_id;
        }
    }

    public void Init(int ev_id)
    {
        _ev_id = ev_id;
        config_super_evolution ev = DataSet.GetSuperEvolution(ev_id);
        config_card card = DataSet.GetCard(ev.card_target);

        icon.mainTexture = ResourceManager.LoadIcon(card.icon1);
    }
}
