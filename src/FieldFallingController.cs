/*
 * Builds the falling-transition scene. The setup coroutine waits for this scene to become active,
 * resets the camera, copies the current field key into the field switcher, waits for Scene and its
 * FieldData, spawns the player prefab and waits for Player. It then starts the hole rising,
 * prepares the player, queues the fall to begin once the scene-load animation ends, and finally
 * flags the scene as loaded. Update moves the hole only after setup has set m_IsStartFallUpdate.
 */
using System.Collections;
using Brimelin.Base;
using Brimelin.Enemy;
using Brimelin.Enum;
using Brimelin.Manager;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FieldFallingController:BaseFieldMonoBehaviour
{
    [SerializeField] private FieldSwitcherTrigger fieldSwitcherTrigger;
    [SerializeField] private Transform HoleTF;

    Coroutine coroutine = null;
    bool m_IsStartFallUpdate = false;

    // Use this for initialization
    void Start ()
    { 
        if (coroutine == null) {
            coroutine = StartCoroutine(InitStartCoroutine());
        }

    }
	
    // Update is called once per frame
    void Update ()
    {
        if (m_IsStartFallUpdate) {
            // Rises 10 units per second; from the start height of -9.5 the hole reaches y 0 after
            // 0.95 seconds.
            HoleTF.position += Vector3.up * Time.deltaTime * 10f;
        }

    }

    public override void OnSceneLoadAnimationBefore ()
    {
    }

    public override void OnSceneLoadAnimationAfter ()
    {
    }

    private IEnumerator InitStartCoroutine ()
    {

        while (true) {

            if (SceneManager.GetActiveScene () == gameObject.scene) {
                break;
            }

            yield return null;
        }

        CameraManager.I.OnInitPosition ();

        fieldSwitcherTrigger.NextFieldKey = DataManager.CurrentFieldKey;

        while (Scene == null) { yield return null; }

        while (Scene.FieldData == null) { yield return null; }

        GameObject.Instantiate (LoadManager.OnGetPrefab (PrefabEnum.CHARACTER, "Player"), Vector3.zero, Quaternion.identity);

        // Instantiating the prefab does not set Player here; the loop waits until Player is
        // non-null before using it.
        while (Player == null) {
            yield return null;
        }

        coroutine = null;

        m_IsStartFallUpdate = true;

        HoleTF.position = Vector3.down * 9.5f;

        Player.OnSceneLoadBefore ();

        // Fallingアニメーションを開始。
        SceneLoadManager.I.OnSceneLoadAnimationEndCallBack(()=>{
            Player.OnStartFallingPlayer (10f);
        });

        SceneLoadManager.IsSceneLoaded = true;

    }

    public override void OnTriggerEventEnter (TriggerEventEnum eventTriggerType, GameObject triggerGO)
    {
    }

    public override void OnTriggerEventStay (TriggerEventEnum eventTriggerType, GameObject triggerGO)
    {
    }

    public override void OnTriggerEventExit (TriggerEventEnum eventTriggerType, GameObject triggerGO)
    {
    }
}
