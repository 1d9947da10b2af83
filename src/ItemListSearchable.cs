/*
 * Shows a searchable fan-team list with a change-team confirmation flow. Each searchTeams call
 * destroys the previous rows and scroll pane, then builds a new TopScroll with one FanTeamListItem
 * per result; the player's saved team is flagged. While the list scrolls, onItemChanged turns row
 * colliders on only between the up and down mask transforms. Picking a team when one is already
 * saved tweens the controlling menu out and slides in a yes/no overlay. Yes confirms through
 * onChangeTeamConfirm; no slides the overlay away and brings the menu back. setMaster must be
 * called before any search, help or selection, because all of these use controllingMenu.
 */
using System;
using System.Collections;
using System.Resources;

using UnityEngine;

public class ItemListSearchable : MonoBehaviour
{
    /// <summary>
    /// This offset is subtracted from both the y and the height of the content rect in initScroll.
    /// </summary>
    const float LIST_Y_START = 113f;

    public Action<FanTeamData> onClick;
    public Action<FanTeamData> onChangeTeamConfirm;
    public TextMesh title;
    public GameObject warningHolder;
    public TextMesh warningText;
    public GameObject loadingAni;
    public GameObject helpHolder;
    public CCText helpText;

    [HideInInspector]
    public FanTeamData currentlySelectedTeam;

    FanTeamData[] teamData;
    FanTeamListItem[] teamListItems;

    TopScroll scrollPane;

    GameObject scrollPaneHolder;

    FanChallengeSelectFanTeamMenu controllingMenu;

    WarningYesNoOverlay changeTeamWarningOverlay;

    Vector3 changeTeamWarningPos;

    float sizey = 130;
    int boxSizeY = 875;
    float width = 2048;

    /// <summary>
    /// A value of -1 means no item has been reported since the scroll was built, so the next change
    /// counts as START.
    /// </summary>
    int lastIndex = -1;

    Rect contentRect;
    Rect draggableRect;

    public Transform upMask;
    public Transform downMask;


    /// <summary>
    /// The list starts with the loading animation showing. initTeams turns it off.
    /// </summary>
    void Awake()
    {
        warningHolder.SetActive(false);
        helpHolder.SetActive(false);
        loadingAni.SetActive(true);
    }

    public void initTeams(FanTeamData[] teamData)
    {
        // This only clears the selection and stores the data. Rows are built later, by
        // searchTeams.
        currentlySelectedTeam = null;

        title.text = StringsStore.retrieve(StringIds.selectFanTeamTitle);

        this.teamData = teamData;

        if (loadingAni.activeSelf)
        {
            loadingAni.SetActive(false);
        }
    }

    public void searchTeams(FanTeamData[] teamData)
    {
        controllingMenu.hideEmptySearchFieldLabel();

        if (warningHolder.activeSelf)
        {
            warningHolder.SetActive(false);
        }

        if (helpHolder.activeSelf)
        {
            helpHolder.SetActive(false);
        }

        // The old rows are destroyed before teamData is replaced. Because removeTeams nulls
        // teamListItems, the clean-up branch inside initScroll is skipped on this path.
        removeTeams();

        this.teamData = teamData;

        removeScroll();
        initScroll();

        showTeams();
    }

    public void showHelp()
    {
        controllingMenu.showEmptySearchFieldLabel();
        helpHolder.SetActive(true);
        helpText.Text = StringsStore.retrieve(StringIds.fcTeamSelectHelp);
        // If the localised help string is empty, a built-in English text is shown instead.
        if (helpText.Text.Length == 0)
        {
            helpText.Text = "Start entering your favourite team's name,, and a list of relevant cities will appear here.";
        }
    }

    public void showEmptyWarning()
    {
        warningHolder.SetActive(true);
        warningText.text = StringsStore.retrieve(StringIds.fcNoTeamFound);
    }

    public void showConnectionWarning()
    {
        warningHolder.SetActive(true);
        warningText.text = StringsStore.retrieve("Check your internet connection");
    }

    public void setMaster(FanChallengeSelectFanTeamMenu masterMenu)
    {
        controllingMenu = masterMenu;
    }

    void removeTeams()
    {
        if (teamListItems != null)
        {
            foreach (FanTeamListItem item in teamListItems)
            {
                if (item != null)
                {
                    Destroy(item.gameObject);
                }
            }

            teamListItems = null;
        }
    }

    void removeScroll()
    {
        if (scrollPane != null)
        {
            // Destroying the scroll's GameObject also destroys the rows parented under it.
            Destroy(scrollPane.gameObject);
        }
    }

