/*
 * Sets up a room the player may reach mid-fall. After the scene is active and the player exists,
 * it sets ConstraintMoveY and, if the player is falling, resumes the fall at speed 12. A
 * FALLING_END trigger ends the fall only in the FALLING state, and the ad banner is shown once the
 * scene load animation finishes.
 */
using System.Collections;
using Brimelin.Base;
using Brimelin.Enum;
using Brimelin.Manager;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Field8_1Controller : BaseFieldMonoBehaviour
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
            case TriggerEventEnum.FALLING_END :
            {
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
        // Both waits yield one frame per check, so Player is non-null when the coroutine goes on.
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
            Player.OnStartFallingPlayer(12f);
        }
    }
}
