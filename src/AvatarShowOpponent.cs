/*
 * Shows an opponent's avatar and shirt from values passed to init instead of the player's saved
 * settings.
 */
using UnityEngine;

public class AvatarShowOpponent : AvatarShow 
{
	private void Start()
	{
		//use init instead
	}

	public void init(string avatarName_, FanTeam opponentTeamData)
	{
		avatarTeam = opponentTeamData;
		avatarName = avatarName_;

		showAvatar(avatarName);
		initTeamSpecifics();
	}
}
