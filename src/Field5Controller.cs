/*
 * Shows two hands with finger patterns and scores which side the player starts falling from. Once
 * the scene and player are ready, it picks the correct side at random, draws pattern
 * CorrectNos[CurrentFieldDataNo] on that hand and a different random pattern on the other hand,
 * and points the correct side's switcher at the next field key and the other side's at "4". A
 * FALLING_START trigger then advances the static CurrentFieldDataNo on the correct side or resets
 * it to zero, so progress carries over to the next instance.
 */
using System.Collections;
using Brimelin.Base;
using Brimelin.Enum;
using Brimelin.Manager;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// One finger pattern, read at indexes 0 to 4, one value per finger child of a hand.
/// </summary>
[System.Serializable]
public class HandDataClass
{
    public bool[] FingerIsEnabled;
}

public class Field5Controller : BaseFieldMonoBehaviour
{

    [Header("Trigger")]
    [SerializeField]
    private FieldSwitcherTrigger FieldSwitcherTriggerR;
    [SerializeField]
    private FieldSwitcherTrigger FieldSwitcherTriggerL;

    [Header("Map")]
    [SerializeField]
    private Transform HandRTF;
    [SerializeField]
    private Transform HandLTF;
    [SerializeField]
    private HandDataClass[] HandDataList;

    /// <summary>
    /// Expected pattern for each step, as HandDataList indexes, so that list needs at least six
    /// entries.
    /// </summary>
    private int[] CorrectNos = { 4, 5, 0, 2, 3, 5 };
    private Coroutine coroutine = null;
    private static int CurrentFieldDataNo;
    private bool m_IsRightCorrect = false;
    private bool isCalledEndFalling = false;
    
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
                // Ends the fall once per instance, even if the end trigger is entered again.
                if (isCalledEndFalling == false)
                {
                    Player.OnEndFallingPlayer();
                    isCalledEndFalling = true;
                }
            }

            break;
            
            case TriggerEventEnum.FALLING_START :
            {
                // Only a trigger named exactly "FallingStartEventTriggerR" counts as the right
                // side; any other trigger object counts as left.
                var isRight = string.Equals(triggerGO.name, "FallingStartEventTriggerR");

                if (isRight == m_IsRightCorrect)
                {
                    CurrentFieldDataNo++;

                    // Example: at step 5, a correct fall raises the count to 6, the array length,
                    // so it wraps to 0.
                    if (CorrectNos.Length == CurrentFieldDataNo)
                    {
                        CurrentFieldDataNo = 0;
                    }
                }
                else
                {
                    CurrentFieldDataNo = 0;
                }

                Player.OnStartFallingPlayer(10f);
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
        
        if (coroutine != null)
            coroutine = null;
        
        Player.ConstraintMoveY = true;

        // 입장조건
        m_IsRightCorrect = UnityEngine.Random.Range(0, 2) == 0;

        // On the last step the correct side leads to "5_5_1", otherwise back to "5"; the wrong
        // side always leads to "4".
        string nextFieldKey = CurrentFieldDataNo == CorrectNos.Length - 1 ? "5_5_1" : "5";

        var fakeNo = 0;
        
        while (true)
        {
            // Range(0, 6) on ints excludes 6, so this draws 0 to 5, retrying a frame later until
            // it differs from the correct pattern.
            fakeNo = Random.Range(0, 6);

            if (fakeNo != CorrectNos[CurrentFieldDataNo])
            {
                break;
            }

            yield return null;
        }

        for (int i = 0; i < 5; i++)
        {
            // Each finger child's sprite shows the pattern value and its first child's sprite
            // shows the opposite, so exactly one of the pair is visible.
            HandRTF.GetChild(i).GetComponent<SpriteRenderer>().enabled = m_IsRightCorrect ? HandDataList[CorrectNos[CurrentFieldDataNo]].FingerIsEnabled[i] : HandDataList[fakeNo].FingerIsEnabled[i];
            HandRTF.GetChild(i).GetChild(0).GetComponent<SpriteRenderer>().enabled = m_IsRightCorrect ? !HandDataList[CorrectNos[CurrentFieldDataNo]].FingerIsEnabled[i] : !HandDataList[fakeNo].FingerIsEnabled[i];
            HandLTF.GetChild(i).GetComponent<SpriteRenderer>().enabled = !m_IsRightCorrect ? HandDataList[CorrectNos[CurrentFieldDataNo]].FingerIsEnabled[i] : HandDataList[fakeNo].FingerIsEnabled[i];
            HandLTF.GetChild(i).GetChild(0).GetComponent<SpriteRenderer>().enabled = !m_IsRightCorrect ? !HandDataList[CorrectNos[CurrentFieldDataNo]].FingerIsEnabled[i] : !HandDataList[fakeNo].FingerIsEnabled[i];
        }

        FieldSwitcherTriggerR.NextFieldKey = m_IsRightCorrect ? nextFieldKey : "4";
        FieldSwitcherTriggerL.NextFieldKey = m_IsRightCorrect ? "4" : nextFieldKey;
        
        // A player who arrived falling keeps falling here at speed 12.
        if (PlayerController.CurrentPlayerAnimType == PlayereAnimationEnum.FALLING)
        {
            Player.OnStartFallingPlayer(12f);
        }
    }
}
