/*
 * Client-side shop state: it holds the goods list, a sold flag per slot and today's refresh count.
 * It saves and loads these through the serializer, storing the owner as a link id. Server
 * acknowledgements are applied here. A successful buy ack marks its slot sold in place, and then
 * both ack kinds are passed on to listeners by method name. The refresh cost goes up with the
 * number of refreshes made that day.
 */
using System;
using LitJson;
using UnityEngine;

public class GameShop : NetObject
{
public enum MsgType
{
eMT_c2s_BuyItem,
eMT_s2c_BuyItemAck,
eMT_c2s_RefreshShop,
eMT_s2c_RefreshShopAck,
}

public class Msg_c2s_BuyItem
{
public int index;
}

public class Msg_c2s_BuyItemAck
{
public int index;
public int result; //1 success , -1 fail
public string error;
}

public class Msg_c2s_RefreshShopAck
{
public int result; //1 success , -1 fail
public string error;
}

public int type;
public int[] goods; // 道具ID数组
public bool[] sold; // 是否已经售出,保证服务器和客户端售出物品索引一致,不需要重新排序
public int refreshCountToDay; // 今天刷新的次数
public GamePlayer Owner;

public override int GetClassType ()
{
return (int)ClassType.eCT_GameShop;
}

public override void OnSerialize (bool load, Serialize s, Document.SNode node)
{
if (load) {
// Owner is saved as a link id, and the as-cast leaves it null if the resolved object isn't a
// GamePlayer.
Owner = s.ResolveLinkID (node.get ("Owner", 0L)) as GamePlayer;
type = node.get ("type", type);
goods = node.get ("goods", goods);
sold = node.get ("sold", sold);
refreshCountToDay = node.get ("refreshCountToDay", refreshCountToDay);
} else {
node.put ("Owner", s.SaveLinkID (Owner));
node.put ("type", type);
node.put ("goods", goods);
node.put ("sold", sold);
node.put ("refreshCountToDay", refreshCountToDay);
}
}

public override void ProcessNetMessage (Msg msg)
{
base.ProcessNetMessage (msg);
switch ((MsgType)msg.Type) {
case MsgType.eMT_s2c_BuyItemAck: {
var ack = msg.BodyToObject <Msg_c2s_BuyItemAck> ();
if (ack.result == 1) {
// The server's slot index is used directly, so an index outside the sold array would throw here.
sold [ack.index] = true;
}
// This is forwarded on failure as well, so the listener has to check result itself.
SendMessage ("OnBuyAck", msg);

}
break;
case MsgType.eMT_s2c_RefreshShopAck:
SendMessage ("OnFreshAck", msg);
break;
}
}

public int GetRefreshMoney ()
{
int[] moneyToFresh = new int[]{
50, 50, 100, 100
};
// Counts 0 and 1 cost 50, counts 2 and 3 cost 100, and any later refresh costs 200; for example,
// the fifth refresh of the day (count 4) costs 200.
return refreshCountToDay < moneyToFresh.Length ? moneyToFresh [refreshCountToDay] : 200;
}
}
