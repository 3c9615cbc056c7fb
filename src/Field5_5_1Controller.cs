/*
 * Waits until its scene is active and the base class has a Player, then locks the player's
 * vertical movement. If the player arrived still falling, it restarts the fall at speed 12. A
 * FALLING_END trigger lands the player only while the falling animation state is current. The
 * AdMob banner is shown after the load animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Brimelin.Base;
using UnityEngine.SceneManagement;
using Brimelin.Enum;
using Brimelin.Manager;
using Brimelin.Tool;

public class Field5_5_1Controller : BaseFieldMonoBehaviour {
	Coroutine coroutine;

	void Start () {
		if (coroutine == null) {
			coroutine = StartCoroutine (InitStartCoroutine ());
		}
	}

	void Update () {
	}

	public override void OnSceneLoadAnimationBefore () {
	}

	public override void OnSceneLoadAnimationAfter () {
		ThirdPartyManager.OnShowAdMobBanner ();
	}

	public override void OnTriggerEventEnter (TriggerEventEnum eventTriggerType, GameObject triggerGO)
	{
		switch (eventTriggerType) {
		case TriggerEventEnum.FALLING_END:
			// Landing is skipped when the player is not in the falling state, so touching the
			// trigger at other times has no effect.
			if (PlayerController.CurrentPlayerAnimType == PlayereAnimationEnum.FALLING) {
				Player.OnEndFallingPlayer ();
			}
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
		while (SceneManager.GetActiveScene () != gameObject.scene) {
			yield return null;
		}
		while (Player == null) {
			yield return null;
		}
		coroutine = null;
		Player.ConstraintMoveY = true;
		if (PlayerController.CurrentPlayerAnimType == PlayereAnimationEnum.FALLING) {
			Player.OnStartFallingPlayer (12f);
		}
	}
}
