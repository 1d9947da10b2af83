/*
 * Base for the ranking boards: each tween coroutine just waits one frame unless a subclass
 * overrides it.
 */
using System.Collections;
using UnityEngine;

public class WorldDomRankingMenuBox : MonoBehaviour
{
    public virtual IEnumerator tweenIn()
    {
        yield return null;
    }

    public virtual IEnumerator tweenOut()
    {
        yield return null;
    }
}
