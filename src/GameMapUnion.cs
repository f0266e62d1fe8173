/*
 * Arena map that keeps reserve attackers and defensers apart from the active actors. Start hides
 * them, and Summon moves one by id into aStar._actors. Both lists are saved and restored as link
 * ids. Returning to the Main scene opens the union UI if that function is open, and the main table
 * otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameMapUnion : GameMapArena
{
    public override int GetClassType()
    {
        return (int)Factory.ClassType.CLASS_TYPE_MAP_UNION;
    }

    public override void Awake()
    {
        base.Awake();
        // Both lists start empty, and loading in OnSerialize replaces them with resolved battlers.
        this.defensers = new List<GameBattler>();
        this.attackers = new List<GameBattler>();
    }

    public override void Start()
    {
        base.Start();
        // Reserve battlers are hidden here, and Summon does not call SetActive(true) itself.
        foreach (var b in this.attackers) {
            b.gameObject.SetActive(false);
        }
        foreach (var b in this.defensers) {
            b.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Attackers are searched first, so an id present in both lists is taken from attackers. The
    /// battler leaves its reserve list and joins aStar._actors before OnSummon runs, and returning
    /// right after Remove stops the foreach from continuing over the changed list. An unknown id
    /// returns null.
    /// </summary>
    public override GameBattler Summon(long id)
    {
        foreach (var a in this.attackers) {
            if (a.GetID() == id) {
                this.attackers.Remove(a);
                this.aStar._actors.Add(a);
                a.OnSummon();
                return a;
            }
        }
        foreach (var b in this.defensers) {
            if (b.GetID() == id) {
                this.defensers.Remove(b);
                this.aStar._actors.Add(b);
                b.OnSummon();
                return b;
            }
        }
        return null;
    }

    public List<GameBattler> defensers;
    public List<GameBattler> attackers;

    public override void OnSerialize(bool load, Serialize owner, Document.SNode node)
    {
        base.OnSerialize(load, owner, node);

        if (load)
        {
            var attackerIds = node.get("attackers", new long[0]);
            this.attackers = new List<GameBattler>();
            for (int i = 0; i < attackerIds.Length; ++i)
            {
                // A link id that does not resolve to a GameBattler adds a null entry, since as
                // yields null.
                this.attackers.Add(owner.ResolveLinkID(attackerIds[i]) as GameBattler);
            }

            var defenserIds = node.get("defensers", new long[0]);
            this.defensers = new List<GameBattler>();
            for (int i = 0; i < defenserIds.Length; ++i)
            {
                this.defensers.Add(owner.ResolveLinkID(defenserIds[i]) as GameBattler);
            }
        }
        else
        {
            // Ids are saved in list order, so reloading rebuilds the same order.
            var attackerIds = new long[this.attackers.Count];
            for (int i = 0; i < attackerIds.Length; ++i)
            {
                attackerIds[i] = owner.SaveLinkID(this.attackers[i]);
            }
            node.put("attackers", attackerIds);

            var defenserIds = new long[this.defensers.Count];
            for (int i = 0; i < defenserIds.Length; ++i)
            {
                defenserIds[i] = owner.SaveLinkID(this.defensers[i]);
            }
            node.put("defensers", defenserIds);
        }
    }


    private void OnLoadFinish() {
        if (GamePlayer.LocalPlayer.open_states[(int)GamePlayer.Functions.Union]) {
            UIUnion.Open();
        }
        else {
            MainTable.Open();
        }
    }

    public override void OnReturnToMainScene() {
        Engine.Instance.LoadLevelAsync("Main", OnLoadFinish);
    }
}
