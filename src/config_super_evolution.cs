/// <summary>
/// Data row with three card and star pairs plus a target pair; description passes _description
/// through DataSet.text.
/// </summary>
public class config_super_evolution
{
    public int id;
    public int card1;
    public int star1;
    public int card2;
    public int star2;
    public int card3;
    public int star3;
    public int card_target;
    public int star_target;
    public int gold;
    /// <summary>
    /// Set when the object is constructed, before any later assignment to the field.
    /// </summary>
    public string _description = "说明：\n 本次进化不可逆转，需要消耗的另外两台SS阶机体需要达到5星或以上，合成稀有机体为3星。";

    public string description
    {
        get
        {
            return DataSet.text(_description);
        }
    }
}
