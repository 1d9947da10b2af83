/*
 * Plain record for one credits entry: a name, job title and position.
 */
using UnityEngine;

public class CreditsData
{
	public string name;
	public string jobTitle;
	public string position;
}
