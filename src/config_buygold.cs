/// <summary>
/// Plain data row pairing an integer id with an integer cost.
/// </summary>
public class config_buygold
{
    public int id;
    public int cost;
}
