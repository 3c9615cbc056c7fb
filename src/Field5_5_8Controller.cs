/*
 * Sets up a room with no trigger behaviour. Once its scene is active and the player exists, it
 * sets the player's ConstraintMoveY, and it shows the ad banner after the scene load animation.
 */
using System.Collections;
using Brimelin.Base;
using Brimelin.Enum;
using Brimelin.Manager;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Field5_5_8Controller : BaseFieldMonoBehaviour
{
    private Coroutine coroutine = null;

    private void Start()
    {
        if (coroutine == null)
        {
            // The setup starts only when no handle is stored; the coroutine clears the handle
            // after its waits.
            coroutine = StartCoroutine(InitStartCoroutine());
        }
    }

    private void Update()
    {
    }

    public override void OnSceneLoadAnimationBefore()
    {
    }

    public override void OnSceneLoadAnimationAfter()
    {
        ThirdPartyManager.OnShowAdMobBanner();
    }

    public override void OnTriggerEventEnter(TriggerEventEnum eventTriggerType, GameObject triggerGO)
    {
    }

    public override void OnTriggerEventStay(TriggerEventEnum eventTriggerType, GameObject triggerGO)
    {
    }

    public override void OnTriggerEventExit(TriggerEventEnum eventTriggerType, GameObject triggerGO)
    {
    }

    private IEnumerator InitStartCoroutine()
    {
        // Each wait loop yields one frame per check, so Player is known to be non-null before
        // ConstraintMoveY is set.
        while (SceneManager.GetActiveScene() != gameObject.scene)
        {
            yield return null;
        }

        while (Player == null)
        {
            yield return null;
        }

        if (coroutine != null)
            coroutine = null;

        Player.ConstraintMoveY = true;
    }
}
