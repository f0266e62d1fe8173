// UIList slots of panels that open by these names (see also UIManager.UI and UIManager.Type).

public enum UiStatck
{
	UnionFighting = 6,
	DaySign = 11,
}

public static class EUIType
{
	public const int PanelMailContext = 12;
	public const int PanelMailBox = 22;
}
