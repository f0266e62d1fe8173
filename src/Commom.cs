/*
 * Static helpers for card and item screens. They map a quality code to a fixed string, format
 * seconds as a clock, build a stat text for a gem item, set the hint marks on the card factory UI,
 * check the local player's diamonds and close every panel at once. All of them read shared state
 * through DataSet, GamePlayer.LocalPlayer or UIFactory.Instance and hold no state of their own.
 */
using UnityEngine;
using System.Collections.Generic;
public class Commom  : MonoBehaviour
{
    /// <summary>
    /// Codes 0 through 7 each map to one fixed string; any other value yields an empty string.
    /// </summary>
    public static string QtyMark(int c)
    {
        string str = string.Empty;
        switch (c)
        {
            case 0:
                str = "09说明界面_阶位C";
                break;
            case 1:
                str = "09说明界面_阶位B";
                break;
            case 2:
                str = "09说明界面_阶位A";
                break;
            case 3:
                str = "09说明界面_阶位S";
                break;
            case 4:
                str = "09说明界面_阶位SS";
                break;
            case 5:
                str = "09说明界面_阶位SSS";
                break;
            case 6:
                str = "09说明界面_阶位4S";
                break;
            case 7:
                str = "09说明界面_阶位5S";
                break;
        }
        return str;
    }

    public static string TimesCounter(float t)
    {
        // The cast applies to t before the division, so fractions are dropped first. 3725.9
        // becomes 3725, giving 1 hour, 2 minutes and 5 seconds, or "01:02:05".
        int hour = (int)t / 3600;
        int min = (int)t % 3600 / 60;
        int sec = (int)t % 3600 % 60;
        return string.Format("{0:D2}:{1:D2}:{2:D2}", hour, min, sec);
    }

    //得到钻石物品信息属性值
    public static string GetDiamondValue(int itemId)
    {
        config_item item = DataSet.GetItem(itemId);
        string diamond = string.Empty;
        // The item's arg1 is the key of the equip row whose bonus fields are read.
        config_equip equip = DataSet.GetEquip(item.arg1);
        // Each nonzero bonus appends its label text followed by the number, in this fixed order
        // with no separator. atkPlus 5 and hitPlus 3 give the attack label, 5, the hit label, 3.
        // With every bonus zero the result is empty.
        if (equip.maxhpPlus != 0)
        {
            diamond += DataSet.text("ui_hp_add_color") + equip.maxhpPlus;
        }
        if (equip.atkPlus != 0)
        {
            diamond += DataSet.text("ui_atk_add_color") + equip.atkPlus;
        }
        if (equip.enPlus != 0)
        {
            diamond += DataSet.text("ui_nl_add_color") + equip.enPlus;
        }
        if (equip.hitPlus != 0)
        {
            diamond += DataSet.text("ui_mz_add_color") + equip.hitPlus;
        }
        if (equip.evaPlus != 0)
        {
            diamond += DataSet.text("ui_sb_add_color") + equip.evaPlus;
        }
        if (equip.criticalPlus != 0)
        {
            diamond += DataSet.text("ui_bj_add_color") + equip.criticalPlus;
        }
        if (equip.pdefPlus != 0)
        {
            diamond += DataSet.text("ui_wf_add_color") + equip.pdefPlus;
        }
        if (equip.mdefPlus != 0)
        {
            diamond += DataSet.text("ui_ff_add_color") + equip.mdefPlus;
        }
        if (equip.movement != 0)
        {
            diamond += DataSet.text("ui_ydl_add_color") + equip.movement;
        }
        if (equip.hp_recover != 0)
        {
            diamond += DataSet.text("ui_hp_recover_add_color") + equip.hp_recover;
        }
        if (equip.en_recover != 0)
        {
            diamond += DataSet.text("ui_nl_recover_add_color") + equip.en_recover;
        }
        if (equip.rage_recover != 0)
        {
            diamond += DataSet.text("ui_ql_recover_add_color") + equip.rage_recover;
        }
        return diamond;
    }

