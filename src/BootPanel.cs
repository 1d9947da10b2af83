/*
 * Shows one boots record: its sprite from Resources under "Boots/", its name, and power and curve
 * bars labelled with localized strings.
 */
using UnityEngine;

//   used in profile, loading, and bootdrop to display boot details

// Used to visualise bootsData

public class BootPanel : MonoBehaviour
{
	public SpriteRenderer sprite;
	[HideInInspector]
	public BootsData data;
	
	public ValueBarTextured powerBar;
	public ValueBarTextured curveBar;
	public TextMesh nameText;

	public virtual void init(BootsData bootsData)
	{
		data = bootsData;
		sprite.sprite = Resources.Load("Boots/" + bootsData.sprite,typeof(Sprite)) as Sprite;

		updateBootData();
	}

	private void updateBootData()
	{
		nameText.text = data.name;
        // Both stats are divided by 10 before reaching the bars, e.g. a showPower of 7 gives a bar
        // value of 0.7.
        float normPower = data.showPower / 10f;
        float normCurve = data.showCurve / 10f;
		
		powerBar.init(StringsStore.retrieve("power") + ":",normPower);
		curveBar.init(StringsStore.retrieve("curve") + ":",normCurve);
	}
}
