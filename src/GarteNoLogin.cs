/*
 * Wraps a soccer game's player web API. Each request method builds a path and, for POSTs, a
 * JsonObject body, then creates a JsonRequest, subscribes one private parser and one error
 * handler, and sends it. A parser turns the returned JsonValue into game data objects and passes
 * them to the matching public Action, and only if that Action is set. Every call overwrites the
 * single request field, so it holds only the most recently started request. Score, profile and
 * achievement uploads skip JsonRequest: they are queued with RetryingPostManager and then flushed,
 * and they get no callback. When the player id is 0, those paths carry the literal text
 * {playerId}. The login and registration parsers also record in SettingsStore whether the session
 * is anonymous.
 */
using UnityEngine;
using System;
using System.Json;
using System.Collections.Generic;
using System.Globalization;

public class GarteNoLogin {
	
	// player profile urls
	const string authUrl = "/api/soccer/player/auth";
	/// <summary>
	/// Every login method posts to authUrl, and the server tells them apart by the "method" field
	/// in the body. The registration and reset paths are each used by a single method.
	/// </summary>
	const string registrationUrl = "/api/soccer/player/registration";
	const string resetPasswordUrl = "/api/soccer/player/passwordreset";
	
	// player login delegates
	public Action<UserData> sendLoginComplete;
	/// <summary>
	/// Called instead of sendLoginComplete when an auth response has a "conflict" key. It receives
	/// the profile parsed from that nested object, and isAnonymous is not stored on this path.
	/// </summary>
	public Action<UserData> sendLoginConflict;
	/// <summary>
	/// Fired both for transport failures, through parseLoginError, and for an "error" key in an
	/// otherwise completed auth response. The string is the error text in either case.
	/// </summary>
	public Action<string> sendLoginFailed;
	
	// player registration delegates
	public Action<UserData> sendRegistrationComplete;
	/// <summary>
	/// Receives transport errors, a server "error" value, or the fixed text "Json response not
	/// recognised" when a required profile key is missing.
	/// </summary>
	public Action<string> sendRegistrationFailed;
	
	// player reset reminder delegates
	public Action resetPasswordComplete;
	public Action<string> resetPasswordFailed;
	
	// player profile delegates
	public Action<UserData> fetchProfileComplete;
	/// <summary>
	/// The profile and list failure Actions that take no argument get no message. The error text is
	/// only written to the Unity log.
	/// </summary>
	public Action fetchProfileFailed;
	
	// friend list delegates
	public Action<UserData[]> retrieveFriendListComplete;
	public Action retrieveFriendListFailed;
	
	// followed friend list delegates
	public Action<UserData[]> retrieveFollowedFriendListComplete;
	public Action retrieveFollowedFriendListFailed;
	
	// world dom follow list delegates
	public Action<WorldDomScoreData[]> retrieveFollowedWorldDomListComplete;
	public Action retrieveFollowedWorldDomListFailed;
	
	// time attack summary list delegates
	public Action<TimeAttackSummaryScoreData> retrieveTimeAttackListComplete;
	public Action retrieveTimeAttackListFailed;
	
	// fan challenge score list delegates
	public Action<FanChallengeData> retrieveFanChallengeScoreListComplete;
	public Action retrieveFanChallengeScoreListFailed;
	
	// follow social friend list delegates
	public Action<UserData[]> followSocialFriendListComplete;
	public Action followSocialFriendListFailed;
	
	// time attack high score list delegates
	public Action<TimeAttackHighScoreData> retrieveTimeAttackHighScoreListComplete;
	public Action retrieveTimeAttackHighScoreListFailed;
	
	// fan teams list delegates
	public Action<FanTeamData[]> retrieveFanTeamsListComplete;
	public Action retrieveFanTeamsListFailed;
	
	// send fan challenge team delegates
	public Action<FanTeam> sendFanTeamComplete;
	public Action<string> sendFanTeamFailed;

	// retrieve fan challenge player status delegates
	public Action<FanChallengePlayerStatusData> retrieveFanChallengePlayerDetailsComplete;
	public Action<string> retrieveFanChallengePlayerDetailsFailed;
	
	// fan challenge match delegates
	public Action<FanChallengeMatchData> retrieveFanChallengeComplete;
	public Action<string> retrieveFanChallengeFailed;
	
	// fan challenge match results delegates
	public Action<FanChallengeMatchResultData> sendFanChallengeResultComplete;
	public Action<string> sendFanChallengeResultFailed;
	
	// fan challenge player points delegates
	public Action<FanChallengePlayerPointsData> retrieveFanChallengePlayerPointsComplete;
	public Action<string> retrieveFanChallengePlayerPointsFailed;
	
	// fan challenge team league delegates
	public Action<FanChallengePlayerLeagueData> retrieveFanChallengeTeamLeagueComplete;
	public Action<string> retrieveFanChallengeTeamLeagueFailed;
	
	// fan challenge champions delegates
	public Action<FanChallengeChampionTeam[]> retrieveFanChallengeChampionsComplete;
	public Action<string> retrieveFanChallengeChampionsFailed;
	
	// fan challenge fixtures delegates
	public Action<FanChallengeFixtureData[]> retrieveFanChallengeFixturesComplete;
	public Action<string> retrieveFanChallengeFixturesFailed;

	// achievements delegates
	public Action retrieveAchievementsSuccess;
	public Action<string> retrieveAchievementsFailed;
	
	/// <summary>
	/// Reassigned by every request method. Earlier JsonRequest objects keep the handlers that were
	/// subscribed to them.
	/// </summary>
	JsonRequest request;
	
#region player login
	
	// send login
	public void sendLogin(string login, string password, int playerId = 0) {
		
		// playerId is added only when it is nonzero, so the default 0 sends a body with just
		// method, login and password. The Facebook, Game Center, Google and registration bodies
		// follow the same rule.
		JsonObject jsonObject = new JsonObject();
		jsonObject.Add("method","garteno");
		jsonObject.Add("login",login);
		jsonObject.Add("password",password);
		if (playerId != 0) {
			jsonObject.Add("playerId",playerId);
		}
	
		request = new JsonRequest();
		// Ordinary logins and the device login share parseLoginError, but their success parsers
		// differ. Only parseLoginResponse looks for conflict and error keys.
		request.complete += parseLoginResponse;
		request.failed += parseLoginError;
		request.postRequest(authUrl,jsonObject);
			
	}
	
	// send anonymous login
	public void sendAnonymousLogin (string deviceId) {
		
		// The device login sends only the method and the caller's deviceId, with no playerId
		// option.
		JsonObject jsonObject = new JsonObject();
		jsonObject.Add("method","device");
		jsonObject.Add("deviceId",deviceId);
		
		request = new JsonRequest();
		request.complete += parseAnonymousLoginResponse;
		request.failed += parseLoginError;
		request.postRequest(authUrl,jsonObject);
	}
	
	// parse login response
	void parseLoginResponse(JsonValue json) {
		
		// The conflict key is checked first, so a response that has both "conflict" and "error" is
		// reported as a conflict. Each branch returns before the profile is parsed and before
		// isAnonymous is written.
		if (json.ContainsKey("conflict")) {
			UserData userData = parseJsonProfile(json["conflict"]);
			
			if (sendLoginConflict != null) {
				sendLoginConflict(userData);
			}
			return;
		} else if (json.ContainsKey("error")) {
			if (sendLoginFailed != null) {
				sendLoginFailed((string)json["error"]);
			}
			return;
		}
		
		// Reached only when neither key is present. The whole response is treated as the profile,
		// and isAnonymous is set to 0 before listeners are told.
		UserData user = parseJsonProfile(json);
		SettingsStore.storeSetting(SettingsIds.isAnonymous, 0);
		
		if (sendLoginComplete != null) {
			sendLoginComplete(user);
		}
	}
	
	// parse anonymous login response
	void parseAnonymousLoginResponse (JsonValue json) {
		
		// The response is parsed straight away, with no check for conflict or error keys. If
		// parseJsonProfile throws, the exception leaves this handler before isAnonymous is set to
		// 1 and before the callback.
		UserData user = parseJsonProfile(json);
		SettingsStore.storeSetting(SettingsIds.isAnonymous, 1);
		
		if (sendLoginComplete != null) {
			sendLoginComplete(user);
		}
	}
	
	// parse login error
	void parseLoginError(string error) {
		
		// Logs first, then forwards the same text, so listeners get the raw transport error.
		Debug.Log("Error: " + error);
		
		if (sendLoginFailed != null) {
			sendLoginFailed(error);
		}
	}

#endregion
	
#region player profile
	
