/// <summary>
/// Plain data row whose map, start and group strings are stored unparsed.
/// </summary>
public class config_activity_level
{
    public int id;
    public int activityId;
    public int level;  

    public string static_map;
    public string passtable;
    public string playerStart;
    public string enemyGroup;
    public string bgs;
}
