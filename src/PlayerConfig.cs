/*
 * Serializable strings describing a player's look: skin, hair, kit colours and styles.
 */
using System;
using System.Json;
using UnityEngine;

[Serializable]
public class PlayerConfig
{
	public string skinColor;
	public string hairColor;
	public string hairStyle;
	public string kitColor1;
	public string kitColor2;
	public string kitStyle;
}
