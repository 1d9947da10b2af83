/// <summary>
/// Profile of the signed-in Facebook user.
/// </summary>
public class FacebookUserData
{
	public string playerId;
	public string firstName;
	public string lastName;
	public string email;
	public string pictureURL;
}
