/*
 * Looks up shirt sprites by gender, using either an index or a shirt name. It relies on parallel
 * arrays set in the Inspector, where position i in shirtNames names the sprite at position i in
 * maleShirtVariants and femaleShirtVariants.
 */
using UnityEngine;

public class AvatarManager : MonoBehaviour
{
    private static AvatarManager _instance;

    public static AvatarManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.Find("AvatarManager").GetComponent<AvatarManager>();
            }
            return _instance;
        }
    }

    #region fields
    #region variables
    public string[] shirtNames;
    public Sprite[] maleShirtVariants;
    public Sprite[] femaleShirtVariants;
    public Sprite maleShirtBase;
    public Sprite femaleShirtBase;
    #endregion

    #endregion

    #region properties
    #endregion
    
    #region lifecycle
    #endregion
    
    #region implementation
    /// <summary>
    /// shirtType must appear in shirtNames. An unmatched name yields index -1, which the array
    /// access in getSpriteForIndex rejects with an IndexOutOfRangeException.
    /// </summary>
    public Sprite getShirtVariant(bool isMale, string shirtType)
    {
        int shirtIndex = getIndexForShirtType(shirtType);
        return getSpriteForIndex(shirtIndex, isMale);
    }
    
    public Sprite getMaleSpriteForIndex(int index)
    {
        return getSpriteForIndex(index, true);
    }
    
    
    public Sprite getFemaleSpriteForIndex(int index)
    {
        return getSpriteForIndex(index, false);
    }

    private Sprite getSpriteForIndex(int index, bool isMale)
    {
        return isMale ? maleShirtVariants[index] : femaleShirtVariants[index];
    }
    
    /// <summary>
    /// Does a linear search with string equality. When names repeat, the first match wins, and -1
    /// means no match. Example: with shirtNames {"Red","Blue"}, the name "Blue" gives 1.
    /// </summary>
    public int getIndexForShirtType(string shirtType)
    {
        int index = -1;
        for (int i = 0; i < shirtNames.Length; i ++)
        {
            if (shirtType == shirtNames[i])
            {
                index = i;
                break;
            }
        }
        return index;
    }

    #endregion
}
