using UnityEngine;

/// <summary>
/// The player's country, flag and name, in the brag box of the country ranking screens.
/// </summary>
public class FanChallengeSocial : MonoBehaviour
{
	public FlagRenderer flag;
	public TextMesh countryName;

	public void init()
	{
		string country = SettingsStore.retrieveSetting<string>(SettingsIds.country);
		flag.init(country);
		countryName.text = StringsStore.retrieve(country);
	}
}