	// convert json profile
	UserData parseJsonProfile(JsonValue json) {
		
		// Shared by login, registration and profile fetch. The three required fields are read
		// outside any try, so a failure there leaves the method with an exception. Every optional
		// section below is guarded by ContainsKey and wrapped in its own empty catch.
		Debug.Log("parseJsonProfile " + json.ToString());
		
		// create data
		UserData profileData = new UserData();
		
		// all profiles will panic without the following
		profileData.playerId = json["playerId"].ToString(); 
		// playerId goes through ToString(), so the stored id is the JSON text of the value; a
		// numeric 42 becomes "42". displayName and onlineProfile are read without checks, and
		// registration checks for exactly these three keys before calling here.
		profileData.displayName = json["displayName"];
		profileData.onlineProfile = json["onlineProfile"];
		
		// optional stuff
		if (json.ContainsKey("country") && (string)json["country"] != null) {
			// If the key is missing, or its value casts to a null string, country becomes
			// string.Empty. After this block country is never null.
			profileData.country = json["country"];
		} else {
			profileData.country = string.Empty;
		}
		
		// world dom stuff
		if (json.ContainsKey("worldDom")) {
			
			// The array is allocated before the loop. If any entry fails, the catch keeps the
			// array at full length with the entries after the failure left null.
			try {
				
				// convert json to object
				JsonArray jsonWorldDom = (JsonArray)(json["worldDom"]);
				profileData.worldDomScores = new WorldDomScoreData[jsonWorldDom.Count];
				for (int i=0; i<jsonWorldDom.Count; i++) {
					profileData.worldDomScores[i] = new WorldDomScoreData();
					// index is the entry's position in the JSON array, not its level, and
					// sendWorldDom puts it into the result URL.
					profileData.worldDomScores[i].index = i;
					profileData.worldDomScores[i].stars = jsonWorldDom[i]["stars"];
					profileData.worldDomScores[i].playerGoals = jsonWorldDom[i]["goalsFor"];
					profileData.worldDomScores[i].opponentGoals = jsonWorldDom[i]["goalsAgainst"];
					
					int level = jsonWorldDom[i]["level"];
					// The level is zero-padded to two digits: level 3 gives "worldDom03", level 12
					// gives "worldDom12" and 123 gives "worldDom123". sendWorldDom reads the
					// number back with Substring(8), because "worldDom" is eight characters long.
					profileData.worldDomScores[i].id = "worldDom" + level.ToString("D2");
					// won is derived rather than read: a level counts as won whenever it has at
					// least one star.
					profileData.worldDomScores[i].won = profileData.worldDomScores[i].stars > 0;
				}
				
			} catch {}
			
		}
		
		// time attack stuff
		if (json.ContainsKey("timeAttack")) {
			
			try {
			
				// Both scores share one try. If reading "last" fails, "best" is never read and
				// stays at its default.
				profileData.timeAttackLastScore = json["timeAttack"]["last"];
				profileData.timeAttackBestScore = json["timeAttack"]["best"];
				
			} catch {}
		}
		
		// boot stuff
		if (json.ContainsKey("boots")) {
			
			try {
				
				// convert json to object
				JsonArray jsonBoots = (JsonArray)(json["boots"]);
				// Same pattern as worldDom: a failing element leaves the rest of the boots array
				// null.
				profileData.boots = new string[jsonBoots.Count];
				for (int i=0; i<jsonBoots.Count; i++) {
					profileData.boots[i] = jsonBoots[i];
				}
				
			} catch {}
		}
		
		// avatar data
		if (json.ContainsKey("avatar") && (string)json["avatar"] != null) {
			// Same rule as country: a missing or null avatar is stored as string.Empty.
			profileData.avatar = json["avatar"];
		} else {
			profileData.avatar = string.Empty;
		}
		
		// time attack fan team data
		if (json.ContainsKey("fanTeam") && json["fanTeam"] != null) {

			// Unlike the arrays, the FanTeam is built locally and assigned only at the end. Any
			// failing field therefore leaves profileData.fanTeam unset, never half-filled. This
			// block does not read menuSkinColour or the gk fields that jsonToFanTeam reads.
			try {
				FanTeam fanTeam = new FanTeam();
				fanTeam.id = json["fanTeam"]["id"];
				fanTeam.name = json["fanTeam"]["name"];
				fanTeam.shortName = json["fanTeam"]["shortName"];
				fanTeam.shirtPattern = json["fanTeam"]["shirtPattern"];
				fanTeam.shirtColour1 = json["fanTeam"]["shirtColour1"];
				fanTeam.shirtColour2 = json["fanTeam"]["shirtColour2"];
				fanTeam.shortsColour = json["fanTeam"]["shortsColour"];
				fanTeam.hairColour = json["fanTeam"]["hairColour"];
				fanTeam.socksColour = json["fanTeam"]["socksColour"];
				fanTeam.skinColour = json["fanTeam"]["skinColour"];
				fanTeam.primaryColour = json["fanTeam"]["primaryColour"];
				fanTeam.secondaryColour = json["fanTeam"]["secondaryColour"];
				profileData.fanTeam = fanTeam;
			} catch {}
		}	
		
		// achievement data
		if (json.ContainsKey("achievements")) {
			
			try {
				
				JsonArray jsonAchievements = (JsonArray)(json["achievements"]);
				profileData.achievements = new AchievementData[jsonAchievements.Count];
				for (int i=0; i<jsonAchievements.Count; i++) {
					// Progress is read as a string and parsed with a dot for decimals, whatever the
					// device's number format. A value that does not parse throws, and the catch
					// leaves the achievements array partly filled.
					profileData.achievements[i] = new AchievementData(jsonAchievements[i]["achievement"],float.Parse(jsonAchievements[i]["progress"], CultureInfo.InvariantCulture));
				}
						
		
			} catch {}
		}
		
		// Sections that were missing or failed keep whatever UserData sets by default, apart from
		// country and avatar, which are always non-null.
		return profileData;
		
	}
	
#endregion

#region facebook login

	// send facebook login
	public void sendFacebookLogin(FacebookUserData userData, int playerId = 0) {
		
		// Uses the same auth path and parseLoginResponse as the password login, so conflict and
		// error handling are identical. The platform id travels as facebookId, taken from
		// userData.playerId.
		JsonObject jsonObject = new JsonObject();
		jsonObject.Add("method","facebook");
		jsonObject.Add("facebookId",userData.playerId);
		jsonObject.Add("firstName",userData.firstName);
		jsonObject.Add("lastName",userData.lastName);
		jsonObject.Add("email",userData.email);
		if (playerId != 0) {
			jsonObject.Add("playerId",playerId);
		}
	
		request = new JsonRequest();
		request.complete += parseLoginResponse;
		request.failed += parseLoginError;
		request.postRequest(authUrl,jsonObject);
		
	}

#endregion

#region game center login

	// send game center login
	public void sendGameCenterLogin(SocialUserData userData, int playerId = 0) {
		
		// Same flow as the other logins. The platform id is sent as gameCenterId, together with a
		// displayName but no name or email fields.
		JsonObject jsonObject = new JsonObject();
		jsonObject.Add("method","gamecenter");
		jsonObject.Add("gameCenterId",userData.playerId);
		jsonObject.Add("displayName",userData.displayName);
		if (playerId != 0) {
			jsonObject.Add("playerId",playerId);
		}
	
		request = new JsonRequest();
		request.complete += parseLoginResponse;
		request.failed += parseLoginError;
		request.postRequest(authUrl,jsonObject);
		
	}
#endregion

#region google plus login

	// send google plus login
	public void sendGooglePlusLogin(SocialUserData userData, int playerId = 0) {
		
		// Same shape as the Game Center body, with method "google" and the id sent as googleId.
		JsonObject jsonObject = new JsonObject();
		jsonObject.Add("method","google");
		jsonObject.Add("googleId",userData.playerId);
		jsonObject.Add("displayName",userData.displayName);
		if (playerId != 0) {
			jsonObject.Add("playerId",playerId);
		}
	
		request = new JsonRequest();
		request.complete += parseLoginResponse;
		request.failed += parseLoginError;
		request.postRequest(authUrl,jsonObject);
		
	}
#endregion
	
#region player registration
	
	// send registration
	public void sendRegistration(string email, string password, int playerId = 0) {
		
		// Uses method "garteno" like the password login, but sends an email instead of a login
		// name, and posts to the registration path.
		JsonObject jsonObject = new JsonObject();
		jsonObject.Add("method","garteno");
		jsonObject.Add("email",email);
		jsonObject.Add("password",password);
		if (playerId != 0) {
			jsonObject.Add("playerId",playerId);
		}
	
		request = new JsonRequest();
		request.complete += parseRegistrationResponse;
		request.failed += parseRegistrationError;
		request.postRequest(registrationUrl,jsonObject);
			
	}
	
