/*
 * Read-only queries against the CoreData database for team setup and the region and country lists.
 * Each method builds a command on the connection cached by SqliteUtils.getConnection, binds any id
 * as a parameter, and reads the rows. It then closes the reader and disposes the command before
 * returning, while the shared connection stays open.
 */
using UnityEngine;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using System.Json;

public class TeamsStore 
{
	/// <summary>
	/// Returns null when no team has this id; only the first matching row is read.
	/// </summary>
	public static TeamConfig retrieveTeamById(string teamId)
	{
		var command = SqliteUtils.instance.getConnection("CoreData").CreateCommand();
		command.CommandText = "SELECT id, name, shortName, skin, hair, defenderShirt, goalKeeperShirt, mainColour, defenderShortsColour, defenderSocksColour, goalKeeperShirtColour, goalKeeperShortsColour, goalKeeperSocksColour FROM teams WHERE id = ?";
		command.Parameters.Add(SqliteUtils.newSqlParameter(teamId));
		var reader = command.ExecuteReader();
		TeamConfig teamConfig = null;

		if(reader.Read()) 
		{
			teamConfig = new TeamConfig();
			// The GetString indices 0 to 12 follow the column order in the SELECT, so reordering
			// either one shifts every field.
			teamConfig.id = reader.GetString(0);
			teamConfig.name = reader.GetString(1);
			teamConfig.shortName = reader.GetString(2);
			teamConfig.skin = reader.GetString(3);
			teamConfig.hair = reader.GetString(4);
			teamConfig.defenderShirt = reader.GetString(5);
			teamConfig.goalKeeperShirt = reader.GetString(6);
			teamConfig.mainColour = reader.GetString(7);
			teamConfig.defenderShortsColour = reader.GetString(8);
			teamConfig.defenderSocksColour = reader.GetString(9);
			teamConfig.goalKeeperShirtColour = reader.GetString(10);
			teamConfig.goalKeeperShortsColour = reader.GetString(11);
			teamConfig.goalKeeperSocksColour = reader.GetString(12);
		}

		reader.Close();
		command.Dispose();

		return teamConfig;
	}

	/// <summary>
	/// Returns every region id, or an empty array if the table has no rows.
	/// </summary>
	public static string[] retrieveRegions()
	{
		var command = SqliteUtils.instance.getConnection("CoreData").CreateCommand();
		command.CommandText = "SELECT id FROM regions";
		var reader = command.ExecuteReader();
		List<string> teams = new List<string>();

		while(reader.Read()) 
		{
			teams.Add(reader.GetString(0));
		}

		reader.Close();
		command.Dispose();
			
		return teams.ToArray();
	}

	/// <summary>
	/// An unknown region or one with no countries gives an empty array.
	/// </summary>
	public static string[] retrieveCountriesByRegionId(string regionId)
	{
		var command = SqliteUtils.instance.getConnection("CoreData").CreateCommand();
		command.CommandText = "SELECT id FROM countries WHERE regionId = ?";
		command.Parameters.Add(SqliteUtils.newSqlParameter(regionId));
		var reader = command.ExecuteReader();
		List<string> countries = new List<string>();
		
		while(reader.Read()) 
		{
			countries.Add(reader.GetString(0));
		}
		
		reader.Close();
		command.Dispose();
		
		return countries.ToArray();
	}

	/// <summary>
	/// Returns all matching regionId values as an array, so an unknown country gives an empty array
	/// and callers must check Length before reading element 0.
	/// </summary>
	public static string[] retrieveRegionByCountryId(string countryId)
	{
		var command = SqliteUtils.instance.getConnection("CoreData").CreateCommand();
		command.CommandText = "SELECT regionId FROM countries WHERE id = ?";
		command.Parameters.Add(SqliteUtils.newSqlParameter(countryId));
		var reader = command.ExecuteReader();
		List<string> region = new List<string>();
		
		while(reader.Read()) 
		{
			region.Add(reader.GetString(0));
		}
		
		reader.Close();
		command.Dispose();
		
		return region.ToArray();
	}
}
