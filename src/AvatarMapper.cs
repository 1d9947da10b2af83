/*
 * Builds an avatar name from an id: "f" plus the id for ids up to 12 and "m" plus the id above
 * that, so 13 gives "m13".
 */
using UnityEngine;

public class AvatarMapper
{
    const int MALE_THRESHOLD = 12;
    
    public static string GetAvatarNameForId(int id)
    {
        string avatarName = "f";
        if (id > MALE_THRESHOLD)
        {
            avatarName = "m";
        }
        avatarName += id.ToString();
        return avatarName;
    }
}
