/// <summary>
/// Each string must match a layer defined in the project's Tag Manager.
/// </summary>
public class LayerNames
{
	public const string HUDLayer = "HUD";
	public const string PitchLayer = "Pitch";
	public const string ClickableMaskLayer = "ClickableMask";
}