	// parse registration response
	void parseRegistrationResponse(JsonValue json) {
		
		// A server error in the body goes through parseRegistrationError, so it is logged and
		// forwarded just like a transport failure.
		if (json.ContainsKey("error")) {
			parseRegistrationError((string)json["error"]);
			return;
		}
		
		// These three keys are the ones parseJsonProfile reads without checks. A response that
		// lacks any of them is turned into an error here instead of an exception there.
		if (!json.ContainsKey("displayName") || !json.ContainsKey("playerId") || !json.ContainsKey("onlineProfile")) {
			parseRegistrationError("Json response not recognised");
			return;
		}

		UserData user = parseJsonProfile(json);
		// A successful registration marks the session as not anonymous, as a normal login does.
		SettingsStore.storeSetting(SettingsIds.isAnonymous, 0);
		
		if (sendRegistrationComplete != null) {
			sendRegistrationComplete(user);
		}
	}
	
	// parse registration error
	void parseRegistrationError(string error) {
		
		Debug.Log("Error: " + error);
		
		if (sendRegistrationFailed != null) {
			sendRegistrationFailed(error);
		}
	}
	
#endregion	
	
#region player password reminder
	
	// send reset password
	public void sendResetPassword(string login) {
		
		// The body holds only the login, with no "method" field.
		JsonObject jsonObject = new JsonObject();
		jsonObject.Add("login",login);
		request = new JsonRequest();
		request.complete += parseResetPasswordResponse;
		request.failed += parseResetPasswordError;
		request.postRequest(resetPasswordUrl,jsonObject);
			
	}
	
	// parse reset password response
	void parseResetPasswordResponse(JsonValue json) {
		
		// The response body is ignored. Any request that completes counts as success, including
		// one whose body reports an error.
		if (resetPasswordComplete != null) {
			resetPasswordComplete();
		}
	}
	
	// parse reset password error
	void parseResetPasswordError(string error) {
		
		Debug.Log("Error: " + error);
		
		if (resetPasswordFailed != null) {
			resetPasswordFailed(error);
		}
	}	
	
#endregion

#region player profile top

	// fetch player profile
	public void fetchPlayerProfile(int playerId) {

		// The id goes straight into the path, so 0 requests player "0". The uploads further down
		// switch to the {playerId} text for 0 instead.
		string url = "/api/soccer/player/" + playerId + "/profile";
		request = new JsonRequest();
		request.complete += parseProfileResponse;
		request.failed += parseProfileError;
		request.getRequest(url, false);	
	}
	
	// send player update
	public void sendUpdateProfile(int playerId, string country, string avatar) {
		
		// create playerId
		string playerIdString = playerId == 0 ? "{playerId}" : playerId.ToString();
		
		// create url
		string url = "/api/soccer/player/" + playerIdString + "/profile";
		
		// create json
		JsonObject json = new JsonObject();
		// The body carries playerId as a string, the same text used in the URL. With id 0, both
		// the path and the body contain the literal {playerId}.
		json.Add("playerId", playerIdString);
		json.Add("country", country);
		json.Add("avatar", avatar);
		
		// send the pending post
		RetryingPostManager.storePendingPost(url, json);	
		// The post is queued first and then a send of queued posts is started. The outcome is
		// handled entirely by RetryingPostManager, and this class has no delegate for it.
		RetryingPostManager.sendPendingPosts();
	}
	
	// parse profile response
	void parseProfileResponse(JsonValue json) {
		
		// Unlike the login parsers, a fetched profile does not touch the isAnonymous setting.
		UserData user = parseJsonProfile(json);
		
		if (fetchProfileComplete != null) {
			fetchProfileComplete(user);
		}
		
	}
	
	// parse profile error
	void parseProfileError(string error) {
		
		Debug.Log("Error: " + error);
		
		if (fetchProfileFailed != null) {
			fetchProfileFailed();
		}
	}
#endregion
	
#region world dom

	// send world dom
	public void sendWorldDom(WorldDomScoreData scoreData) {
		
		// create playerId
		string playerIdString = scoreData.playerId == 0 ? "{playerId}" : scoreData.playerId.ToString();
				
		// create url
		string url = "/api/soccer/player/" + playerIdString + "/worlddom/" + scoreData.index + "/result";
		
		// create randomisation
		string randomisation = EncryptionHelper.CreateUniqueString();
		
		// create json
		JsonObject json = new JsonObject();
		// The result URL uses scoreData.index, which parseJsonProfile sets from the array
		// position, while the body carries the level number taken from the id.
		json.Add("playerId", playerIdString);
		json.Add("country", scoreData.country);
		// The level is whatever follows the first eight characters of the id: "worldDom07" gives
		// "07" and then 7. An id shorter than eight characters, or with a non-numeric tail, throws
		// here, before anything is queued.
		json.Add("level", Convert.ToInt32(scoreData.id.Substring(8)));
		json.Add("stars", scoreData.stars);
		json.Add("goalsFor",scoreData.playerGoals);
		json.Add("goalsAgainst",scoreData.opponentGoals);
		// A new value from EncryptionHelper.CreateUniqueString goes with every result, so two
		// uploads of the same score still have different bodies.
		json.Add("randomisation", randomisation);
		
		// send the pending post
		RetryingPostManager.storePendingPost(url, json);	
		RetryingPostManager.sendPendingPosts();
	}
		
#endregion

#region time attack

	// send time attack
	public void sendTimeAttack(TimeAttackScoreData scoreData) {
		
		// create playerId
		string playerIdString = scoreData.playerId == 0 ? "{playerId}" : scoreData.playerId.ToString();
				
		// create url
		string url = "/api/soccer/player/" + playerIdString + "/timeattack/result";
		
		// create randomisation
		string randomisation = EncryptionHelper.CreateUniqueString();
		
		// create json
		JsonObject json = new JsonObject();
		// The time-attack body holds only the id text, the score as "points", and a fresh
		// randomisation value.
		json.Add("playerId", playerIdString);
		json.Add("points", scoreData.score);
		json.Add("randomisation", randomisation);
		
		// send the pending post
		RetryingPostManager.storePendingPost(url, json);	
		RetryingPostManager.sendPendingPosts();
	}
		
#endregion

#region follow world dom score list

	// retrieve followed world dom list
	public void retrieveFollowedWorldDomScoreList(int playerId, int worldDomIndex) {
		// The level index becomes a path segment, and the response is expected to be a bare JSON
		// array of followed players' results for that level.
		string url = "/api/soccer/player/" + playerId + "/worlddom/" + worldDomIndex + "/following";
		request = new JsonRequest();
		request.complete += parseFollowedWorldDomScoreListResponse;
		request.failed += parseFollowedWorldDomListError;
		request.getRequest(url, false);	
	}
	
	// parse followed world dom list response
	void parseFollowedWorldDomScoreListResponse(JsonValue json) {
		
		List<WorldDomScoreData> datas = new List<WorldDomScoreData>();
		
		// The top-level value is cast to JsonArray. If that cast or any field read throws, the
		// exception leaves this handler before either delegate is called.
		JsonArray array = (JsonArray)json;
		
		for (int i=0; i<array.Count; i++) {
			
			WorldDomScoreData data = new WorldDomScoreData();
			// Unlike the profile parse, these entries get no index or id; they only carry player
			// identity and the score for the requested level.
			data.displayName = array[i]["displayName"];
			data.playerId = array[i]["playerId"];
			data.onlineProfile = array[i]["onlineProfile"];
			data.country = array[i]["country"];
			data.stars = array[i]["stars"];
			data.playerGoals = array[i]["goalsFor"];
			data.opponentGoals = array[i]["goalsAgainst"];

			datas.Add(data);
		}
		
		if (retrieveFollowedWorldDomListComplete != null) {
			retrieveFollowedWorldDomListComplete(datas.ToArray());
		}

	}
	
	// parse followed world dom list error
	void parseFollowedWorldDomListError(string error) {
		Debug.Log("Error: " + error);
		
		if (retrieveFollowedWorldDomListFailed != null) {
			retrieveFollowedWorldDomListFailed();
		}
	}

#endregion

#region time attack score list

	// retrieve time attack score list
	public void retrieveTimeAttackScoreList(int playerId) {
		string url = "/api/soccer/player/" + playerId + "/timeattack/rank";
		request = new JsonRequest();
		request.complete += parseTimeAttackScoreListResponse;
		request.failed += parseTimeAttackListError;
		request.getRequest(url, false);	
	}
	
	// parse time attack score list response
	void parseTimeAttackScoreListResponse(JsonValue json) {
		
		Debug.Log("parseTimeAttackScoreListResponse : " + json.ToString());
		
		// Every summary field is read directly, with no key checks or defaults.
		TimeAttackSummaryScoreData data = new TimeAttackSummaryScoreData();
		data.region = json["region"];
		data.score = json["score"];
		data.followingRank = json["followingRank"];
		data.followingTotal = json["followingTotal"];
		data.regionRank= json["regionRank"];
		data.regionTotal = json["regionTotal"];
		data.globalRank = json["globalRank"];
		data.globalTotal = json["globalTotal"];
		
		if (retrieveTimeAttackListComplete != null) {
			retrieveTimeAttackListComplete(data);
		}
		
	}
	
