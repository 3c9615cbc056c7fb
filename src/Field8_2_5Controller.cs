/*
 * Prepares a room that ignores all triggers. Once the scene is active and the player reference is
 * set, ConstraintMoveY is turned on, and the ad banner appears after the scene load animation.
 */
using System.Collections;
using Brimelin.Base;
using Brimelin.Enum;
using Brimelin.Manager;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Field8_2_5Controller : BaseFieldMonoBehaviour
{
    private Coroutine coroutine = null;

    private void Start()
    {
        if (coroutine == null)
        {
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
        // Waits a frame at a time until this object's scene is the active one, then until Player
        // is set, so the flag is never set on a null player.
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
