/// <summary>
/// Label button whose init replaces the label text only when given a non-empty string; the default
/// leaves the existing label unchanged.
/// </summary>
public class StickFootballItem : Button
{	
	public StickFootballItem()
	{
	}
	
	public void init(string labelString = "")
	{
		if (labelString != string.Empty)
		{
			label.text = labelString; 
		}
		
	}
}