	// parse time attack score list error
	void parseTimeAttackListError(string error) {
		Debug.Log("Error: " + error);
		
		if (retrieveTimeAttackListFailed != null) {
			retrieveTimeAttackListFailed();
		}
	}
#endregion

#region time attack high score list

	// retrieve time attack high score list
	public void retrieveTimeAttackHighScoreList(int playerId, TimeAttackScoresMenu.TimeAttackTable timeAttackTable) {
		
		string listLookup = string.Empty;
		
		// Maps the menu's table choice to a path segment. For example, regionalPrevious gives
		// ".../timeattack/regional/previous". The following tables use the segment "following2",
		// and any other enum value falls back to "global".
		switch(timeAttackTable) {
			
		case TimeAttackScoresMenu.TimeAttackTable.global:
			listLookup = "global";
			break;
		case TimeAttackScoresMenu.TimeAttackTable.globalPrevious:
			listLookup = "global/previous";
			break;
		case TimeAttackScoresMenu.TimeAttackTable.regional:	
			listLookup = "regional";
			break;
		case TimeAttackScoresMenu.TimeAttackTable.regionalPrevious:	
			listLookup = "regional/previous";
			break;
		case TimeAttackScoresMenu.TimeAttackTable.following:
			listLookup = "following2";
			break;
		case TimeAttackScoresMenu.TimeAttackTable.followingPrevious:
			listLookup = "following2/previous";
			break;
		default:
			listLookup = "global";
			break;
		}
		
		string url = "/api/soccer/player/" + playerId + "/timeattack/" + listLookup;
		request = new JsonRequest();
		request.complete += parseRetrieveTimeAttackHighScoreListResponse;
		request.failed += parseRetrieveTimeAttackHighScoreListError;
		request.getRequest(url, false);	
	}
	
	// parse time attack high score list response
	void parseRetrieveTimeAttackHighScoreListResponse(JsonValue json) {
		
		TimeAttackHighScoreData data = new TimeAttackHighScoreData();
		List<TimeAttackData> timeAttackDataList = new List<TimeAttackData>();
		
		Debug.Log("parseRetrieveTimeAttackHighScoreListResponse " + json.ToString());
		// "total" is optional and left at its default when absent. "table" on the next line is
		// required and is cast without a check.
		if (json.ContainsKey("total")) {
			data.total = json["total"];
		}
		
		JsonArray array = (JsonArray)json["table"];
		for (int i=0; i<array.Count; i++) {
			
			TimeAttackData timeAttackData = new TimeAttackData();
			timeAttackData.playerId = array[i]["playerId"];
			timeAttackData.displayName = array[i]["displayName"];
			timeAttackData.onlineProfile = array[i]["onlineProfile"];
			timeAttackData.region = array[i]["region"];
			timeAttackData.avatar = array[i]["avatar"];
			
			FanTeam fanTeam = null;
			// A fan team is only built when the value exists and its JSON text is longer than five
			// characters. An empty object "{}" has length 2, so that entry keeps a null fanTeam.
			if (array[i]["fanTeam"] != null && array[i]["fanTeam"].ToString().Length > 5) {
				fanTeam = new FanTeam();
				// Only eight team fields are read here. Shorts, hair, socks and skin colours stay
				// unset for high-score entries.
				fanTeam.id = array[i]["fanTeam"]["id"];
				fanTeam.name = array[i]["fanTeam"]["name"];
				fanTeam.shortName = array[i]["fanTeam"]["shortName"];
				fanTeam.shirtPattern = array[i]["fanTeam"]["shirtPattern"];
				fanTeam.shirtColour1 = array[i]["fanTeam"]["shirtColour1"];
				fanTeam.shirtColour2 = array[i]["fanTeam"]["shirtColour2"];
				fanTeam.primaryColour = array[i]["fanTeam"]["primaryColour"];
				fanTeam.secondaryColour = array[i]["fanTeam"]["secondaryColour"];
			}
			timeAttackData.fanTeam = fanTeam;
			timeAttackData.position = array[i]["position"];
			timeAttackData.score = array[i]["score"];
			
			timeAttackDataList.Add(timeAttackData);
		}
		
		data.timeAttackData = timeAttackDataList.ToArray();
		// The log goes out after the result array has been built, and before listeners are called.
		Debug.Log("parseRetrieveTimeAttackHighScoreListResponse " + array.ToString());
		
		if (retrieveTimeAttackHighScoreListComplete != null) {
			retrieveTimeAttackHighScoreListComplete(data);
		}
		
	}
	
	// parse time attack high score list error
	void parseRetrieveTimeAttackHighScoreListError(string error) {
		Debug.Log("Error: " + error);
		
		if (retrieveTimeAttackHighScoreListFailed != null) {
			retrieveTimeAttackHighScoreListFailed();
		}
	}
#endregion

#region fan challenge score list
	
	// retrieve this week fan challenge score list
	public void retrieveThisWeekFanChallengeScoreList(int playerId) {
		// The current, last-week and all-time lists differ only in the final path segment and
		// share one parser and one error handler.
		string url = "/api/soccer/player/" + playerId + "/fanchallenge/current";
		request = new JsonRequest();
		request.complete += parseFanChallengeScoreListResponse;
		request.failed += parseFanChallengeListError;
		request.getRequest(url, false);	
	}
	
	// parse fan challenge score list response
	void parseFanChallengeScoreListResponse(JsonValue json) {
		
		FanChallengeData data = new FanChallengeData();

		List<FanChallengeScoreData> scoreData = new List<FanChallengeScoreData>();

		// endTime and the "status" array are required. Each status entry yields one country row
		// with goals, position and change.
		data.endTime = json["endTime"];	
		JsonArray jsonArray = (JsonArray)json["status"];
		for (int i=0; i<jsonArray.Count; i++) {
			
			FanChallengeScoreData fanChallengeScoreData = new FanChallengeScoreData();
			
			fanChallengeScoreData.country = jsonArray[i]["country"];
			fanChallengeScoreData.goals = jsonArray[i]["goals"];
			fanChallengeScoreData.position = jsonArray[i]["position"];
			fanChallengeScoreData.change = jsonArray[i]["change"];
			scoreData.Add(fanChallengeScoreData);
			
		}
		data.scores = scoreData.ToArray();

		// When "yourGoals" is present but cannot be read as an object with those fields, the catch
		// leaves country and goals at their defaults. They are set explicitly to empty and 0 only
		// when the key is missing.
		if (json.ContainsKey("yourGoals")) {
			try {
				JsonObject yourScore = (JsonObject)json["yourGoals"];
				data.country = yourScore["country"];
				data.goals = yourScore["goals"];
			} catch {}
		} else {
			data.country = string.Empty;
			data.goals = 0;
		}
		
		if (retrieveFanChallengeScoreListComplete != null) {
			retrieveFanChallengeScoreListComplete(data);
		}
		
	}
	
	// parse fan challenge list error
	void parseFanChallengeListError(string error) {
		Debug.Log("Error: " + error);
		
		if (retrieveFanChallengeScoreListFailed != null) {
			retrieveFanChallengeScoreListFailed();
		}
	}
	
	// retrieve last week fan challenge score list
	public void retrieveLastWeekFanChallengeScoreList(int playerId) {
		string url = "/api/soccer/player/" + playerId + "/fanchallenge/lastweek";
		request = new JsonRequest();
		request.complete += parseFanChallengeScoreListResponse;
		request.failed += parseFanChallengeListError;
		request.getRequest(url, false);	
	}
	
	// retrieve all time fan challenge score list
	public void retrieveAllTimeFanChallengeScoreList(int playerId) {
		string url = "/api/soccer/player/" + playerId + "/fanchallenge/alltime";
		request = new JsonRequest();
		request.complete += parseFanChallengeScoreListResponse;
		request.failed += parseFanChallengeListError;
		request.getRequest(url, false);	
	}
	
#endregion

#region follow friend list

	// retrieve friend list
	public void retrieveFriendList(int playerId, string value) {
		
		// The search text is URL-escaped before it becomes the q query value, so characters such
		// as & cannot end the parameter early.
		string searchValue = WWW.EscapeURL(value);
		string url = "/api/soccer/player/" + playerId + "/search?q=" + searchValue;
		request = new JsonRequest();
		request.complete += parseFriendListResponse;
		request.failed += parseFriendListError;
		request.getRequest(url, false);	
	}
	
