/*
 * Base for overlays. On Start it turns off dragging on every Scroll in the scene and remembers
 * each one's old setting; OnDestroy restores those settings.
 */
using System.Collections.Generic;
using UnityEngine;

public class Overlay : MonoBehaviour
{
    private Dictionary<Scroll, bool> m_scrolls = new Dictionary<Scroll, bool>();

    /// <summary>
    /// A subclass that overrides Start must call base.Start, or scrolls stay draggable behind the
    /// overlay.
    /// </summary>
    protected virtual void Start()
    {
        Scroll[] allScrolls = GameObject.FindObjectsOfType<Scroll>();
        if (allScrolls != null)
        {
            foreach (Scroll s in allScrolls)
            {
                m_scrolls.Add(s, s.enableDragging);
                s.enableDragging = false;
            }
        }
    }

    private void OnDestroy()
    {
        foreach (KeyValuePair<Scroll, bool> item in m_scrolls)
        {
            item.Key.enableDragging = item.Value;
        }
    } 
    
    protected GoTween createPosTween(Transform targetObject, Vector3 targetPos)
    {
        return new GoTween(targetObject, TweenHelper.TWEEN_TIME, new GoTweenConfig().setEaseType(TweenHelper.EASE_TYPE).position(targetPos, false), null);
    }
}
