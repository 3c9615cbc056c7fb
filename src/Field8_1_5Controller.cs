/*
 * Sets up a room with no trigger behaviour. After its scene becomes active and the player exists,
 * it sets the player's ConstraintMoveY, and it shows the ad banner once the scene load animation
 * finishes.
 */
using System.Collections;
using Brimelin.Base;
using Brimelin.Enum;
using Brimelin.Manager;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Field8_1_5Controller : BaseFieldMonoBehaviour
{
    private Coroutine coroutine = null;

    private void Start()
    {
        if (coroutine == null)
        {
            // Starts the setup only when no handle is stored; the coroutine clears the handle once
            // its waits are over.
            coroutine = StartCoroutine(InitStartCoroutine());
        }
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