	/// <summary>
	/// Each result includes a "following" flag, letting the caller show which found players are
	/// already followed. The top level must be a JSON array.
	/// </summary>
	void parseFriendListResponse(JsonValue json) {

		List<UserData> datas = new List<UserData>();
		
		JsonArray array = (JsonArray)json;
		
		for (int i=0; i<array.Count; i++) {
			
			UserData data = new UserData();
			data.displayName = array[i]["displayName"];
			data.playerId= array[i]["playerId"];
			data.onlineProfile = array[i]["onlineProfile"];
			data.country = array[i]["country"];
			data.following = array[i]["following"];

			datas.Add(data);
		}
		
		if (retrieveFriendListComplete != null) {
			retrieveFriendListComplete(datas.ToArray());
		}

	}
	
	void parseFriendListError(string error) {
		Debug.Log("Error: " + error);
		
		if (retrieveFriendListFailed != null) {
			retrieveFriendListFailed();
		}
	}
#endregion
	
#region follow the friend

	// follow friend
	public void followFriend(int playerId, string[] serviceIds) {
		string url = "/api/soccer/player/" + playerId + "/follow";
		
		// All four follow methods post to the same /follow path. Their bodies differ only in the
		// "service" value, and all share the same response and error handlers.
		JsonObject followRequest = jsonFollowFriendData(playerId, serviceIds);
		request = new JsonRequest();
		request.complete += parseFollowFriendResponse;
		request.failed += parseFollowFriendError;
		request.postRequest(url, followRequest);	
	}
	
	// convert to json
	JsonObject jsonFollowFriendData(int playerId, string[] serviceIds) {
		
		JsonObject jsonObject = new JsonObject();
		JsonArray jsonArray = new JsonArray();
		// Ids are copied in order, and an empty array sends an empty serviceIds list. A null array
		// throws on Length before any request is made.
		for (int i=0; i<serviceIds.Length; i++) {
			jsonArray.Add(serviceIds[i]);
		}
		jsonObject.Add("playerId",playerId);
		jsonObject.Add("service","garteno");
		jsonObject.Add("serviceIds",jsonArray);
				
		return jsonObject;
	}
	
	void parseFollowFriendResponse(JsonValue json) {

		List<UserData> datas = new List<UserData>();
		bool usersFollowed = false;
		
		// Entries not marked as following are skipped entirely, so the callback array can be
		// shorter than the list of ids sent.
		JsonArray array = (JsonArray)json;
		
		for (int i=0; i<array.Count; i++) {
			if ((bool)array[i]["following"]) {
				
				UserData data = new UserData();
				// playerId is filled from the entry's serviceId JSON text, not from a player id,
				// and country is copied only when the key is present.
				data.playerId = array[i]["serviceId"].ToString();
				data.displayName = array[i]["displayName"];
				if (array[i].ContainsKey("country")) {
					data.country = array[i]["country"];
				}
				data.following = array[i]["following"];
				// Because only followed entries reach this line, usersFollowed ends up true
				// exactly when at least one entry was added.
				usersFollowed |= data.following;
				
				datas.Add(data);
			}
		}
		
		if (usersFollowed) {
			// The unlock and the achievement at 100 are applied on every follow response that
			// added at least one entry, before the follow callback runs.
			ProgressStore.storeUnlockable(UnlockableIds.InviteFriends, 1, false);
			SSAchievementManager.instance.updateAchievement(AchievementIds.friendlyCompetition, 100);
		}
		
		if (followSocialFriendListComplete != null) {
			followSocialFriendListComplete(datas.ToArray());
		}

	}
	
	void parseFollowFriendError(string error) {
		Debug.Log("Error: " + error);
		
		if (followSocialFriendListFailed != null) {
			followSocialFriendListFailed();
		}
	}
	
	/// <summary>
	/// Identical to followFriend except for the body builder, which sets service to "facebook".
	/// </summary>
	public void followFacebookFriend(int playerId, string[] serviceIds) {
		
		string url = "/api/soccer/player/" + playerId + "/follow";
		
		JsonObject followRequest = jsonFollowFacebookFriendData(playerId, serviceIds);
		request = new JsonRequest();
		request.complete += parseFollowFriendResponse;
		request.failed += parseFollowFriendError;
		request.postRequest(url, followRequest);	
	}
	
	// convert to json
	JsonObject jsonFollowFacebookFriendData(int playerId, string[] serviceIds) {
		
		JsonObject jsonObject = new JsonObject();
		JsonArray jsonArray = new JsonArray();
		for (int i=0; i<serviceIds.Length; i++) {
			jsonArray.Add(serviceIds[i]);
		}
		jsonObject.Add("playerId",playerId);
		jsonObject.Add("service","facebook");
		jsonObject.Add("serviceIds",jsonArray);
				
		return jsonObject;
	}
	
	/// <summary>
	/// Identical to followFriend except that the body's service is "gamecenter".
	/// </summary>
	public void followGameCenterFriend(int playerId, string[] serviceIds) {
		
		string url = "/api/soccer/player/" + playerId + "/follow";
		
		JsonObject followRequest = jsonFollowGameCenterFriendData(playerId, serviceIds);
		request = new JsonRequest();
		request.complete += parseFollowFriendResponse;
		request.failed += parseFollowFriendError;
		request.postRequest(url, followRequest);	
	}
	
	// convert to json
	JsonObject jsonFollowGameCenterFriendData(int playerId, string[] serviceIds) {
		
		JsonObject jsonObject = new JsonObject();
		JsonArray jsonArray = new JsonArray();
		for (int i=0; i<serviceIds.Length; i++) {
			jsonArray.Add(serviceIds[i]);
		}
		jsonObject.Add("playerId",playerId);
		jsonObject.Add("service","gamecenter");
		jsonObject.Add("serviceIds",jsonArray);
				
		return jsonObject;
	}
	
	/// <summary>
	/// Identical to followFriend except that the body's service is "google".
	/// </summary>
	public void followGooglePlusFriend(int playerId, string[] serviceIds) {
		
		string url = "/api/soccer/player/" + playerId + "/follow";
		
		JsonObject followRequest = jsonFollowGooglePlusFriendData(playerId, serviceIds);
		request = new JsonRequest();
		request.complete += parseFollowFriendResponse;
		request.failed += parseFollowFriendError;
		request.postRequest(url, followRequest);	
	}
	
	// convert to json
	JsonObject jsonFollowGooglePlusFriendData(int playerId, string[] serviceIds) {
		
		JsonObject jsonObject = new JsonObject();
		JsonArray jsonArray = new JsonArray();
		for (int i=0; i<serviceIds.Length; i++) {
			jsonArray.Add(serviceIds[i]);
		}
		jsonObject.Add("playerId",playerId);
		jsonObject.Add("service","google");
		jsonObject.Add("serviceIds",jsonArray);
				
		return jsonObject;
	}
		
#endregion
	
#region followed friend list

	// retrieve followed friend list
	public void retrieveFollowedFriendList(int playerId) {
		// Returns the players already followed. Its parser reads the same five fields as the
		// search parser.
		string url = "/api/soccer/player/" + playerId + "/following";
		request = new JsonRequest();
		request.complete += parseFollowedFriendListResponse;
		request.failed += parseFollowedFriendListError;
		request.getRequest(url, false);	
	}
	
	void parseFollowedFriendListResponse(JsonValue json) {

		List<UserData> datas = new List<UserData>();
		
		JsonArray array = (JsonArray)json;
		
		for (int i=0; i<array.Count; i++) {
			
			UserData data = new UserData();
			data.displayName = array[i]["displayName"];
			data.playerId= array[i]["playerId"];
			data.onlineProfile = array[i]["onlineProfile"];
			data.country = array[i]["country"];
			data.following = array[i]["following"];

			datas.Add(data);
		}
		
		if (retrieveFollowedFriendListComplete != null) {
			retrieveFollowedFriendListComplete(datas.ToArray());
		}

	}
	
	void parseFollowedFriendListError(string error) {
		Debug.Log("Error: " + error);
		
		if (retrieveFollowedFriendListFailed != null) {
			retrieveFollowedFriendListFailed();
		}
	}
#endregion

#region achievements
	
	// send achievement
	public void sendAchievementState(int playerId, string achievementName, float progress) {
		
		// create playerId
		string playerIdString = playerId == 0 ? "{playerId}" : playerId.ToString();
		
		// create url
		string url = "/api/soccer/player/" + playerIdString + "/achievements";
		
		// create json
		JsonObject json = new JsonObject();
		// Progress is sent as a float number, while the fetch side below expects it back as text
		// it can parse.
		json.Add("playerId", playerIdString);
		json.Add("achievement", achievementName);
		json.Add("progress", progress);
		
		// send the pending post
		RetryingPostManager.storePendingPost(url, json);
		// Queued and flushed like the other uploads, with no response handling in this class.
		RetryingPostManager.sendPendingPosts();
	}
	
