/// <summary>
/// Data row holding only an integer id, with no other fields.
/// </summary>
public class config_guide
{
    public int id;
}
