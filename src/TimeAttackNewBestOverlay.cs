/*
 * Shows a new-best heading with a menu player in its win pose for the current match's opponent
 * team. After about three seconds of frames, it calls onComplete on every Update; init must run
 * first because the counter otherwise starts at zero.
 */
#pragma warning disable 1591
using UnityEngine;

public class TimeAttackNewBestOverlay : Overlay {
    private const float time = 3.0f;

    public System.Action onComplete;
    public MenuPlayer menuPlayer;
    public CCText newBestTitle;
    private float timeCounter;

    public void init() {
        menuPlayer.init(MatchManager.instance.currentMatch.matchConfig.opponentTeam, MenuPlayer.PoseNames.WinPose, false);
        newBestTitle.Text = StringsStore.retrieve("newBest");
        timeCounter = time;
    }

    private void Update() {
        if (timeCounter > 0) {
            timeCounter -= Time.deltaTime;
        } else {
            if (onComplete != null) {
                onComplete();
            }
        }
    }
}
