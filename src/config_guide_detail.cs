/// <summary>
/// Data row whose text property passes _text through DataSet.text; the coordinate, size and event
/// fields stay raw strings.
/// </summary>
public class config_guide_detail
{
    public int index;
    public int guide_id;

    public string _text;
    public string actor_coord;
    public string text_box_coord;
    public string click_area_size;
    public string event_name;

    public string text
    {
        get
        {
            return DataSet.text(_text);
        }
    }
}