    void showTeams()
    {
        teamListItems = new FanTeamListItem[teamData.Length];

        // The saved team name and each team's name are both upper-cased, so the match ignores
        // case. When no team is saved, fanTeamName stays null and no row is flagged.
        string fanTeamName = SettingsStore.retrieveSetting<string>(SettingsIds.fcPlayerTeam);

        if (fanTeamName != null)
        {
            fanTeamName = fanTeamName.ToUpper();
        }

        for (int i = 0; i < teamData.Length; ++i)
        {
            FanTeamListItem item = MenuManager.instance.instantiateFanTeamListItem();
            item.init(teamData[i], this, teamData[i].name.ToUpper() == fanTeamName);
            item.transform.parent = scrollPane.transform;
            // Rows are placed downward from y 0 at 130-unit steps (0, -130, -260, and so on),
            // shifted to x -400.
            item.transform.localPosition = new Vector3(-400, i * (sizey * -1f), -.5f);

            teamListItems[i] = item;
        }

        scrollPane.scrollToItemInstantly(0);
    }

    void initScroll()
    {
        if (teamListItems != null)
        {
            removeTeams();
            removeScroll();
        }

        // one for each team, plus extra space at the end
        float adjustedHeight = teamData.Length + 1.25f;

        contentRect = new Rect(-width * .5f, -sizey * adjustedHeight - LIST_Y_START, width, sizey * adjustedHeight - LIST_Y_START);
        draggableRect = new Rect(-width * .5f, -boxSizeY * .5f, width, boxSizeY);

        scrollPane = new GameObject("scroll").AddComponent<TopScroll>();
        scrollPane.transform.parent = transform;

        scrollPane.init(scrollPane.gameObject, contentRect, draggableRect, TopScroll.Direction.Y, sizey);

        scrollPane.itemChanged += onItemChanged;
        // Resetting this makes the first change on a new pane use the START limits.
        lastIndex = -1;
    }

    private enum EDirectionMoved
    {
        UP,
        DOWN,
        START
    };

    /// <summary>
    /// Works out the scroll direction by comparing index with lastIndex: lower is DOWN, higher is
    /// UP, and the first report is START. It then widens the window between the masks by an amount
    /// set for each direction. The top limit is the upMask y minus its y scale, plus the addition;
    /// the bottom limit is the downMask y plus its addition. Every row whose world y falls outside
    /// that window has its button collider turned off, and every row inside has it turned on.
    /// </summary>
    void onItemChanged(int index)
    {
        EDirectionMoved dirMoved = EDirectionMoved.START;

        if (teamData.Length == 0)
        {
            return;
        }

        // An index past the end leaves lastIndex unchanged and keeps the direction as START.
        if (index < teamData.Length) // edge-cast: onChange called erroneously at the end of the list
        {
            if (lastIndex != -1)
            {
                if (index < lastIndex)
                {
                    dirMoved = EDirectionMoved.DOWN;
                }
                else if (index > lastIndex)
                {
                    dirMoved = EDirectionMoved.UP;
                }
            }

            lastIndex = index;
        }

        float additionToTopLimit = 0f;
        float additionToBottomLimit = 0f;

        switch(dirMoved)
        {
            case EDirectionMoved.DOWN:
                additionToBottomLimit = 500f;
                additionToTopLimit = 300;
                break;

            case EDirectionMoved.UP:
                additionToBottomLimit = 400;
                additionToTopLimit = sizey;
                break;

            case EDirectionMoved.START:
                additionToBottomLimit = 0;
                additionToTopLimit = sizey;
                break;
        }

        float topLimitY = upMask.localPosition.y - upMask.localScale.y + additionToTopLimit;
        float bottomLimitY = downMask.localPosition.y + additionToBottomLimit;

        for (int whichTeam = 0; whichTeam < teamListItems.Length; ++whichTeam)
        {
            bool shouldBeOn = true;

            if (teamListItems[whichTeam].transform.position.y > topLimitY)
            {
                shouldBeOn = false;
            }
            else if (teamListItems[whichTeam].transform.position.y < bottomLimitY)
            {
                shouldBeOn = false;
            }

            // Every row is re-evaluated on each change, so rows that scroll back into the window
            // are turned on again.
            teamListItems[whichTeam].button.collider.enabled = shouldBeOn;
        }
    }

    /// <summary>
    /// A saved team name that is non-empty triggers the warning overlay. An empty or missing name
    /// confirms at once, and in that case the menu is neither tweened nor has its back button
    /// disabled.
    /// </summary>
    public void onTeamSelected(FanTeamData teamData)
    {
        currentlySelectedTeam = teamData;
        controllingMenu.hideKeyboard();

        bool hasExistingTeamSelected = false;
        string existingTeamName = SettingsStore.retrieveSetting<string>(SettingsIds.fcPlayerTeam);
        if (existingTeamName != null && existingTeamName.Length > 0)
        {
            hasExistingTeamSelected = true;
        }

        if (hasExistingTeamSelected)
        {
            showChangeTeamWarning();
        }
        else
        {
            confirmChangeTeam();
        }
    }

    void showChangeTeamWarning()
    {
        StartCoroutine(showChangeTeamWarningCR());
    }

