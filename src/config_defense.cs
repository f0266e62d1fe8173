/// <summary>
/// Data row whose name property passes the stored _name key through DataSet.text on each read.
/// </summary>
public class config_defense
{
    public int id;
    public string _name;
    public int level;

    public string static_map;
    public string dynamic_map;
    public string playerStart;
    public string bgs;

    public string name
    {
        get
        {
            return DataSet.text(_name);
        }
    }
}
