/*
 * Networked actor with hit points: hp starts at 100 and is saved after the base fields, while atk
 * always returns 100.
 */
using UnityEngine;

public abstract class GameNetBattler : GameNetActor
{
    public int hp;

    public GameNetBattler()
    {
        this.hp = 100;
    }

    public int atk()
    {
        return 100;
    }

    public override void OnSerialize(bool load, Serialize s, Document.SNode node)
    {
        base.OnSerialize(load, s, node);

        if (load)
        {
            this.hp = node.get("hp", this.hp);
        }
        else
        {
            node.put("hp", this.hp);
        }
    }
}