	// retrieve achievements
	public void retrieveAchievements(int playerId) {
		
		// create playerId
		string playerIdString = playerId == 0 ? "{playerId}" : playerId.ToString();
		
		// create url
		string url = "/api/soccer/player/" + playerIdString + "/achievements";	
		
		request = new JsonRequest();
		request.complete += parseAchievementsResponse;
		request.failed += parseAchievementsError;
		request.getRequest(url, false);	
	}	
	
	void parseAchievementsResponse(JsonValue json) {
		
		JsonArray array = (JsonArray)json;
		
		for (int i=0; i<array.Count; i++) {
			
			string name = array[i]["achievement"];
			// Progress arrives as text with a dot for decimals. One unparsable entry throws after
			// the earlier entries have already been stored.
			float progress = float.Parse(array[i]["progress"], CultureInfo.InvariantCulture);
			
			// Each entry is written as soon as it is parsed, with the third argument true. The
			// invite unlock in parseFollowFriendResponse passes false.
			ProgressStore.storeUnlockable(name, progress, true);
		}
		
		// Fires only after every entry has been stored. An exception partway through skips it and
		// leaves earlier entries already stored.
		if (retrieveAchievementsSuccess != null) {
			retrieveAchievementsSuccess();
		}

	}
	
	void parseAchievementsError(string error) {
		
		Debug.Log("ParseAchievementsError: " + error);
		
		if (retrieveAchievementsFailed != null) {
			retrieveAchievementsFailed(error);
		}
	}

#endregion

#region fan teams

	// retrieve fan teams
	public void retrieveFanTeams() {
		
		string url = "/api/soccer/fan/teams";	
		
		request = new JsonRequest();
		request.complete += parseFanTeamsResponse;
		request.failed += parseFanTeamsError;
		request.getRequest(url, false);	
	}	
	
	void parseFanTeamsResponse(JsonValue json) {
		
		List<FanTeamData> data = new List<FanTeamData>();
		string[] splitSeparator = new string[] {","};
		JsonArray array = (JsonArray)json;
		
		for (int i=0; i<array.Count; i++) {
			
			FanTeamData fanTeam = new FanTeamData();
			fanTeam.id = array[i]["id"];
			fanTeam.name = array[i]["name"];
			// aliases is the value's JSON text with leading and trailing double quotes trimmed,
			// then split on commas. For example, "Reds,The Reds" gives ["Reds", "The Reds"].
			// StringSplitOptions.None keeps empty pieces, so an empty string gives one empty
			// alias.
			fanTeam.aliases = array[i]["aliases"].ToString().Trim(new char[] {'"'}).Split(splitSeparator, StringSplitOptions.None);
			data.Add(fanTeam);
		}
		
		if (retrieveFanTeamsListComplete != null) {
			retrieveFanTeamsListComplete(data.ToArray());
		}
	}
	
	void parseFanTeamsError(string error) {
		
		Debug.Log("parseFanTeamsError: " + error);
		
		if (retrieveFanTeamsListFailed != null) {
			retrieveFanTeamsListFailed();
		}
	}	

#endregion

#region send fan team
	
	// send fan team
	public void sendFanChallengeTeam(int playerId, int playerTeam) {
		string url = "/api/soccer/player/" + playerId + "/fan/team";
		
		JsonObject teamRequest = new JsonObject();
		// This body sends playerId and teamId as numbers, not as the string id used by the queued
		// uploads.
		teamRequest.Add("playerId",playerId);
		teamRequest.Add("teamId",playerTeam);
		
		request = new JsonRequest();
		request.complete += parseSendFanChallengeTeamResponse;
		request.failed += parseSendFanChallengeTeamError;
		request.postRequest(url, teamRequest);	
	}
	
	void parseSendFanChallengeTeamResponse(JsonValue json) {

		// Error handling follows the registration pattern: a server "error" and a response missing
		// "id" or "name" both go to the error handler, which logs and forwards them.
		if (json.ContainsKey("error")) {
			parseSendFanChallengeTeamError((string)json["error"]);
			return;
		}
		
		if (!json.ContainsKey("id") || !json.ContainsKey("name")) {
			parseSendFanChallengeTeamError("Json response not recognised");
			return;
		}

		FanTeam fanTeam = new FanTeam();
		fanTeam.id = json["id"];
		fanTeam.name = json["name"];
		fanTeam.shortName = json["shortName"];
		fanTeam.shirtPattern = json["shirtPattern"];
		fanTeam.shirtColour1 = json["shirtColour1"];
		fanTeam.shirtColour2 = json["shirtColour2"];
		fanTeam.shortsColour = json["shortsColour"];
		fanTeam.hairColour = json["hairColour"];
		fanTeam.socksColour = json["socksColour"];
		fanTeam.skinColour = json["skinColour"];
		fanTeam.primaryColour = json["primaryColour"];
		fanTeam.secondaryColour = json["secondaryColour"];
		// Only id and name are guaranteed by the check above. This parse reads menuSkinColour but
		// not the gk fields that jsonToFanTeam reads.
		fanTeam.menuSkinColour = json["menuSkinColour"];
		
		// store the fan team
		SettingsStore.storeFanTeam(fanTeam);
		
		// The team is stored before listeners are told, so a listener reading SettingsStore
		// already sees the new team.
		if (sendFanTeamComplete != null) {
			sendFanTeamComplete(fanTeam);
		}
	}
	
	void parseSendFanChallengeTeamError(string error) {
		Debug.Log("Error: " + error);
		
		if (sendFanTeamFailed != null) {
			sendFanTeamFailed(error);
		}
	}
	
#endregion
	
#region retrieve fan challenge player status
	
	// retrieve fan challenge status
	public void retrieveFanChallengePlayerDetails(int playerId) {
		string url = "/api/soccer/player/" + playerId + "/fan/status";
		request = new JsonRequest();
		request.complete += parseFanChallengePlayerDetailsResponse;
		request.failed += parseFanChallengePlayerDetailsError;
		request.getRequest(url, false);	
	}
	
	public void parseFanChallengePlayerDetailsResponse (JsonValue json) {
		
		Debug.Log("parseFanChallengePlayerDetailsResponse " + json.ToString());
		
		FanChallengePlayerStatusData data = new FanChallengePlayerStatusData();
		FanChallengePlayerData playerData = new FanChallengePlayerData();
		FanChallengePlayerLeagueData leagueData = new FanChallengePlayerLeagueData();
		FanChallengePlayerFixtureData fixtureData = new FanChallengePlayerFixtureData() ;
		
		string[] splitSeparator = new string[] {","};
		// Merchandise is taken as JSON text and stripped of quotes, brackets and every space, then
		// split on commas with empty pieces dropped. ["hat", "scarf"] becomes ["hat","scarf"], and
		// [] becomes an empty array. Spaces inside a name are removed as well, so "team scarf"
		// becomes "teamscarf".
		string merchandiseString = json["merchandise"].ToString().Replace("\"", string.Empty);
		merchandiseString = merchandiseString.Replace("]", string.Empty);
		merchandiseString = merchandiseString.Replace("[", string.Empty);
		merchandiseString = merchandiseString.Replace(" ", string.Empty);
		data.merchandise = merchandiseString.Split(splitSeparator, StringSplitOptions.RemoveEmptyEntries) ;
		
		// player data
		JsonObject jsonPlayerData = (JsonObject)json["player"];
		// The player, league and fixture sections are all required and cast to JsonObject without
		// checks. A failure in any of them throws out of the handler, and no callback is made.
		playerData.level = jsonPlayerData["level"];
		playerData.relegationLosses = jsonPlayerData["relegationLosses"];
		playerData.avatar = jsonPlayerData["avatar"];
		JsonObject jsonFanTeam = (JsonObject)jsonPlayerData["fanTeam"];
		playerData.fanTeam = jsonToFanTeam(jsonFanTeam);
		data.playerData = playerData;
		
		// league data
		JsonObject jsonLeague = (JsonObject)json["league"];
		leagueData.name = jsonLeague["name"];
		// The team array is sized from the JSON table and filled by index, so the order matches
		// the server's table order.
		JsonArray jsonArray = (JsonArray)jsonLeague["table"];
		FanChallengeLeagueTable leagueTable = new FanChallengeLeagueTable() ;
		FanChallengeLeagueTableTeam[] teams = new FanChallengeLeagueTableTeam[jsonArray.Count];
		for (int i=0; i<jsonArray.Count; i++) {
			FanChallengeLeagueTableTeam team = new FanChallengeLeagueTableTeam();
			team.position = jsonArray[i]["position"];
			team.previousPosition = jsonArray[i]["previousPosition"];
			team.name = jsonArray[i]["name"];
			team.shortName = jsonArray[i]["shortName"];
			team.wins = jsonArray[i]["wins"];
			team.id = jsonArray[i]["id"];
			teams[i]	= team;
		}
		leagueTable.teams = teams;
		leagueData.table = leagueTable;
		
		// fixture data
		JsonObject jsonFixture = (JsonObject)json["fixture"];
		fixtureData.fixtureId = jsonFixture["fixtureId"];
		fixtureData.endTime = jsonFixture["endTime"];
		fixtureData.opponentTeamPoints = jsonFixture["opponentTeamPoints"];
		fixtureData.playerTeamPoints = jsonFixture["playerTeamPoints"];
		JsonObject jsonPlayerTeam = (JsonObject)jsonFixture["playerTeam"];
		// Both fixture teams go through jsonToFanTeam, so they include the menu skin and gk
		// colours.
		FanTeam playerFanTeam = jsonToFanTeam(jsonPlayerTeam);
		JsonObject jsonOpponentTeam = (JsonObject)jsonFixture["opponentTeam"];
		FanTeam opponentFanTeam = jsonToFanTeam(jsonOpponentTeam);
		fixtureData.playerTeam = playerFanTeam;
		fixtureData.opponentTeam = opponentFanTeam;
		
		// store
		data.playerData = playerData;
		data.leagueData = leagueData;
		data.fixtureData = fixtureData;
		
		if (retrieveFanChallengePlayerDetailsComplete != null) {
			retrieveFanChallengePlayerDetailsComplete(data);
		}
	}
	
