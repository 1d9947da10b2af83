/*
 * Outfield player that stands 10 units behind a given spot and, when the win animation starts,
 * runs toward world +z until it passes z = 0, then stops its run animation and fires onRunEnded.
 * init must run first, because it caches the transform and animator that the other methods use.
 */
using System;
using UnityEngine;

public class SoccerPlayer : MonoBehaviour
{
    /// <summary>
    /// Units per second along +z while running.
    /// </summary>
    private const float speed = 7.5f;

    public Action onRunEnded;

    private Transform cachedTransform;
    private SoccerPlayerAnimator animator;
    private PlayerBuilder playerBuilder;
    private bool isRunning;

    public void init(TeamConfig teamConfig)
    {
        isRunning = false;
        cachedTransform = transform;
        animator = GetComponent<SoccerPlayerAnimator>();
        animator.init();
        playerBuilder = GetComponent<PlayerBuilder>();
        playerBuilder.createDefender(teamConfig);
    }

    public void setPosition(Vector3 position)
    {
        // Height is forced to 0; for a spot at z = 0 the player starts at z = -10 and the run
        // takes about 1.33 seconds.
        cachedTransform.position = new Vector3(position.x, 0.0f, position.z - 10.0f);
    }

    public void playWinAnimation()
    {
        animator.run();
        isRunning = true;
    }

    public void startRun()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (isRunning)
        {
            cachedTransform.position += Vector3.forward * speed * Time.deltaTime;

            // The run ends at world z = 0 wherever it started, and onRunEnded fires once per run.
            if (cachedTransform.position.z > 0.0f)
            {
                isRunning = false;
                animator.stop();

                if (onRunEnded != null)
                {
                    onRunEnded();
                }
            }
        }
    }
}
