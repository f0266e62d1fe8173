/// <summary>
/// Plain data row; the three prob_item fields are integers and the map fields stay raw strings.
/// </summary>
public class config_mirror_level
{
    public int id;
    public int drop_id;
    public int prob_item_1;
    public int prob_item_2;
    public int prob_item_3;

    public string static_map;
    public string passtable;
    public string bgs;
    public string playerStart;
    public string enemyGroup;
}
