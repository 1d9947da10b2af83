/*
 * Returns ten credits entries, each built with the same fixed name, job title and position rather
 * than read from storage.
 */
using System.Collections.Generic;

public class CreditsStore
{
	public static CreditsData[] retrieveCredits()
	{
		List<CreditsData> items = new List<CreditsData>();
		
		for (int i = 0; i < 10; i ++)
		{
			CreditsData item = new CreditsData();
			item.name = "JAMIE EXAMPLE";
			item.jobTitle = "Producer";
			item.position = "Right Back";
			items.Add(item);
		}
		
		return items.ToArray();
	}
}
