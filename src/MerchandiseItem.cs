/*
 * Shows one merchandise item as up to three stacked sprites (bottom, top, detail) plus a team
 * name, in either a locked look (a blank bottom sprite only) or an unlocked look using the team's
 * name and colours. init starts initCR, and that coroutine's body runs within the init call up to
 * its only yield. It resets the renderers, stores the item's state, then picks and shows sprites.
 * When big sprites are wanted, it can swap each one for a "big_" copy from Resources and rescale
 * it. Clickable items open the info panel on click, and the panel builds its own display-only copy
 * through makeDisplayOnlyCopy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MerchandiseItem : MonoBehaviour {
    /// <summary>
    /// The info panel reads this and the next three fields to place, scale and lay out its copy of
    /// the item; a popupScaling above 1 makes that copy ask for big sprites.
    /// </summary>
    public Vector3 popupPosition = new Vector3(-260, 448, -10);
    
    public float popupScaling = 1;
    
    public Vector3 popupDescriptionPosition = new Vector3(9.85f, 695, -10);
    
    public Quaternion popupRotation = new Quaternion(0, 0, 0, 1);
    
    public bool displayOnly;
    
    public bool useBigIfAvailable;
    
    public SpriteRenderer bottomRenderer;
    
    public SpriteRenderer topRenderer;
    
    public SpriteRenderer detailRenderer;
    
    public Sprite bottomSprite;
    
    public Sprite topSprite;
    
    public Sprite detailSprite;
    
    public Sprite blankSprite;
    
    public FixtureCharacterShow fixtureCharacter;
    
    public bool showBottomWhenUnlocked;

    public CCText teamText;
    
    /// <summary>
    /// When true, the top sprite is never shown and the team text keeps its current colour.
    /// </summary>
    public bool notFanColoured;
    
    Button merchButton;
    
    MerchandiseItemInfoPanel itemInfoPanel;

    [HideInInspector]
    public string itemReference;
    
    public bool unlocked;

    FanTeam teamData;
    
    void Awake() {
        merchButton = GetComponent<Button>();
    }
    
    /// <summary>
    /// Takes the team data and reference from the source item, not from this clone's own state, and
    /// forces display-only so the copy never subscribes to its button.
    /// </summary>
    public void makeDisplayOnlyCopy(MerchandiseItem item, bool unlocked, bool useBig) {
        notFanColoured = item.notFanColoured;
        init(item.teamData, unlocked, item.itemReference, null, true, useBig);   
    }
    
    public void initClickable(FanTeam teamData, bool haveUnlocked, string merchReference, MerchandiseItemInfoPanel infoPanel) {
        init(teamData, haveUnlocked, merchReference, infoPanel, false, false);
    }
    
    public virtual void init(FanTeam teamData_, bool haveUnlocked, string merchReference, MerchandiseItemInfoPanel infoPanel,
                             bool _displayOnly, bool preferBig) {
        StartCoroutine(initCR(teamData_, haveUnlocked, merchReference, infoPanel, _displayOnly, preferBig));
    }
    
    public IEnumerator initCR(FanTeam teamData_, bool haveUnlocked, string merchReference, MerchandiseItemInfoPanel infoPanel,
                               bool _displayOnly, bool preferBig) {

        // SD devices never load big sprites, whatever the caller asked for.
        if(preferBig && Dimensions.preferSD)
        {
            preferBig = false;
        }

        // Scales are reset to one so that scaling applied by EmbiggenSprite on an earlier init
        // does not build up across calls.
        if (bottomRenderer != null) {
            bottomRenderer.transform.localScale = Vector3.one;
            bottomRenderer.gameObject.SetActive(false);
        }
        if (topRenderer != null) {
            topRenderer.transform.localScale = Vector3.one;
            topRenderer.gameObject.SetActive(false);
        }
        if (detailRenderer != null) {
            detailRenderer.transform.localScale = Vector3.one;
            detailRenderer.gameObject.SetActive(false);
        }
        
        if (fixtureCharacter != null) {
            fixtureCharacter.init(teamData_);
        }

        teamData = teamData_;
        displayOnly = _displayOnly;
        unlocked = haveUnlocked;
        itemReference = merchReference;
        itemInfoPanel = infoPanel;

        // -1 means no big-sprite ratio has been recorded yet; the first layer that loads a big
        // sprite records its ratio, and later layers can reuse it.
        float defScaling = -1;

        // Locked items need bottomRenderer assigned, because it is used here without a null check.
        if (!haveUnlocked) {
            bottomRenderer.sprite = blankSprite;
            if (preferBig) {
                EmbiggenSprite(bottomRenderer, ref defScaling);
            }
            bottomRenderer.gameObject.SetActive(true);
            if (topRenderer != null) {
                topRenderer.gameObject.SetActive(false);
            }
            if (detailRenderer != null) {
                detailRenderer.gameObject.SetActive(false);
            }
            if (teamText != null) {
                teamText.Text = string.Empty;
                teamText.gameObject.SetActive(false);
            }
        }
        else {
            if (showBottomWhenUnlocked && bottomSprite != null) {
                bottomRenderer.sprite = bottomSprite;
                if (preferBig) {
                    EmbiggenSprite(bottomRenderer, ref defScaling);
                }
                bottomRenderer.gameObject.SetActive(true);
            }
            else {
                bottomRenderer.gameObject.SetActive(false);
            }
            if (teamText != null) {
                teamText.gameObject.SetActive(true);
                teamText.Text = teamData.name.ToUpper();
            }
            // For fan-coloured items topRenderer must be assigned; the team text takes the team's
            // secondary colour from its hex string.
            if (!notFanColoured) {
                topRenderer.sprite = topSprite;
                if (preferBig) {
                    EmbiggenSprite(topRenderer, ref defScaling);
                }
                topRenderer.gameObject.SetActive(true);
                if (teamText != null) {
                    teamText.Color = StickUtil.hexToColor(teamData.secondaryColour);
                }
            }
            if (detailRenderer != null && detailSprite != null) {
                detailRenderer.sprite = detailSprite;
                if (preferBig) {
                    EmbiggenSprite(detailRenderer, ref defScaling);
                }
                detailRenderer.gameObject.SetActive(true);
            }
        }

        // Only clickable items subscribe to the button.
        if (!displayOnly) {
            merchButton.click += onMerchButtonClick;
        }

        // All of the work above has already run synchronously inside StartCoroutine, and this
        // yield just ends the coroutine a frame later.
        yield return null;
    }

    /// <summary>
    /// The ratio is small texture width divided by big texture width. For example, 256 over 512
    /// gives 0.5, which shrinks the transform to make up for the larger sprite. If a layer gives a
    /// ratio above 1 after one has been recorded, it uses the recorded ratio instead; otherwise its
    /// own ratio replaces the record.
    /// </summary>
    void EmbiggenSprite(SpriteRenderer sr, ref float defaultScaling) {

        if (Dimensions.useSD || Dimensions.preferSD) {
            return;
        }

        // The big sprite is found by name, for example "shirt" becomes "Merchandise/big_shirt". If
        // it is missing, a warning is logged and the sprite and scale stay as they were.
        var origName = sr.sprite.name;
        var bigName = "Merchandise/big_" + origName;
        var bigSprite = Resources.Load<Sprite>(bigName);
        if (bigSprite == null) {
            Debug.LogWarning("EmbiggenSprite Failed to load " + bigName);
            return;
        }
        var scaling = (float) sr.sprite.texture.width / bigSprite.texture.width;
        // prevent scaling!
        if (defaultScaling != -1 && scaling > 1) {
         scaling = defaultScaling;   
        }
        else {
            defaultScaling = scaling;
        }
        sr.sprite = bigSprite;
        sr.transform.ScaleXYFactor(scaling);
    }
    
    void onMerchButtonClick() {
        if (!displayOnly && itemInfoPanel != null) {
            itemInfoPanel.gameObject.SetActive(true);
            itemInfoPanel.init(this);
        }
    }
}
