/// <summary>
/// Data row keyed by level; name passes _name through DataSet.text, while player_start and enemys
/// stay raw strings.
/// </summary>
public class config_wk
{
    public int level;
    public string _name;
    public int power;
    public int gold;
    public int sd_kn;
    public int item_id;
    public int item_num;
    public string player_start;
    public string enemys;

    public string name
    {
        get
        {
            return DataSet.text(_name);
        }
    }
}
