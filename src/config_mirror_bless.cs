/// <summary>
/// Plain data row keyed by level, mixing integer counts and bounds with float factors.
/// </summary>
public class config_mirror_bless
{
    public int level;
    public int diamond;
    public float bonuses;
    public int bless_player_count;
    public float unit_bonuses;
    public int bless_diamond_min;
    public int bless_diamond_max;
    public float drop_rate;
}