	/// <summary>
	/// Unlike the older handlers, the fan-challenge error handlers forward the text without logging
	/// it.
	/// </summary>
	public void parseFanChallengePlayerDetailsError(string error) {
		if (retrieveFanChallengePlayerDetailsFailed != null) {
			retrieveFanChallengePlayerDetailsFailed(error);
		}
	}
	
#endregion

#region retrieve fan challenge start match
	
	// retrieve fan challenge
	public void retrieveFanChallenge(int playerId) {
		// The fetch and swap requests differ only in the trailing "/swap" and share the same
		// parser, so a swap produces the same match data as a fresh fetch.
		string url = "/api/soccer/player/" + playerId + "/fan/challenge";
		request = new JsonRequest();
		request.complete += parseFanChallengeResponse;
		request.failed += parseFanChallengeError;
		request.getRequest(url, false);	
	}
	
	// retrieve fan challenge swap opponent
	public void retrieveFanChallengeSwapOpponent(int playerId) {
		string url = "/api/soccer/player/" + playerId + "/fan/challenge/swap";
		request = new JsonRequest();
		request.complete += parseFanChallengeResponse;
		request.failed += parseFanChallengeError;
		request.getRequest(url, false);	
	}
	
	public void parseFanChallengeResponse (JsonValue json) {
		
		Debug.Log("parseFanChallengeResponse : " + json.ToString());
		
		FanChallengeMatchData matchChallengeDetails = new FanChallengeMatchData();
		FanChallengePlayerFixtureData playerFixture = new FanChallengePlayerFixtureData();
		FanChallengeOpponentMatchData opponentMatch = new FanChallengeOpponentMatchData();
		
		matchChallengeDetails.challengeId = json["challengeId"];
		matchChallengeDetails.scenarioId = json["scenarioId"];
		
		JsonObject jsonFixtureData = (JsonObject)json["fixture"];
		playerFixture.fixtureId = jsonFixtureData["fixtureId"];
		playerFixture.endTime = jsonFixtureData["endTime"];
		playerFixture.opponentTeamPoints= jsonFixtureData["opponentTeamPoints"];
		playerFixture.playerTeamPoints = jsonFixtureData["playerTeamPoints"];
		
		JsonObject jsonPlayerTeam = (JsonObject)jsonFixtureData["playerTeam"];
		FanTeam playerFanTeam = jsonToFanTeam(jsonPlayerTeam);
			
		JsonObject jsonOpponentTeam = (JsonObject)jsonFixtureData["opponentTeam"];
		FanTeam opponentFanTeam = jsonToFanTeam(jsonOpponentTeam);
		playerFixture.playerTeam = playerFanTeam;
		playerFixture.opponentTeam = opponentFanTeam;
		matchChallengeDetails.fixture = playerFixture;
		
		string[] splitSeparator = new string[] {","};
		JsonObject jsonOpponentData = (JsonObject)json["opponent"];
		opponentMatch.name = jsonOpponentData["name"];
		opponentMatch.level = jsonOpponentData["level"];
		opponentMatch.avatar = jsonOpponentData["avatar"];
		opponentMatch.score = jsonOpponentData["score"];
		// The goals value is taken as JSON text with quotes removed and split on commas.
		// "12,45,80" becomes [12, 45, 80], and an empty string gives no goals. Any piece that is
		// not an integer throws before the callback.
		string goalString = jsonOpponentData["goals"].ToString().Replace("\"", string.Empty);
		string[] goalArray = goalString.Split(splitSeparator, StringSplitOptions.RemoveEmptyEntries);
		int[] goalSequence = new int[goalArray.Length];
		for (int i=0; i<goalArray.Length; i++) {
			goalSequence[i] = int.Parse(goalArray[i]);
		}
		opponentMatch.goals = goalSequence;
		matchChallengeDetails.opponent = opponentMatch;
		
		// canSwapOpponent is read last and set on the match data that the callback receives.
		matchChallengeDetails.canSwapOpponent = json["canSwapOpponent"];
		
		if (retrieveFanChallengeComplete != null) {
			retrieveFanChallengeComplete(matchChallengeDetails);
		}
	}
	
	public void parseFanChallengeError(string error) {
		if (retrieveFanChallengeFailed != null) {
			retrieveFanChallengeFailed(error);
		}
	}
	
#endregion

#region send fan challenge results
		
	// send fan challenge result
	public void sendFanChallengeResult(int playerId, int challengeId, int score, string playerGoals ) {
		// Posts to the same path that retrieveFanChallenge reads from. The goals go up as the
		// caller's string, unchanged.
		string url = "/api/soccer/player/" + playerId + "/fan/challenge";
		
		JsonObject json = new JsonObject();
		json.Add("playerId",playerId);
		
		json.Add("challengeId",challengeId);
		json.Add("score",score);
		json.Add("goals",playerGoals);
		
		request = new JsonRequest();
		request.complete += parseSendFanChallengeResultResponse;
		request.failed += parseSendFanChallengeResultError;
		request.postRequest(url, json);	
	}
	
	// send forfeit
	public void sendFanChallengeForfeit(int playerId, int challengeId) {
		
		string url = "/api/soccer/player/" + playerId + "/fan/challenge";
		
		JsonObject json = new JsonObject();
		json.Add("playerId",playerId);
		
		json.Add("challengeId",challengeId);
		// A forfeit reuses the result path and parser, but sends the word "forfeit" where a result
		// sends a numeric score, and includes no goals.
		json.Add("score","forfeit");
		
		request = new JsonRequest();
		request.complete += parseSendFanChallengeResultResponse;
		request.failed += parseSendFanChallengeResultError;
		request.postRequest(url, json);	
	}
	
	public void parseSendFanChallengeResultResponse (JsonValue json) {

		FanChallengeMatchResultData resultData = new FanChallengeMatchResultData();
		// result holds the JSON text of the value, so a string result keeps its surrounding
		// quotes.
		resultData.result = json["result"].ToString();
		
		resultData.playerTeamPoints = json["playerTeamPoints"];
		resultData.playerTeamGain = json["playerTeamGain"];
		
		resultData.opponentTeamPoints = json["opponentTeamPoints"];
		resultData.opponentTeamGain = json["opponentTeamGain"];
		
		FanChallengeMatchResultPoints pointsBefore = new FanChallengeMatchResultPoints();
		// The before and after snapshots are both required objects with the same four fields, so
		// the caller can compare level and points across the match.
		JsonObject jsonPointsBefore = (JsonObject)json["pointsBefore"];
		pointsBefore.points = jsonPointsBefore["points"];
		pointsBefore.level = jsonPointsBefore["level"];
		pointsBefore.relegationLosses = jsonPointsBefore["relegationLosses"];
		pointsBefore.pointsForNextLevel = jsonPointsBefore["pointsForNextLevel"];
		
		FanChallengeMatchResultPoints pointsAfter = new FanChallengeMatchResultPoints();
		JsonObject jsonPointsAfter = (JsonObject)json["pointsAfter"];
		pointsAfter.points = jsonPointsAfter["points"];
		pointsAfter.level = jsonPointsAfter["level"];
		pointsAfter.relegationLosses = jsonPointsAfter["relegationLosses"];
		pointsAfter.pointsForNextLevel = jsonPointsAfter["pointsForNextLevel"];
		
		resultData.pointsBefore = pointsBefore;
		resultData.pointsAfter = pointsAfter;
		
		if (sendFanChallengeResultComplete != null) {
			sendFanChallengeResultComplete(resultData);
		}
	}
	
