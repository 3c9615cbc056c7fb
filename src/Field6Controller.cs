/*
 * Runs a hand puzzle: the hands in HandList must be raised by tapping them in the order of their
 * No values, and once all are raised the floor drops away. All hands start raised. They are
 * lowered when the player lands from a fall or, when entering on foot, after the switch animation
 * ends. Each correct tap raises that hand over one second, and a wrong tap lowers every raised
 * hand and restarts the order. HandTopPositionCount tracks the raised hands; at seven the trap is
 * complete, Update stops moving hands, and the next FALLING_START opens the floor.
 */
using System;
using System.Collections;
using Brimelin.Base;
using Brimelin.Class;
using Brimelin.Enum;
using Brimelin.Manager;
using Brimelin.Tool;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Field6Controller : BaseFieldMonoBehaviour
{

    [SerializeField]
    private Transform FallingBottomTF;
    [SerializeField]
    private Transform FallingTopTF;

    [SerializeField]
    private Field6HandClass[] HandList;
    [SerializeField]
    private AnimationCurve HandAnimCurve;

    private Coroutine coroutine = null;
    private bool IsMoveDownUpdate = false;
    /// <summary>
    /// Number of hands at their raised position; Start sets it to HandList.Length, and it changes
    /// by one as each hand finishes rising or lowering.
    /// </summary>
    private int HandTopPositionCount = 0;
    private bool IsFallingFloorUpdate = false;
    private bool IsCompleteHandTrap = false;
    /// <summary>
    /// No value of the hand expected next; a wrong tap resets it to zero.
    /// </summary>
    private int answerTriggerNo = 0;
    private float fallingSpeed = 10f;

    private void Start()
    {
        for (int i = 0; i < HandList.Length; i++)
        {
            // Trigger objects are matched by the name of the hand's grandparent, so each HandTF
            // needs at least two ancestors.
            HandList[i].TriggerParentStr = HandList[i].HandTF.parent.parent.name;
            HandList[i].DefaultLocalPosition = HandList[i].HandTF.localPosition;
            // Starts every hand 3 units above its default position, the same height the rise
            // movement ends at.
            HandList[i].HandTF.localPosition += Vector3.up * 3f; 
            HandList[i].IsPositionTop = true;
            HandTopPositionCount++;
        }
        
        if (coroutine == null)
        {
            coroutine = StartCoroutine(InitStartCoroutine());
        }
    }

    private void Update()
    {
        // Before the trap is complete, exactly one of the two movement updates runs each frame;
        // afterwards only the floor movement runs, once it has started.
        if (IsCompleteHandTrap == false)
        {
            if (IsMoveDownUpdate == false)
            {
                HandMoveUpUpdate();
            }
            
            if (IsMoveDownUpdate)
            {
                HandMoveDownUpdate();
            }
        }
        else
        {
            if (IsFallingFloorUpdate)
            {
                FallingUpdate();
            }
        }
    }

    public void OnTapAction(GameObject triggerEventGO)
    {
        if (triggerEventGO != null)
        {
            for (int i = 0; i < HandList.Length; i++)
            {
                // Example: with answerTriggerNo at 2, tapping the hand whose No is 2 marks it and
                // expects 3 next; tapping any other untapped hand starts lowering and expects 0
                // again.
                if (HandList[i].IsTaped == false && string.Equals(HandList[i].TriggerParentStr, triggerEventGO.name))
                {
                    if (answerTriggerNo == HandList[i].No)
                    {
                        SoundManager.I.OnPlay(SoundEnum.HAND_UP);
                        HandList[i].IsTaped = true;
                        answerTriggerNo++;
                    }
                    else
                    {
                        SoundManager.I.OnPlay(SoundEnum.HAND_DOWN);
                        IsMoveDownUpdate = true;
                        answerTriggerNo = 0;
                    }
                }
            }
        }
    }

    public void OnPopupPlayerNotice(GameObject triggerGO, Action Callback)
    {
        // Invokes the callback at most once, only while standing and only when the trigger belongs
        // to an untapped hand.
        if (PlayerController.CurrentPlayerAnimType == PlayereAnimationEnum.FALLING) 
            return;

        for (int i = 0; i < HandList.Length; i++)
        {
            if (HandList[i].IsTaped == false && string.Equals(HandList[i].TriggerParentStr, triggerGO.name))
            {
                Callback.Invoke();
                break;
            }
        }
    }

    public override void OnSceneLoadAnimationBefore()
    {
        ThirdPartyManager.OnHideAdMobBanner();
    }

    public override void OnSceneLoadAnimationAfter()
    {
    }

    public override void OnTriggerEventEnter(TriggerEventEnum eventTriggerType, GameObject triggerGO)
    {
        switch (eventTriggerType)
        {
            case TriggerEventEnum.FALLING_END:
            {
                // Landing before the trap is complete re-enables the top collider and starts
                // lowering the hands.
                if (PlayerController.CurrentPlayerAnimType == PlayereAnimationEnum.FALLING)
                {
                    if (IsCompleteHandTrap == false)
                    {
                        Player.OnEndFallingPlayer();
                        FallingTopTF.GetComponent<PolygonCollider2D>().enabled = true;
                        IsMoveDownUpdate = true;
                    }
                }
            }
            break;
            
            case TriggerEventEnum.FALLING_START:
            {
                // Opens the floor once; after that, IsFallingFloorUpdate blocks repeats.
                if (IsFallingFloorUpdate == false)
                {
                    if (IsCompleteHandTrap)
                    {
                        StartFallingFloor();
                    }
                }
            }
            break; 
            
            case TriggerEventEnum.HAND_COLLISION:
            {
                // Fires HandSway on the first child of the trigger object only when that Animator
                // is neither in that state nor transitioning, so repeated contacts do not restart
                // it.
                if (PlayerController.CurrentPlayerAnimType != PlayereAnimationEnum.FALLING)
                {
                    for (int i = 0; i < HandList.Length; i++)
                    {
                        if (HandList[i].IsTaped == false && string.Equals(HandList[i].TriggerParentStr, triggerGO.name))
                        {
                            Animator handAnim = triggerGO.transform.GetChild(0).GetComponent<Animator>();

                            if (handAnim.GetCurrentAnimatorStateInfo(0).IsName("HandSway") == false && handAnim.IsInTransition(0) == false)
                            {
                                handAnim.SetTrigger("HandSway");
                                break;
                            }                          
                        }
                    }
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
        while (SceneManager.GetActiveScene() != gameObject.scene)
        {
            yield return null;
        }

        while (Player == null)
        {
            yield return null;
        }

        // When arriving mid-fall, the top sprite is set to Utility.Alpha and its collider is
        // disabled, the fall resumes at speed 10, and after one second the sprite gains up to one
        // unit of alpha over about a second before turning white.
        if (PlayerController.CurrentPlayerAnimType == PlayereAnimationEnum.FALLING)
        {
            FallingTopTF.GetComponent<SpriteRenderer>().color = Utility.Alpha;
            FallingTopTF.GetComponent<PolygonCollider2D>().enabled = false;
            Player.OnStartFallingPlayer(10f);
            yield return new WaitForSeconds(1f);
            
            float deltaTime = 0f;
            
            while (deltaTime <= 1f)
            {
                FallingTopTF.GetComponent<SpriteRenderer>().color = Utility.Alpha + (Color.black * deltaTime);
                deltaTime += Time.deltaTime;
                yield return null;
            }

            FallingTopTF.GetComponent<SpriteRenderer>().color = Color.white;
        }
        else
        {
            // When arriving on foot, the hands start lowering only after the scene switch
            // animation has ended.
            while (SceneLoadManager.IsSwitchAnimationEnded == false)
            {
                yield return null;
            }
            
            IsMoveDownUpdate = true;
        }
        
        if (coroutine != null)
            coroutine = null;

    }

    private void HandMoveUpUpdate()
    {
        for (int i = 0; i < HandList.Length; i++)
        {
            if (HandList[i].IsTaped == true && HandList[i].IsPositionTop == false)
            {
                HandList[i].MoveDeltaTimeY += Time.deltaTime;

                // Rises over one second: the height is the curve at MoveDeltaTimeY times 3, then
                // it snaps to exactly 3 units up.
                HandList[i].HandTF.localPosition = HandList[i].DefaultLocalPosition + Vector3.up * HandAnimCurve.Evaluate(HandList[i].MoveDeltaTimeY) * 3f;

                if (HandList[i].MoveDeltaTimeY >= 1f)
                {
                    HandList[i].MoveDeltaTimeY = 0f;
                    HandList[i].IsPositionTop = true;
                    HandList[i].HandTF.localPosition = HandList[i].DefaultLocalPosition + Vector3.up * 3f;
                    HandTopPositionCount++;

                    // Compares against a fixed seven rather than HandList.Length.
                    IsCompleteHandTrap = HandTopPositionCount == 7;
                }
            }
        }
    }

    private void HandMoveDownUpdate()
    {
        for (int i = 0; i < HandList.Length; i++)
        {
            if (HandList[i].IsPositionTop == true)
            {
                HandList[i].MoveDeltaTimeY += Time.deltaTime;

                // Runs the curve backwards, from its value at 1 down to its value at 0, over one
                // second, then snaps to the default position and clears the tapped flag.
                HandList[i].HandTF.localPosition = HandList[i].DefaultLocalPosition + Vector3.up * HandAnimCurve.Evaluate(1 - HandList[i].MoveDeltaTimeY) * 3f;
                
                if (HandList[i].MoveDeltaTimeY >= 1f)
                {
                    HandList[i].IsTaped = false;
                    HandList[i].IsPositionTop = false;
                    HandList[i].MoveDeltaTimeY = 0f;
                    HandList[i].HandTF.localPosition = HandList[i].DefaultLocalPosition;
                    HandTopPositionCount--;
                }
            }
        }
        
        // Lowering mode ends once no hand is counted at the top, which hands control back to the
        // rise update.
        if (HandTopPositionCount <= 0)
        {
            IsMoveDownUpdate = false;
        }
    }

    private void FallingUpdate()
    {
        // Moves the bottom floor down by fallingSpeed units per second; nothing here stops it.
        FallingBottomTF.position += Vector3.down * Time.deltaTime * fallingSpeed;
    }

    private void StartFallingFloor()
    {
        SoundManager.I.OnPlay(SoundEnum.FLOOR_OPEN);
        IsFallingFloorUpdate = true;
        FallingBottomTF.GetComponent<BoxCollider2D>().enabled = false;
        // The player falls at 85% of the floor speed, which is 8.5 with the default of 10.
        Player.OnStartFallingPlayer(fallingSpeed * 0.85f);
    }
}
