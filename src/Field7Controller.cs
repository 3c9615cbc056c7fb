/*
 * Runs a sliding ring puzzle. PuzzleNoList[slot] holds the piece index at each slot, and
 * PuzzleLocPosList holds the slot positions taken from the scene layout. On start the order is
 * shuffled, unless DataManager.IsFixedPuzzle is already set, in which case the right door simply
 * opens. Each tap swaps the two slots beside the tapped one. Update then tweens the pair over one
 * second and checks whether every slot holds its own piece, which sets IsFixedPuzzle and opens the
 * right door. On foot, the left door opens once DataManager.IsLastEnemyEmargenced is set.
 */
using System;
using System.Collections;
using Brimelin.Base;
using Brimelin.Enum;
using Brimelin.Manager;
using Brimelin.Tool;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Field7Controller : BaseFieldMonoBehaviour
{
    [SerializeField]
    private Transform FallingTopTF;

    [Header("Puzzle")] 
    [SerializeField]
    private Transform[] PuzzleList;
    
    [Header("Door")]
    [SerializeField]
    private Animator DoorRAnim;
    [SerializeField]
    private Animator DoorLAnim;
    
    private int[] PuzzleNoList;
    private Vector3[] PuzzleLocPosList;
    private Coroutine coroutine = null;
    private bool isPuzzleChanged = false;
    /// <summary>
    /// Slots of the pair being swapped. Both start at 0, so the first tap's snap-back just puts the
    /// piece at slot 0 where it already is.
    /// </summary>
    private int leftNo, rightNo;
    private float moveDeltaTime = 1;
    
    private void Start()
    {
        if (coroutine == null)
        {
            coroutine = StartCoroutine(InitStartCoroutine());
        }
    }

    private void Update()
    {
        if (isPuzzleChanged)
        {
            moveDeltaTime += Time.deltaTime;
            
            // Clamping to 1 lets the lerps below place both pieces exactly on their slots on the
            // last frame.
            if (moveDeltaTime > 1)
            {
                moveDeltaTime = 1;
                isPuzzleChanged = false;
                bool isCompleted = true;
                
                for (int i = 0; i < PuzzleNoList.Length; i++)
                {
                    // Solved means every slot i holds piece i, which is the order the pieces had
                    // in the scene before shuffling.
                    if (PuzzleNoList[i] != i)
                    {
                        isCompleted = false;
                        break;
                    }
                }

                if (isCompleted)
                {
                    DataManager.IsFixedPuzzle = true;
                    Player.OnSwitchLamp(false);
                    SoundManager.I.OnPlay(SoundEnum.DOOR_OPEN);
                    DoorRAnim.SetTrigger("DoorOpen");
                }
            }

            // The piece now at rightNo slides from the left slot to the right one, and the other
            // piece slides the opposite way.
            PuzzleList[PuzzleNoList[rightNo]].localPosition = Vector3.Lerp(PuzzleLocPosList[leftNo], PuzzleLocPosList[rightNo], moveDeltaTime);
            PuzzleList[PuzzleNoList[leftNo]].localPosition = Vector3.Lerp(PuzzleLocPosList[rightNo], PuzzleLocPosList[leftNo], moveDeltaTime);
        }
    }

    public void OnTapAction(GameObject triggerEventGO)
    {
        if (triggerEventGO != null)
        {
            // PuzzleNoList is only built while the puzzle is unsolved, so this guard also keeps
            // taps off an unbuilt array.
            if (DataManager.IsFixedPuzzle == false)
            {
                // The trigger name must end in a digit from 1 up, which gives the zero-based slot;
                // int.Parse throws on any other last character.
                int no = int.Parse(triggerEventGO.name.Substring((triggerEventGO.name.Length - 1), 1)) - 1;
                // Puts the last swapped pair on its slots, in case its tween is still running.
                PuzzleList[PuzzleNoList[rightNo]].localPosition = PuzzleLocPosList[rightNo];
                PuzzleList[PuzzleNoList[leftNo]].localPosition = PuzzleLocPosList[leftNo];
                // Neighbours wrap around. Example with five pieces: a name ending in "1" gives
                // slot 0, so slots 4 and 1 swap and slot 0 keeps its piece.
                leftNo = no > 0 ? no - 1 : PuzzleNoList.Length - 1;
                rightNo = no + 1 < PuzzleNoList.Length ? no + 1 : 0;

                int tempNo = PuzzleNoList[leftNo];
                PuzzleNoList[leftNo] = PuzzleNoList[rightNo];
                PuzzleNoList[rightNo] = tempNo;
                // A tap during a running tween starts the new pair's tween from the start.
                moveDeltaTime = 0;
                isPuzzleChanged = true;

                SoundManager.I.OnPlay(SoundEnum.PUZZLE_SLIDE);    

            }            
        }
    }

    public void OnPopupPlayerNotice(GameObject triggerGO, Action Callback)
    {
        // Invokes the callback only while standing and before the puzzle is solved.
        if (PlayerController.CurrentPlayerAnimType == PlayereAnimationEnum.FALLING || DataManager.IsFixedPuzzle == true) 
            return;
        
        Callback.Invoke();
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
            case TriggerEventEnum.FALLING_END :
            {
                if (PlayerController.CurrentPlayerAnimType == PlayereAnimationEnum.FALLING)
                {
                    Player.OnEndFallingPlayer();
                    FallingTopTF.GetComponent<BoxCollider2D>().enabled = true;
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
        
        if (DataManager.IsFixedPuzzle)
        {
            SoundManager.I.OnPlay(SoundEnum.DOOR_OPEN);
            DoorRAnim.SetTrigger("DoorOpen");
        }
        else
        {
            PuzzleNoList = new int[PuzzleList.Length];
            PuzzleLocPosList = new Vector3[PuzzleList.Length];
            
            for (int i = 0; i < PuzzleList.Length; i++)
            {
                PuzzleNoList[i] = i;
                PuzzleLocPosList[i] = PuzzleList[i].localPosition;
            }

            // Utility.Shuffle's result replaces the array, then each piece moves to the slot
            // position it was given.
            PuzzleNoList = Utility.Shuffle(PuzzleNoList);
            
            for (int i = 0; i < PuzzleList.Length; i++)
            {
                PuzzleList[PuzzleNoList[i]].localPosition = PuzzleLocPosList[i];
            }
            
            
        }
        
        if (PlayerController.CurrentPlayerAnimType == PlayereAnimationEnum.FALLING)
        {
            FallingTopTF.GetComponent<SpriteRenderer>().color = Utility.Alpha;
            // Disabling the top collider while the player falls in; FALLING_END turns it back on.
            FallingTopTF.GetComponent<BoxCollider2D>().enabled = false;
            Player.OnStartFallingPlayer(10f);
            yield return new WaitForSeconds(1f);
            
            float deltaTime = 0f;
            
            while (deltaTime <= 1f)
            {
                // Adds up to one unit of alpha over about a second, then the sprite is set to
                // white.
                FallingTopTF.GetComponent<SpriteRenderer>().color = Utility.Alpha + (Color.black * deltaTime);
                deltaTime += Time.deltaTime;
                yield return null;
            }

            FallingTopTF.GetComponent<SpriteRenderer>().color = Color.white;
        }
        else
        {
            if (DataManager.IsLastEnemyEmargenced)
            {
                // Only the first on-foot entry after the flag waits for the switch animation; on
                // later entries the door opens at once.
                if (DataManager.IsField7DoorROpened == false)
                {
                    while (SceneLoadManager.IsSwitchAnimationEnded == false)
                    {
                        yield return null;
                    }
                }
                
                SoundManager.I.OnPlay(SoundEnum.DOOR_OPEN);
                DoorLAnim.SetTrigger("DoorOpen");
                DataManager.IsField7DoorROpened = true;
            }
        }
        
        if (coroutine != null)
            coroutine = null;
    }
}
