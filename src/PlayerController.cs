/*
 * Drives the player. Swipe input sets a walk direction applied each frame. A tap either acts on
 * the tap-target trigger the player stands in or starts a jump. Field calls can start and end a
 * fall. Hand lever and charm progress is kept in DataManager and advanced by taps, some steps
 * after a short delay through NextAction. Field methods named by string do the field-side work via
 * MainSceneController.OnFieldMethod. The static animation and position state carries the falling
 * state and entry side from one field to the next.
 */
using System;
using System.Collections;
using Brimelin.Controller;
using Brimelin.Enum;
using Brimelin.Manager;
using UnityEngine;

/// <summary>
/// Player: walks by swipe, jumps or acts on a tap target by tap, falls, carries the hand lever and
/// the charm, and dies when the enemy catches it. Registers itself as the main scene's player.
/// </summary>
public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Static, so FALLING is carried into the next field; every other state starts at IDLE.
    /// </summary>
    public static PlayereAnimationEnum CurrentPlayerAnimType;
    /// <summary>
    /// The start position in the next field, set by the field switcher.
    /// </summary>
    public static PlayerPositionEnum CurrentPositionType;

    /// <summary>
    /// How long picking up, setting and lighting take before the next state.
    /// </summary>
    private const float ACTION_SECOND = 0.5f;
    /// <summary>
    /// Total jump time; the height follows a parabola over this span.
    /// </summary>
    private const float JUMP_SECOND = 0.5f;

    [SerializeField] private float WalkSpeed = 5f;
    [SerializeField] private float JumpHeight = 1.5f;
    [SerializeField] private GameObject LampGO;
    [SerializeField] private GameObject NoticeGO;
    [SerializeField] private GameObject HandLeverGO;

    private Vector3 m_MoveDirection;
    private float m_FallingSpeed;
    /// <summary>
    /// The tap-type trigger the player has entered. It is set on enter, cleared only on leaving
    /// that same object, and read by OnTapAction.
    /// </summary>
    private FieldEventTrigger m_TapTarget;
    /// <summary>
    /// The carried charm copy, set only by CarryOfuda.
    /// </summary>
    private GameObject m_OfudaGO;

    public bool IsTouchControllEnabled { get; set; }
    /// <summary>
    /// When true, swipe input loses its vertical part, so the player walks only along x.
    /// </summary>
    public bool ConstraintMoveY { get; set; }

    private void Awake()
    {
        // The newest player replaces the old one in MainSceneData; FieldEventTrigger and the enemy
        // react only to the registered one.
        GameManager.MainSceneData.PlayerCtrl = this;
        if (CurrentPlayerAnimType != PlayereAnimationEnum.FALLING)
        {
            CurrentPlayerAnimType = PlayereAnimationEnum.IDLE;
        }
    }

    private void Start()
    {
        // The lever shows in the hand only while it is being picked up or carried.
        HandLeverGO.SetActive(DataManager.CurrentHandLeverStatusType == HandLeverStatusEnum.PICKUPING || DataManager.CurrentHandLeverStatusType == HandLeverStatusEnum.PICKUPED);
        // A charm picked up in an earlier field is carried on, and a burning one keeps burning.
        if (DataManager.CurrentOfudaStatusType >= OfudaStatusEnum.PICKUPING)
        {
            CarryOfuda();
            if (DataManager.CurrentOfudaStatusType == OfudaStatusEnum.BURNING)
            {
                m_OfudaGO.GetComponent<OfudaController>().OnStartBurning();
            }
        }
    }

    private void Update()
    {
        // The notice bubble is hidden whenever no tap target is held, checked every frame.
        if (m_TapTarget == null)
        {
            NoticeGO.SetActive(false);
        }
        switch (CurrentPlayerAnimType)
        {
            case PlayereAnimationEnum.FALLING:
                // Falling ignores touch control and moves at the speed given to
                // OnStartFallingPlayer.
                transform.position += Vector3.down * m_FallingSpeed * Time.deltaTime;
                break;
            case PlayereAnimationEnum.DEAD:
                break;
            default:
                if (IsTouchControllEnabled)
                {
                    // Walking also applies during JUMP, so the player can steer in the air.
                    transform.position += m_MoveDirection * WalkSpeed * Time.deltaTime;
                }
                break;
        }
    }

    public void OnAddMoveNormalizedDistance(Vector3 direction)
    {
        // Swipes are ignored while touch control is off, such as before the load animation ends or
        // after death.
        if (!IsTouchControllEnabled) return;
        if (ConstraintMoveY)
        {
            direction.y = 0f;
        }
        m_MoveDirection = direction;
        // The first walk hides the walking how-to text.
        if (direction != Vector3.zero && !DataManager.IsHowToWalkShowed)
        {
            DataManager.IsHowToWalkShowed = true;
            GameManager.MainSceneData.CanvasCtrl.OnHideHowToText();
        }
    }

    public void OnAddMoveEnd()
    {
        m_MoveDirection = Vector3.zero;
    }

    /// <summary>
    /// Inside a tap target the tap acts on it; otherwise, or when it has nothing to do, the player
    /// jumps unless already in the air.
    /// </summary>
    public void OnTapAction()
    {
        if (!IsTouchControllEnabled) return;
        // OnTapTarget returns false when the target has nothing to do in the current state, so the
        // tap falls through to a jump.
        if (m_TapTarget != null && OnTapTarget(m_TapTarget.TriggerEventType, m_TapTarget.gameObject)) return;
        if (CurrentPlayerAnimType == PlayereAnimationEnum.IDLE)
        {
            // Jumps start only from IDLE, so there is no double jump and no jump while falling or
            // dead.
            StartCoroutine(Jump());
        }
    }

    private bool OnTapTarget(TriggerEventEnum targetType, GameObject targetGO)
    {
        MainSceneController scene = GameManager.MainSceneData.SceneCtrl;
        switch (targetType)
        {
            case TriggerEventEnum.TAP_ACTION:
                // A field without a public OnTapAction makes this false, and the tap becomes a
                // jump.
                return scene.OnFieldMethod("OnTapAction", targetGO);
            case TriggerEventEnum.HAND_LEVER:
                if (DataManager.CurrentHandLeverStatusType != HandLeverStatusEnum.NONE) return false;
                // The lever on the field is destroyed and the hand copy shown; PICKUPED follows
                // after ACTION_SECOND.
                Destroy(targetGO);
                DataManager.CurrentHandLeverStatusType = HandLeverStatusEnum.PICKUPING;
                HandLeverGO.SetActive(true);
                StartCoroutine(NextAction(() => DataManager.CurrentHandLeverStatusType = HandLeverStatusEnum.PICKUPED));
                return true;
            case TriggerEventEnum.HAND_LEVER_SET:
                switch (DataManager.CurrentHandLeverStatusType)
                {
                    // Setting needs a lever that is fully picked up; in any other state the tap
                    // becomes a jump.
                    case HandLeverStatusEnum.PICKUPED:
                        HandLeverGO.SetActive(false);
                        DataManager.CurrentHandLeverStatusType = HandLeverStatusEnum.SETING;
                        scene.OnFieldMethod("OnSetHandLever");
                        StartCoroutine(NextAction(() => DataManager.CurrentHandLeverStatusType = HandLeverStatusEnum.SET_TOP));
                        return true;
                    case HandLeverStatusEnum.SET_TOP:
                    case HandLeverStatusEnum.SET_DOWN:
                        // Example: SET_TOP becomes SWITCHING_DOWN, and OnAnimationHandLeverDownCmp
                        // later sets SET_DOWN (and the reverse). A tap during a SWITCHING state
                        // returns false.
                        DataManager.CurrentHandLeverStatusType = DataManager.CurrentHandLeverStatusType == HandLeverStatusEnum.SET_TOP
                            ? HandLeverStatusEnum.SWITCHING_DOWN : HandLeverStatusEnum.SWITCHING_TOP;
                        // The method name is matched exactly as spelled, so the field must use the
                        // same spelling to be reached.
                        scene.OnFieldMethod("OnHandLeverSwtich");
                        return true;
                }
                return false;
            case TriggerEventEnum.OFUDA:
                switch (DataManager.CurrentOfudaStatusType)
                {
                    case OfudaStatusEnum.NONE:
                        // PEELOFFED is saved by the field when the peel-off clip ends.
                        DataManager.CurrentOfudaStatusType = OfudaStatusEnum.PEELOFFING;
                        scene.OnFieldMethod("OfudaPeeloff");
                        return true;
                    case OfudaStatusEnum.PEELOFFED:
                        DataManager.CurrentOfudaStatusType = OfudaStatusEnum.PICKUPING;
                        scene.OnFieldMethod("OnOfudaPickUp");
                        // The carried copy is made at once, while PICKUPED is saved after
                        // ACTION_SECOND; in a later field, Start rebuilds the copy because
                        // PICKUPING already counts as carried.
                        CarryOfuda();
                        StartCoroutine(NextAction(() => DataManager.CurrentOfudaStatusType = OfudaStatusEnum.PICKUPED));
                        return true;
                }
                return false;
            case TriggerEventEnum.FIRE:
                // Only a fully picked-up, unlit charm can be lit; the enemy already treats
                // TAKE_FIRE as lit.
                if (DataManager.CurrentOfudaStatusType != OfudaStatusEnum.PICKUPED) return false;
                DataManager.CurrentOfudaStatusType = OfudaStatusEnum.TAKE_FIRE;
                StartCoroutine(NextAction(() =>
                {
                    DataManager.CurrentOfudaStatusType = OfudaStatusEnum.BURNING;
                    DataManager.IsOfudaBurninged = true;
                    // Relies on the carried copy from CarryOfuda having an OfudaController.
                    m_OfudaGO.GetComponent<OfudaController>().OnStartBurning();
                }));
                return true;
        }
        return false;
    }

    /// <summary>
    /// A coroutine ends with the player's object, so a step still pending when the player is
    /// destroyed does not run.
    /// </summary>
    private IEnumerator NextAction(Action next)
    {
        yield return new WaitForSeconds(ACTION_SECOND);
        next();
    }

    private IEnumerator Jump()
    {
        CurrentPlayerAnimType = PlayereAnimationEnum.JUMP;
        if (!DataManager.IsHowToWalkJumped)
        {
            DataManager.IsHowToWalkJumped = true;
            GameManager.MainSceneData.CanvasCtrl.OnHideHowToText();
        }
        float baseY = transform.position.y;
        // The loop also ends if something else changes the state mid-jump, such as
        // OnStartFallingPlayer or OnDead.
        for (float t = 0f; t < JUMP_SECOND && CurrentPlayerAnimType == PlayereAnimationEnum.JUMP; t += Time.deltaTime)
        {
            float ratio = t / JUMP_SECOND;
            // Height is JumpHeight·4·r·(1−r): 0 at r=0, a peak of JumpHeight at r=0.5, and 0 again
            // at r=1. With JumpHeight 1.5 and t 0.125, r is 0.25 and the height is 1.5·4·0.25·0.75
            // = 1.125 above baseY.
            transform.position = new Vector3(transform.position.x, baseY + JumpHeight * 4f * ratio * (1f - ratio), transform.position.z);
            yield return null;
        }
        // The landing snaps back to baseY only if the jump was not interrupted; a fall keeps its
        // current height.
        if (CurrentPlayerAnimType == PlayereAnimationEnum.JUMP)
        {
            transform.position = new Vector3(transform.position.x, baseY, transform.position.z);
            CurrentPlayerAnimType = PlayereAnimationEnum.IDLE;
        }
    }

    /// <summary>
    /// The carried charm is a copy of the "ofuda" prefab on the player, no longer a tap target.
    /// </summary>
    private void CarryOfuda()
    {
        m_OfudaGO = Instantiate(LoadManager.OnGetPrefab(PrefabEnum.OBJECT, "ofuda"), transform.position, Quaternion.identity);
        m_OfudaGO.transform.SetParent(transform, true);
        m_OfudaGO.GetComponent<Collider2D>().enabled = false;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        FieldEventTrigger trigger = other.GetComponent<FieldEventTrigger>();
        // Only the registered player reacts, and only trigger types at or after TAP_ACTION become
        // the tap target.
        if (GameManager.MainSceneData.PlayerCtrl != this || trigger == null || trigger.TriggerEventType < TriggerEventEnum.TAP_ACTION) return;
        // Entering a second tap trigger replaces the first; leaving the first afterwards then
        // leaves the second in place.
        m_TapTarget = trigger;
        // A field with OnPopupPlayerNotice decides whether the notice shows.
        if (!GameManager.MainSceneData.SceneCtrl.OnFieldMethod("OnPopupPlayerNotice", trigger.gameObject, (Action)OnShowNotice))
        {
            // The field receives the trigger object and OnShowNotice as an Action, so it can show
            // the notice later or not at all; without that method, the notice shows at once.
            OnShowNotice();
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (m_TapTarget != null && other.gameObject == m_TapTarget.gameObject)
        {
            m_TapTarget = null;
        }
    }

    private void OnShowNotice()
    {
        NoticeGO.SetActive(true);
    }

    /// <summary>
    /// FALLING is static, so it survives into the next main scene, where MainSceneController may
    /// spawn the falling field first.
    /// </summary>
    public void OnStartFallingPlayer(float speed)
    {
        CurrentPlayerAnimType = PlayereAnimationEnum.FALLING;
        m_FallingSpeed = speed;
    }

    public void OnEndFallingPlayer()
    {
        CurrentPlayerAnimType = PlayereAnimationEnum.IDLE;
        m_FallingSpeed = 0f;
    }

    /// <summary>
    /// Turns touch control off; OnSceneLoadAnimationAfter turns it back on.
    /// </summary>
    public void OnSceneLoadBefore()
    {
        IsTouchControllEnabled = false;
    }

    public void OnSceneLoadAnimationAfter()
    {
        IsTouchControllEnabled = true;
    }

    public void OnSwitchLamp(bool isOn)
    {
        LampGO.SetActive(isOn);
    }

    /// <summary>
    /// Ends a SWITCHING_TOP step; until then, a tap on the lever set point falls through to a jump.
    /// </summary>
    public void OnAnimationHandLeverUpCmp()
    {
        DataManager.CurrentHandLeverStatusType = HandLeverStatusEnum.SET_TOP;
    }

    public void OnAnimationHandLeverDownCmp()
    {
        DataManager.CurrentHandLeverStatusType = HandLeverStatusEnum.SET_DOWN;
    }

    /// <summary>
    /// Called by the enemy: counts the death and returns to the title.
    /// </summary>
    public void OnDead()
    {
        // Guard so a second catch during the same death neither counts again nor starts another
        // switch.
        if (CurrentPlayerAnimType == PlayereAnimationEnum.DEAD) return;
        CurrentPlayerAnimType = PlayereAnimationEnum.DEAD;
        IsTouchControllEnabled = false;
        DataManager.CurrentDeadCount += 1;
        SoundManager.I.OnPlay(SoundEnum.DEAD);
        GameManager.OnSwitchEvent(GameEventEnum.TITLE, SceneSwitchAnimationEnum.FADE_SLOWLY);
    }
}
