/// <summary>
/// VIP tier row keyed by level, covering daily purchase and reset limits, granted power and gold,
/// two item id and count pairs, and arena purchase settings; description passes _description
/// through DataSet.text.
/// </summary>
public class config_vip
{
    public int level;
    public int diamond;
    public string _description;

    public int buy_gold_count_everyday;
    public int buy_power_count_everyday;
	public int buy_activity_count_everyday;
    public int buy_mirror_level_count_everyday;
    public int reset_instance_count_everyday;
    public int reset_shop_count_everyday;
    public int power;
    public int gold;

    public int item1;
    public int item1_number;
    public int item2;
    public int item2_number;

    public int aren_buy_num;      //竞技场购买次数
    public int arean_buy_num_cost_diamond;   //竞技场购买次数消耗的点数

    public string description
    {
        get
        {
            return DataSet.text(_description);
        }
    }

}
