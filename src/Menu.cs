/*
 * Base for every menu. init pins optional anchor transforms to the screen edges given by
 * Dimensions, and Update turns Escape into a back-button click unless a tween is running.
 * Subclasses override the tween coroutines and build them with createPosTween. On Awake each menu
 * checks for a cross promotion, and a static flag limits the promotion to one showing for all
 * menus.
 */
using UnityEngine;
using System.Collections;

public class Menu : MonoBehaviour
{
    public Button backButton;
    public Transform leftAnchor;
    public Transform rightAnchor;
    public Transform bottomAnchor;
    public Transform topAnchor;
    public Transform topLeftAnchor;
    public Transform topRightAnchor;
    public Transform bottomRightAnchor;
    public Transform bottomLeftAnchor;

    public bool tweening;

    /// <summary>
    /// Static, so it is shared by all Menu instances.
    /// </summary>
    private static bool m_shownCrossPromo = false;
    public virtual bool CanShowPromo { get { return true; } }

    protected virtual void Awake()
    {
        PreparePromotion();
    }

    protected virtual void OnDestroy()
    {
        // Unsubscribes so the promotion manager does not call back into a destroyed menu.
        CrossPromotionManager.Instance.DownloadComplete -= OnCPMDownloaded;
    }

    public virtual void init()
    {
        // Edge anchors get only their own axis; corner anchors get both. z is never changed.
        if (leftAnchor != null)
            leftAnchor.position = new Vector3(Dimensions.left, leftAnchor.position.y, leftAnchor.position.z);
        if (rightAnchor != null)
            rightAnchor.position = new Vector3(Dimensions.right, rightAnchor.position.y, rightAnchor.position.z);
        if (bottomAnchor != null)
            bottomAnchor.position = new Vector3(bottomAnchor.position.x, Dimensions.bottom, bottomAnchor.position.z);
        if (topAnchor != null)
            topAnchor.position = new Vector3(topAnchor.position.x, Dimensions.top, topAnchor.position.z);
        if (topLeftAnchor != null)
            topLeftAnchor.position = new Vector3(Dimensions.left, Dimensions.top, topLeftAnchor.position.z);
        if (topRightAnchor != null)
            topRightAnchor.position = new Vector3(Dimensions.right, Dimensions.top, topRightAnchor.position.z);
        if (bottomRightAnchor != null)
            bottomRightAnchor.position = new Vector3(Dimensions.right, Dimensions.bottom, bottomRightAnchor.position.z);
        if (bottomLeftAnchor != null)
            bottomLeftAnchor.position = new Vector3(Dimensions.left, Dimensions.bottom, bottomLeftAnchor.position.z);
    }

    /// <summary>
    /// The base menu has no transition and returns null.
    /// </summary>
    public virtual IEnumerator tweenIn()
    {
        return null;
    }

    public virtual IEnumerator tweenOut()
    {
        return null;
    }

    /// <summary>
    /// One tween of TWEEN_TIME to an absolute position, with the shared ease type.
    /// </summary>
    protected GoTween createPosTween(Transform targetObject, Vector3 targetPos)
    {
        return new GoTween(targetObject, TweenHelper.TWEEN_TIME, new GoTweenConfig().setEaseType(TweenHelper.EASE_TYPE).position(targetPos), null);
    }

    public virtual void setActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }

    public virtual void setButtonsEnabled(bool isEnabled)
    {
        if (backButton != null)
            backButton.setEnabled(isEnabled);
    }

    protected virtual void Update()
    {
        // The click delegate is invoked directly, so the null check guards a button with no
        // handlers.
        if (Input.GetKeyDown(KeyCode.Escape) && !tweening && backButton != null && backButton.click != null)
            backButton.click();
    }

    /// <summary>
    /// If a promotion is ready, it is handled at once. Otherwise a download is started unless one
    /// is already running, and the menu waits for DownloadComplete.
    /// </summary>
    void PreparePromotion()
    {
        if (CrossPromotionManager.Instance.PromotionReady)
        {
            OnCPMDownloaded();
        } else {
            if (!CrossPromotionManager.Instance.PromotionDownloading)
            {
                CrossPromotionManager.Instance.CheckForPromotion();
            }
            CrossPromotionManager.Instance.DownloadComplete += OnCPMDownloaded;
        }
    }
	
    /// <summary>
    /// Unsubscribes first so each menu handles the event once; the static flag then lets only the
    /// first menu show the promotion.
    /// </summary>
    void OnCPMDownloaded()
    {
        CrossPromotionManager.Instance.DownloadComplete -= OnCPMDownloaded;
  
        if (!m_shownCrossPromo)
        {
            CrossPromotionManager.Instance.ShowPromotionIfAvailable();
            m_shownCrossPromo = true;
        }
    }
}
