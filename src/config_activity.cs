/// <summary>
/// Activity data row; its four text properties pass the underscored raw keys through DataSet.text
/// on every read, and no result is stored in this class.
/// </summary>
public class config_activity
{
    public int id;
    public string _name;
    public string openTime;
    public string picture;
    public string _reward_desc;
    public string _time_desc;
    public string _act_desc;
    public int in_it;
    public int type_limit;

    public string name
    {
        get
        {
            return DataSet.text(_name);
        }
    }
    public string reward_desc
    {
        get
        {
            return DataSet.text(_reward_desc);
        }
    }
    public string time_desc
    {
        get
        {
            return DataSet.text(_time_desc);
        }
    }
    public string act_desc
    {
        get
        {
            return DataSet.text(_act_desc);
        }
    }
}