    /// <summary>
    /// The back button is disabled first. The overlay prefab is then loaded and its spawn position
    /// recorded as the slide-in target. The overlay is moved to the left X position, the
    /// controlling menu tweens out, and only after that finishes does the overlay slide back to the
    /// recorded spot.
    /// </summary>
    IEnumerator showChangeTeamWarningCR()
    {
        if (currentlySelectedTeam != null)
        {
            controllingMenu.disableBackButton();

            changeTeamWarningOverlay = (Instantiate(Resources.Load<GameObject>("Prefabs/Items/HD/WarningYesNoOverlay")) as GameObject).GetComponent<WarningYesNoOverlay>();

            changeTeamWarningOverlay.init(StringsStore.retrieve(StringIds.fcChangeTeamWarning), false);
            changeTeamWarningOverlay.onYesButtonClicked += closeWarningAndConfirmChangeTeam;
            changeTeamWarningOverlay.onNoButtonClicked += cancelChangeTeam;

            changeTeamWarningPos = changeTeamWarningOverlay.transform.position;
            changeTeamWarningOverlay.transform.position = TweenHelper.getTargetPosition(changeTeamWarningOverlay.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);

            yield return StartCoroutine(controllingMenu.tweenOut());
            yield return StartCoroutine(tweenInChangeTeamWarning());
        }
        else
        {
            Debug.LogWarning("Should have a selected team at this point");
        }

        yield return null;
    }

    void closeWarningAndConfirmChangeTeam()
    {
        StartCoroutine(closeWarningAndConfirmChangeTeamCR());
    }

    IEnumerator closeWarningAndConfirmChangeTeamCR()
    {
        // The handlers are removed before the tween-out, so a repeated tap during the animation
        // cannot start this sequence again.
        changeTeamWarningOverlay.onYesButtonClicked -= closeWarningAndConfirmChangeTeam;
        changeTeamWarningOverlay.onNoButtonClicked -= cancelChangeTeam;

        yield return StartCoroutine(tweenOutChangeTeamWarning());

        Destroy(changeTeamWarningOverlay.gameObject);
        changeTeamWarningOverlay = null;

        // On this path the controlling menu is not tweened back in. Only the back button is
        // re-enabled before the confirm callback runs.
        controllingMenu.enableBackButton();

        confirmChangeTeam();
    }

    public void confirmChangeTeam()
    {
        // The callback fires only when both a listener and a selected team are present. Otherwise
        // nothing happens.
        if (onChangeTeamConfirm != null)
        {
            if (currentlySelectedTeam != null)
            {
                onChangeTeamConfirm.Invoke(currentlySelectedTeam);
            }
        }
    }

    public void cancelChangeTeam()
    {
        changeTeamWarningOverlay.onYesButtonClicked -= closeWarningAndConfirmChangeTeam;
        changeTeamWarningOverlay.onNoButtonClicked -= cancelChangeTeam;

        StartCoroutine(cancelChangeTeamCR());
    }

    /// <summary>
    /// The order matters: the overlay slides out, then the menu slides in, and only after both does
    /// the overlay get destroyed and the back button come back.
    /// </summary>
    public IEnumerator cancelChangeTeamCR()
    {
        yield return StartCoroutine(tweenOutChangeTeamWarning());

        yield return StartCoroutine(controllingMenu.tweenIn());

        Destroy(changeTeamWarningOverlay.gameObject);
        changeTeamWarningOverlay = null;

        controllingMenu.enableBackButton();
    }

    protected GoTween createPosTween(Transform targetObject, Vector3 targetPos)
    {
        // In GoKit, position(target, false) tweens to an absolute position rather than a relative
        // offset, using the shared tween time and ease.
        return new GoTween(targetObject, TweenHelper.TWEEN_TIME, new GoTweenConfig().setEaseType(TweenHelper.EASE_TYPE).position(targetPos, false));
    }

    public IEnumerator tweenInChangeTeamWarning()
    {
        if (changeTeamWarningOverlay != null)
        {
            GoTweenFlow flow = new GoTweenFlow();
            flow.insert(0, createPosTween(changeTeamWarningOverlay.transform, changeTeamWarningPos));

            flow.play();

            // The tween is polled once per frame until it completes, so callers that yield on this
            // coroutine wait for the whole animation.
            while (flow.state != GoTweenState.Complete)
            {
                yield return null;
            }

            flow.destroy();
        }
    }

    public IEnumerator tweenOutChangeTeamWarning()
    {
        if (changeTeamWarningOverlay != null)
        {
            GoTweenFlow flow = new GoTweenFlow();
            // The slide-out target is the left X position, worked out from wherever the overlay is
            // now.
            flow.insert(0, createPosTween(changeTeamWarningOverlay.transform, TweenHelper.getTargetPosition(changeTeamWarningOverlay.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));

            flow.play();

            while (flow.state != GoTweenState.Complete)
            {
                yield return null;
            }

            flow.destroy();
        }
    }
}
