/*
 * Drives an App Store purchase through MyStoreKit and keeps the receipt on disk until it is
 * delivered. BuyProduct records the order id and its ios_id, then asks for the product list; the
 * productsLoadedEvent handler buys only if that id is in the list. On a purchased event, the
 * receipt is split out of the callback string, written encoded to IAPReceipt.txt, then sent to the
 * game server as an iosDeliverOrder message. CheckIAPReceipt resends a stored receipt and
 * ClearIAPReceipt deletes it. AddDelegate must run before BuyProduct, or the load and purchase
 * events reach no handler here.
 */
using System;
using System.IO;
using UnityEngine;

public struct StoreKitProduct
{
    public string localizedTitle;
    public string localizedDescription;
    public string priceSymbol;
    public string localPrice;
    public string identifier;
    
    /// <summary>
    /// For example, title Gems, description 100 gems, symbol $, price 0.99 and id gems100 give
    /// Gems, 100 gems, $ 0.99, gems100.
    /// </summary>
    public override string ToString()
    {
        return string.Format("{0}, {1}, {2} {3}, {4}", localizedTitle, localizedDescription, priceSymbol, localPrice, identifier);
    }
}
public class HMyStoreKit:MonoBehaviour
{
	
}
public class HMyIAP:PureSingleton<HMyIAP>
{
	
}

public class MyIAP : PureSingleton<MyIAP>
{
    /// <summary>
    /// Set by BuyProduct and read by the purchase callback. A second BuyProduct before the first
    /// completes makes the delivery use the newer order id.
    /// </summary>
    private int buying_order_id = 0;
    private string _identifier = string.Empty;
    private string PATH { get { return Engine.local_datapath + "IAPReceipt.txt"; } }

    public void AddDelegate()
    {
        // Each call adds another subscription, so calling this twice runs every handler twice per
        // event.
        MyStoreKit.transactionPurchasedEvent += TakesADelegateIosPaySuccess;
        MyStoreKit.transactionFailedEvent += TakesADelegateIosPayFail;
        MyStoreKit.productsLoadedEvent += p => ProductsloaedEvent((StoreKitProduct[])p);
    }
    public void TransactionComplete()
    {
        
    }

    public void BuyProduct(int mBuying_order_id)
    {
        buying_order_id = mBuying_order_id;
        _identifier = DataSet.GetOrder(mBuying_order_id).ios_id;
        OutLog.Log("开始请求购买", _identifier);
        if (MyStoreKit.CanMakePayments())
        {
            OutLog.Log("请求产品列表", _identifier);
            UIWaiting.Show(DataSet.world.ios_transaction_time);
            MyStoreKit.LoadProducts();
        }
    }

    void TakesADelegateIosPaySuccess(string identifier)
    {
        OutLog.Log("支付成功", identifier);
        OutLog.Log("支付完成，请求发货");
        // The receipt is taken as the field after the first '|'; for a|R the receipt is R. A
        // string with no '|' throws when strList[1] is read.
        string[] strList = identifier.Split('|');
        GameWorld.Msg_c2s_iosDeliverOrder msg = new GameWorld.Msg_c2s_iosDeliverOrder();
        msg.order_id = buying_order_id;
        msg.receipt = strList[1];
        // Saving happens before sending, so if the send fails or the app stops, CheckIAPReceipt
        // can still find the receipt.
        SaveIAPReceipt(msg);
        SendIOSDeliverOrder(msg);
    }
    void TakesADelegateIosPayFail(string identifier,string msg)
    {
		OutLog.Log("支付失败", identifier, msg);
	    Engine.HideWaitingUI();
        UIDialog.Open(DataSet.text("ui_pay_fail"));
    }
    void ProductsloaedEvent(StoreKitProduct[] products)
    {
        OutLog.Log("获取到产品列表" + products);
        if (products.Length > 0)
        {
            // An empty list and a list without _identifier both end the attempt: each hides the
            // waiting UI and opens a dialog.
            if (IsBuy(products))
            {
                MyStoreKit.BuyProductWithIdentifier(_identifier, 1);
            }
            else
            {
                Engine.HideWaitingUI();
                OutLog.Log("非法交易请求，未找到匹配产品" + _identifier);
                UIDialog.Open("非法交易请求，未找到匹配产品");
            }
        }
        else
        {
            Engine.HideWaitingUI();
            OutLog.Log("产品列表为空" + products);
            UIDialog.Open("产品列表为空");
        }
    }
    
    bool IsBuy(StoreKitProduct[] products)
    {
        foreach (StoreKitProduct item in products)
        {
            if (item.identifier == _identifier)
            {
                return true;
            }
        }
        return false;
    }

    void SendIOSDeliverOrder(GameWorld.Msg_c2s_iosDeliverOrder body)
    {
        TopUpPanel.overTimeCount = 0;
        Client.Instance.SendMessage(GameWorld.Instance.GetID(), (int)GameWorld.MsgType.eMT_c2s_iosDeliverOrder, body);
    }
    /// <summary>
    /// 获取本地存储的收据数据
    /// </summary>
    public void CheckIAPReceipt()
    {
        OutLog.Log("检查本地是否有收据未处理");
        GameWorld.Msg_c2s_iosDeliverOrder receipt = GetReceiptData();
        if (receipt != null)
        {
            OutLog.Log("有未处理的收据，发送服务端处理", Util.ToString(receipt));
            UIWaiting.Show(DataSet.world.ios_transaction_time);
            SendIOSDeliverOrder(receipt);
        }
    }
    /// <summary>
    /// 将msg数据写入文件中保存
    /// </summary>
    /// <param name="receipt"></param>
    public void SaveIAPReceipt(GameWorld.Msg_c2s_iosDeliverOrder receipt)
    {
        // Overwrites any earlier file, so only the latest undelivered receipt is kept.
        File.WriteAllText(PATH, Util.Encode(Util.ToString(receipt)));
        OutLog.Log("保存收据");
    }
    /// <summary>
    /// 清除本地的未处理收据
    /// </summary>
    public void ClearIAPReceipt()
    {
        File.Delete(PATH);
        OutLog.Log("清理收据");
    }
    public GameWorld.Msg_c2s_iosDeliverOrder GetReceiptData()
    {
        try
        {
            string str = File.ReadAllText(PATH);
            return Util.ToObject<GameWorld.Msg_c2s_iosDeliverOrder>(Util.Decode(str));
        }
        catch (Exception)
        {
            return null;
        }
    }
}
