/*
 * Holds the three labels of one gold-purchase log row: diamonds spent, gold gained, purchase
 * count.
 */
using UnityEngine;

public class CallBuyGoldLog : MonoBehaviour 
{
    //条目控件（钻石、金钱、次数）
    public UILabel dia_cost;//花费的钻石
    public UILabel gold_gain;//获得的金币
    public UILabel times;//购买次数


	void Start () 
    {}
	
	void Update () 
    {}

}
