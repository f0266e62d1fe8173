/// <summary>
/// Plain data row; enemy stays a raw string and rate a float.
/// </summary>
public class config_def_level
{
    public int id;
    public int defId;
    public string enemy;
    public int gold;
    public int drop;
    public float rate;
}
