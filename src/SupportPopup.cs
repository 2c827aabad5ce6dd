/// <summary>
/// The support popup, a scene of its own that the menus load additively over the current screen.
/// </summary>
public static class SupportPopup
{
	public static string supportPopupScene = "SupportPopup";
}
