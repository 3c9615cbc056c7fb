/*
 * Handles the hand in this field. The first tap raises it, spawns a chasing enemy, records the
 * current death count and sets a pending flag. Field5_5_6Controller commits that flag only if the
 * death count has not changed by the time the player enters it. A revisit with the hand already
 * raised moves the hand's child 1.55 units down and disables its collider. An ENEMY_EMARGENCE
 * trigger also spawns the enemy; m_IsInitedEnemy keeps it to one per load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Brimelin.Base;
using UnityEngine.SceneManagement;
using Brimelin.Enum;
using Brimelin.Manager;
using Brimelin.Tool;
using Brimelin.Enemy;

public class Field5_5_5Controller : BaseFieldMonoBehaviour {
	Coroutine coroutine;
	[SerializeField] Transform HandTF;
	bool isCalledEndFalling;
	bool m_IsInitedEnemy;
	GameObject m_EnemyGO;
    /// <summary>
    /// Static, so it keeps its value across scene loads until Field5_5_6Controller reads it.
    /// </summary>
    public static int DeadCountWhenHandTap; // 手を押し上げた時点の死亡回数

	void Start () {
		if (coroutine == null) {
			coroutine = StartCoroutine (InitStartCoroutine ());
		}
	}

	public override void OnSceneLoadAnimationBefore () {
	}

	public override void OnSceneLoadAnimationAfter () {
		ThirdPartyManager.OnShowAdMobBanner ();
	}

	public void OnTapAction (GameObject triggerEventGO) {
		// Only the pending-flag chain can change IsField5_5HandUped, so repeated taps before it is
		// committed raise the hand again and overwrite the recorded count.
		if (!DataManager.IsField5_5HandUped) {
			SoundManager.I.OnPlay (SoundEnum.HAND_UP, 1f);
            DeadCountWhenHandTap = DataManager.CurrentDeadCount;
            DataManager.IsField5_5HandUpedFlag = true;
			// Disabling the child's collider stops further taps from reaching it during this
			// visit.
			HandTF.GetChild (0).GetComponent<BoxCollider2D> ().enabled = false;
			HandTF.GetComponent<Animation> ().Play ("Field5_5Hand@uping");
			InitEnemy ();
		}
	}

	public void OnPopupPlayerNotice (GameObject triggerGO, System.Action Callback) {
		// Runs the callback at once on the same call; a null Callback throws.
		Callback ();
	}

	public override void OnTriggerEventEnter (TriggerEventEnum eventTriggerType, GameObject triggerGO)
	{
		switch (eventTriggerType) {
		case TriggerEventEnum.ENEMY_EMARGENCE:
			InitEnemy ();
			break;
		// Hand collisions are received but cause no action.
		case TriggerEventEnum.HAND_COLLISION:
			break;
		default:
			break;
		}
	}
	public override void OnTriggerEventStay (TriggerEventEnum eventTriggerType, GameObject triggerGO)
	{
	}
	public override void OnTriggerEventExit (TriggerEventEnum eventTriggerType, GameObject triggerGO)
	{
	}

	IEnumerator InitStartCoroutine () {
		if (DataManager.IsField5_5HandUped) {
			// Places the hand's child in its raised position, 1.55 units below its parent, before
			// the first frame.
			HandTF.GetChild (0).localPosition = Vector3.down * 1.55f;
			HandTF.GetChild (0).GetComponent<BoxCollider2D> ().enabled = false;
		}
		while (SceneManager.GetActiveScene () != gameObject.scene) {
			yield return null;
		}
		while (Player == null) {
			yield return null;
		}
		coroutine = null;
		Player.ConstraintMoveY = true;
	}

	void InitEnemy () {
		if (!m_IsInitedEnemy) {
			NativePlugin.OnMiddleVibrate ();
			// The player's position type is set to CENTER before the enemy appears.
			PlayerController.CurrentPositionType = PlayerPositionEnum.CENTER;
			var enemyPrefab = LoadManager.OnGetPrefab (PrefabEnum.CHARACTER, "Enemy");
			m_EnemyGO = Instantiate (enemyPrefab, Vector3.zero, Quaternion.identity);
			// The enemy appears at a fixed point and chases at speed 7.2, faster than in Field4.
			m_EnemyGO.transform.position = new Vector3 (-35f, 5.72f, 0f);
			m_EnemyGO.GetComponent<EnemyController> ().OnStartRunAfterThePlayer (7.2f);
			m_IsInitedEnemy = true;
		}
	}
}
