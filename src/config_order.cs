/// <summary>
/// Data row whose title, description and numdescription properties each pass a stored key through
/// DataSet.text on every read.
/// </summary>
public class config_order
{
    public int id;
    public int cost;
    public int diamond;
    public string icon;
    public string _title;
    public string _description;
    public string ios_id;
    public int isdouble;
    public string numDic;
    public int lenovoId;
    public int chongchongId;

    /// <summary>
    /// Uses numDic as its key, unlike the underscored fields behind the other two properties.
    /// </summary>
    public string numdescription
    {
        get
        {
            return DataSet.text(numDic);
        }
    }

    public string description
    {
        get
        {
            return DataSet.text(_description);
        }
    }

    public string title
    {
        get
        {
            return DataSet.text(_title);
        }
    }
}
