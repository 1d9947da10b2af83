using System;
using System.Text;

[Serializable]
public class TeamConfig
{
	// the team id	
	public string id;
	
	//the display name of the team
	public string name;

	// the display short name of the team
	public string shortName;
    
	//the skin colour 
    public string skin;
    
    public string hair;
    
    public string defenderShirt;
    
    public string goalKeeperShirt;
    
	//the main player shirt colour
    public string mainColour;
	
	//the secondary player shirt colour
	public string shirtColour2;

    public string defenderShortsColour;
    public string defenderSocksColour;
    
    public string goalKeeperShirtColour;
    public string goalKeeperShortsColour;
    public string goalKeeperSocksColour;
    
    public bool colourShirt;
	
	/// <summary>
	/// Appends without clearing, so several teams can share one builder. String concatenation
	/// prints null fields as empty text.
	/// </summary>
	public void DebugDescribe(StringBuilder sb)
	{
		sb.Append("TeamConfig: " + id);
		sb.Append("\n name = " + name + " (" + shortName + ")");
		sb.Append("\n skin = " + skin);
		sb.Append("\n hair = " + hair);
		sb.Append("\n mainColour = " + mainColour);
		sb.Append("\n shirtColour2 = " + shirtColour2);
		sb.Append("\n defenderShirt = " + defenderShirt);
		sb.Append("\n defenderShorts/Socks = " + defenderShortsColour + "/" + defenderSocksColour);
        sb.Append("\n keeperShirt = " +  goalKeeperShirt);
		sb.Append("\n keeperShirt/Shorts/Socks = " + goalKeeperShirtColour + "/" + goalKeeperShortsColour + "/" + goalKeeperSocksColour);
		sb.Append("\n ColourShirt = " + colourShirt);
	}
	
	/// <summary>
	/// Same output on a fresh builder, returned as a string.
	/// </summary>
	public string DebugDescribe()
	{
		StringBuilder sb = new StringBuilder();
		DebugDescribe(sb);
		return sb.ToString();
	}
}
