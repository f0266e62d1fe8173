/// <summary>
/// Data row keyed by a string id, with one text column per language.
/// </summary>
public class config_localization
{
    public string id;
    public string simplified_chinese;
    public string traditional_chinese;
    public string english;
}
