/*
 * On entry, waits for this scene to become active and for Player to be assigned, then sets
 * ConstraintMoveY on the player. It shows the AdMob banner after the load animation and ignores
 * trigger events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Brimelin.Base;
using UnityEngine.SceneManagement;
using Brimelin.Enum;
using Brimelin.Manager;

public class Field5_5_2Controller : BaseFieldMonoBehaviour {
	Coroutine coroutine;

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

	public override void OnTriggerEventEnter (TriggerEventEnum eventTriggerType, GameObject triggerGO)
	{
	}
	public override void OnTriggerEventStay (TriggerEventEnum eventTriggerType, GameObject triggerGO)
	{
	}
	public override void OnTriggerEventExit (TriggerEventEnum eventTriggerType, GameObject triggerGO)
	{
	}

	IEnumerator InitStartCoroutine () {
		// Both waits poll once per frame and have no timeout.
		while (SceneManager.GetActiveScene () != gameObject.scene) {
			yield return null;
		}
		while (Player == null) {
			yield return null;
		}
		coroutine = null;
		Player.ConstraintMoveY = true;
	}
}
