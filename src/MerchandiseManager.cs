/*
 * Scene singleton, located on first access by the object name "MerchandiseManager". It maps shirt
 * type names to sprites and merchandise key names to prefabs through two pairs of parallel arrays
 * that are matched by position, so each pair must be kept in the same order in the inspector.
 */
using UnityEngine;

public class MerchandiseManager : MonoBehaviour
{
	static MerchandiseManager _instance;
	public static MerchandiseManager instance
	{
		get
		{
			if (_instance == null)
			{
				// Needs an object with this exact name in the scene; the result is cached after
				// the first lookup.
				_instance = GameObject.Find("MerchandiseManager").GetComponent<MerchandiseManager>();
			}
			return _instance;
		}
	}
	
	public string[] shirtTypes;
	public Sprite[] topShirtSprites;
	
	public enum MerchKey
	{
		merchShirtOne,
		merchShirtTwo,
		merchShirtThree,
		merchShirtFour,
		merchTShirt,
		merchBallOne,
		merchBallTwo,
		merchBallThree,
		merchBallFour,
		merchMug,
		merchBobbleHead,
		merchBoxers,
		merchCalendar,
		merchArmBand,
		merchDice,
		merchDogBowl,
		merchDuck,
		merchPennant,
		merchThong,
		merchHat,
		merchKeyRing,
		merchGnome,
		merchOnesie,
		merchPiggy,
		merchPint,
		merchPoster,
		merchProgram,
		merchScarf
	};
	
	public MerchKey[] merchandiseKeys;
	public GameObject[] merchandisePrefabs;
	
	public Sprite getTopSpriteForShirtType(string shirtType)
	{
		// An unknown shirtType falls back to index 3, so topShirtSprites needs at least four
		// entries.
		int topIndex = 3;
		for (int i = 0; i < shirtTypes.Length; i++)
		{
			if (shirtType == shirtTypes[i])
			{
				topIndex = i;
				break;
			}
		}
		
		return topShirtSprites[topIndex];
	}
	
	int getIndexForKey(string key)
	{
		int index = -1;
		for (int i = 0; i < merchandiseKeys.Length; i++)
		{
			// Compares against the enum member's name, e.g. "merchMug". The match is
			// case-sensitive, and the first match wins if keys repeat.
			if (key == merchandiseKeys[i].ToString())
			{
				index = i;
				break;
			}
		}
		
		return index;
	}

	public MerchandiseItem createMerchItemForKey(string key)
	{
		MerchandiseItem merchandiseItem = null;
		int index = getIndexForKey(key);
		// An unknown key logs a warning and returns null, so callers must check the result.
		if (index == -1)
		{
			Debug.LogWarning("Merchandise key '" + key + "' not found");
		}
		else
		{
			merchandiseItem = (Instantiate(merchandisePrefabs[index]) as GameObject).GetComponent<MerchandiseItem>();
		}
		
		return merchandiseItem;
	}

}