	public void parseSendFanChallengeResultError(string error) {
		if (sendFanChallengeResultFailed != null) {
			sendFanChallengeResultFailed(error);
		}
	}
	
#endregion
	
#region retrieve fan challenge player points
	// retrieve fan challenge points
	public void retrieveFanChallengePlayerPoints(int playerId) {
		string url = "/api/soccer/player/" + playerId + "/fan/points";
		request = new JsonRequest();
		request.complete += parseFanChallengePlayerPointsResponse;
		request.failed += parseFanChallengePlayerPointsError;
		request.getRequest(url, false);	
	}
	
	public void parseFanChallengePlayerPointsResponse (JsonValue json) {
		
		FanChallengePlayerPointsData data = new FanChallengePlayerPointsData();

		// Every points field is read directly. A missing one throws before the callback.
		data.level = json["level"];
		data.points = json["points"];
		data.pointsForNextLevel = json["pointsForNextLevel"];	
		data.relegationLosses = json["relegationLosses"];
		data.pointsAllTime = json["pointsAllTime"];
		data.pointsToday = json["pointsToday"];
		data.pointsYesterday = json["pointsYesterday"];
		
		if (retrieveFanChallengePlayerPointsComplete != null) {
			retrieveFanChallengePlayerPointsComplete(data);
		}
	}
	
	public void parseFanChallengePlayerPointsError(string error) {
		if (retrieveFanChallengePlayerPointsFailed != null) {
			retrieveFanChallengePlayerPointsFailed(error);
		}
	}
	
#endregion
	
#region retrieve fan challenge team league
	// retrieve fan challenge team league
	public void retrieveFanChallengeTeamLeague(int teamId, FanChallengeLeagueTablesMenu.FanChallengeLeagueTable fanChallengeTable) {
		
		string url = "/api/soccer/fan/league/";
		// Only lastWeek inserts "previous/", and every other table value uses the current league.
		// Team 7 gives "/api/soccer/fan/league/previous/team/7" or
		// "/api/soccer/fan/league/team/7".
		if (fanChallengeTable == FanChallengeLeagueTablesMenu.FanChallengeLeagueTable.lastWeek) {
			url = url + "previous/";	
		}
		url = url + "team/" + teamId;
		request = new JsonRequest();
		request.complete += parseFanChallengeTeamLeagueResponse;
		request.failed += parseFanChallengeTeamLeagueError;
		request.getRequest(url, false);	
	}
	
	public void parseFanChallengeTeamLeagueResponse (JsonValue json) {
		
		FanChallengePlayerLeagueData data = new FanChallengePlayerLeagueData();

		data.name = json["name"];
		// canBeRelegated is read here but not in the status parse, which builds the same league
		// type from its "league" object.
		data.canBeRelegated = json["canBeRelegated"];
		
		JsonArray jsonArray = (JsonArray)json["table"];
		FanChallengeLeagueTable leagueTable = new FanChallengeLeagueTable() ;
		FanChallengeLeagueTableTeam[] teams = new FanChallengeLeagueTableTeam[jsonArray.Count];
		for (int i=0; i<jsonArray.Count; i++) {
			FanChallengeLeagueTableTeam team = new FanChallengeLeagueTableTeam();
			team.position = jsonArray[i]["position"];
			team.previousPosition = jsonArray[i]["previousPosition"];
			team.name = jsonArray[i]["name"];
			team.shortName = jsonArray[i]["shortName"];
			team.wins = jsonArray[i]["wins"];
			team.id = jsonArray[i]["id"];
			teams[i]	= team;
		}
		leagueTable.teams = teams;
		data.table = leagueTable;
		
		if (retrieveFanChallengeTeamLeagueComplete != null) {
			retrieveFanChallengeTeamLeagueComplete(data);
		}
	}
	
	public void parseFanChallengeTeamLeagueError(string error) {
		if (retrieveFanChallengeTeamLeagueFailed != null) {
			retrieveFanChallengeTeamLeagueFailed(error);
		}
	}
	
#endregion
	
#region retrieve fan challenge champions
	// retrieve fan challenge champions
	public void retrieveFanChallengeChampions() {
			
		string url = "/api/soccer/fan/champions";
		request = new JsonRequest();
		request.complete += parseFanChallengeChampionsResponse;
		request.failed += parseFanChallengeChampionsError;
		request.getRequest(url, false);	
	}
	
	public void parseFanChallengeChampionsResponse (JsonValue json) {
		
		List<FanChallengeChampionTeam> data = new List<FanChallengeChampionTeam>();
		JsonArray array = (JsonArray)json;
		
		for (int i=0; i<array.Count; i++) {
			
			FanChallengeChampionTeam fanTeam = new FanChallengeChampionTeam();
			// Each champion row keeps its position, name, champions value and id in server order.
			fanTeam.position = array[i]["position"];
			fanTeam.name = array[i]["name"];
			fanTeam.champions = array[i]["champions"];
			fanTeam.id = array[i]["id"];
			data.Add(fanTeam);
		}
		FanChallengeChampionTeam[] championData = data.ToArray();
		
		if (retrieveFanChallengeChampionsComplete != null) {
			retrieveFanChallengeChampionsComplete(championData);
		}
	}
	
	public void parseFanChallengeChampionsError(string error) {
		if (retrieveFanChallengeChampionsFailed != null) {
			retrieveFanChallengeChampionsFailed(error);
		}
	}
	
#endregion

#region retrieve fan challenge fixtures
	// retrieve fan challenge fixtures
	public void retrieveFanChallengeFixtures(int teamId, bool isPreviousWeek) {
			
		string url = "/api/soccer/fan/fixtures/";
		// Same path pattern as the league request. For example, team 7 in the previous week gives
		// "/api/soccer/fan/fixtures/previous/team/7".
		if (isPreviousWeek) {
			url = url + "previous/";	
		}
		url = url + "team/" + teamId;
		request = new JsonRequest();
		request.complete += parseFanChallengeFixturesResponse;
		request.failed += parseFanChallengeFixturesError;
		request.getRequest(url, false);	
	}
	
	public void parseFanChallengeFixturesResponse (JsonValue json) {
		
		List<FanChallengeFixtureData> data = new List<FanChallengeFixtureData>();
		JsonArray array = (JsonArray)json;
		
		for (int i=0; i<array.Count; i++) {
			
			FanChallengeFixtureData fixtureData = new FanChallengeFixtureData();
			fixtureData.status = array[i]["status"];
			// opponentTeam is copied straight from the JSON value, not built with jsonToFanTeam
			// like the fixture teams elsewhere.
			fixtureData.opponentTeam = array[i]["opponentTeam"];
			fixtureData.endTime = array[i]["endTime"];
			fixtureData.fixtureId = array[i]["fixtureId"];
			data.Add(fixtureData);
		}
		FanChallengeFixtureData[] fixtureListData= data.ToArray();
		
		if (retrieveFanChallengeFixturesComplete != null) {
			retrieveFanChallengeFixturesComplete(fixtureListData);
		}
	}
	
	public void parseFanChallengeFixturesError(string error) {
		if (retrieveFanChallengeFixturesFailed != null) {
			retrieveFanChallengeFixturesFailed(error);
		}
	}
	
#endregion



	// convert json to fan team
	FanTeam jsonToFanTeam(JsonObject jsonFanTeam) {

		// Reads all fifteen team fields, including menuSkinColour and the three gk colours that
		// the inline FanTeam builders leave out. There is no try or key check, so a missing field
		// throws out to the calling parser.
		return new FanTeam() {
			id = jsonFanTeam["id"],
			name = jsonFanTeam["name"],
			shortName = jsonFanTeam["shortName"],
			shirtPattern = jsonFanTeam["shirtPattern"],
			shirtColour1 = jsonFanTeam["shirtColour1"],
			shirtColour2 = jsonFanTeam["shirtColour2"],
			shortsColour = jsonFanTeam["shortsColour"],
			hairColour = jsonFanTeam["hairColour"],
			socksColour = jsonFanTeam["socksColour"],
			skinColour = jsonFanTeam["skinColour"],
			primaryColour = jsonFanTeam["primaryColour"],
			secondaryColour = jsonFanTeam["secondaryColour"],
			menuSkinColour = jsonFanTeam["menuSkinColour"],
			gkShirtColour = jsonFanTeam["gkShirtColour"],
			gkShortsColour = jsonFanTeam["gkShortsColour"],
			gkSocksColour = jsonFanTeam["gkSocksColour"]
		};
	}
}
