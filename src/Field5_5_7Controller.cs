/*
 * Sets up a room the player may enter mid-fall. Once the scene is active and the player exists, it
 * sets the player's ConstraintMoveY and, if the player is falling, restarts the fall at speed 12.
 * A FALLING_END trigger ends the fall, and the ad banner is shown after the scene load animation.
 */
using System.Collections;
using Brimelin.Base;
using Brimelin.Enum;
using Brimelin.Manager;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Field5_5_7Controller : BaseFieldMonoBehaviour
{
    private Coroutine coroutine = null;

    private void Start()
    {
        if (coroutine == null)
        {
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
        switch (eventTriggerType)
        {
            case TriggerEventEnum.FALLING_END:
                {
                    // Ends the fall only while the player is in the FALLING state, so entering the
                    // end trigger while standing does nothing.
                    if (PlayerController.CurrentPlayerAnimType == PlayereAnimationEnum.FALLING)
                    {
                        Player.OnEndFallingPlayer();
                    }
                }
                break;
        }
    }

    public override void OnTriggerEventStay(TriggerEventEnum eventTriggerType, GameObject triggerGO)
    {

    }

    public override void OnTriggerEventExit(TriggerEventEnum eventTriggerType, GameObject triggerGO)
    {
    }

    private IEnumerator InitStartCoroutine()
    {
        // Waits until this object's scene is the active scene and then until the inherited Player
        // reference is set, checking once per frame.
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

        // 입장조건
        if (PlayerController.CurrentPlayerAnimType == PlayereAnimationEnum.FALLING)
        {
            Player.OnStartFallingPlayer(12);
        }
    }
}