    public static void updatamarks(GameCard c)
    {
        // Marks 1 to 3 are hidden first, and only marks 2 and 3 can be switched back on below, so
        // each call fully refreshes them.
        UIFactory.Instance.spritemark[1].SetActive(false);
        UIFactory.Instance.spritemark[2].SetActive(false);
        UIFactory.Instance.spritemark[3].SetActive(false);
        // Mark 2 shows when the card is under five stars and the package holds at least the item
        // count needed for a star, or when the card can advance.
        if ((c.star() < 5 && GamePlayer.LocalPlayer.Package.ItemNumber(c.GetCardSS()) >= c.GetAddStarItemCount())
            || c.CanAdvance())
        {
            UIFactory.Instance.spritemark[2].SetActive(true);
        }
        bool haveboetterequip = false;
        // An empty slot (id 0) counts as level 0, so any candidate within the card's level beats
        // it.
        int firstequipLv = c.GetEquipID(0) == 0 ? 0 : DataSet.GetEquip(DataSet.GetItem(c.GetEquipID(0)).arg1).level;
        int secondequipLv = c.GetEquipID(1) == 0 ? 0 : DataSet.GetEquip(DataSet.GetItem(c.GetEquipID(1)).arg1).level;
        int thirdequipLv = c.GetEquipID(2) == 0 ? 0 : DataSet.GetEquip(DataSet.GetItem(c.GetEquipID(2)).arg1).level;
        int fourthequipLv = c.GetEquipID(3) == 0 ? 0 : DataSet.GetEquip(DataSet.GetItem(c.GetEquipID(3)).arg1).level;
        int[] elv = new int[]{firstequipLv,secondequipLv,thirdequipLv,fourthequipLv};
        for (int i = 0; i < 4; i++)
        {
            // For each of the four slots, candidates come from the panel helper. One whose level
            // is no higher than the card's level but above the equipped level sets mark 3.
            string s = RobotEquipPanel.EquipStr(i);
            List<int> eqlist = PopPanel.CardPartEquipmentsForTips(c, s);
            for (int j = eqlist.Count, n = 0; n < j; n++)
            {
                if (DataSet.GetEquip(DataSet.GetItem(eqlist[n]).arg1).level <= c.level() && DataSet.GetEquip(DataSet.GetItem(eqlist[n]).arg1).level > elv[i])
                {
                    haveboetterequip = true;
                }
            }
        }
        if (haveboetterequip)
        {
            UIFactory.Instance.spritemark[3].SetActive(true);
        }
    }
    public static bool EnoughDiamond(int dia)
    {
        // True when the balance equals or exceeds the cost, so an exact amount passes.
        if (GamePlayer.LocalPlayer.diamond >= dia)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public static void Debug(string s)
    {
    }

    public static void Debug(int s)
    {
    }
    public static void Debug(float s)
    {
    }

    public static void Close()
    {
        // Calls each listed panel's static Close in turn; a panel type missing from this list
        // stays open.
        MainTable.Close();
        UISharePanel.Close();
        UIPanelSuperEvolution.Close();
        UIRelics.Close();
        UIDiamondSystemPanel.Close();
        TopUpPanel.Close();
        UIDaySignPanel.Close();
        NationalDay.Close();
        UIWorldBoss.Close();
        UIFirstTopUpPanel.Close();
        UIVipShopPanel.Close();
        UIHandBookPanel.Close();
        UISuperMirrorPanel.Close();
        UILuckyPrizePanel.Close();
        UIFuliPanel.Close();
        UIFriendsPanel.Close();
        UIPilotPanel.Close();
        SystemSetPanel.Close();
        UICarbon.Close();
        UIFighting.Close();
        UIJJC.Close();
        GainCardPanel.Close();
        ShopPanel.Close();
        UIVFighting.Close();
        UIFactory.Close();
        UILaboratory.Close();
        TaskPanel.Close();
        UIPanelGroup.Close();
        UIPanelMailBox.Close();
        UIUnion.Close();
        TradePanel.Close();
        BuyAttentionPanel.Close();
    }
}
