/*
 * Confirms or drops a pending hand raise from Field5_5_5Controller, then waits for this scene and
 * the Player, locks vertical movement and shows the jump hint until it has been used. A
 * FALLING_START trigger makes the player fall at speed 10.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Brimelin.Base;
using UnityEngine.SceneManagement;
using Brimelin.Enum;
using Brimelin.Manager;
using Brimelin.Tool;

public class Field5_5_6Controller : BaseFieldMonoBehaviour {
	Coroutine coroutine;
	bool isCalledEndFalling;

	void Start () {
		if (coroutine == null) {
			coroutine = StartCoroutine (InitStartCoroutine ());
		}
	}

	void Update () {
	}

	public override void OnSceneLoadAnimationBefore () {
		ThirdPartyManager.OnHideAdMobBanner ();
	}

	public override void OnSceneLoadAnimationAfter () {
	}

	public override void OnTriggerEventEnter (TriggerEventEnum eventTriggerType, GameObject triggerGO)
	{
		switch (eventTriggerType) {
		case TriggerEventEnum.FALLING_START:
			Player.OnStartFallingPlayer (10f);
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
		// The raise becomes permanent only if the player has not died since tapping. For example,
		// a tap at death count 3 followed by entry here at count 3 commits it. Dying first makes
		// the count 4, so the pending flag is cleared and the hand must be tapped again.
		if (DataManager.IsField5_5HandUpedFlag && Field5_5_5Controller.DeadCountWhenHandTap == DataManager.CurrentDeadCount) {
			DataManager.IsField5_5HandUped = true;
		} else {
			DataManager.IsField5_5HandUpedFlag = false;
		}
		while (SceneManager.GetActiveScene () != gameObject.scene) {
			yield return null;
		}
		while (Player == null) {
			yield return null;
		}
		coroutine = null;
		Player.ConstraintMoveY = true;
		if (!DataManager.IsHowToWalkJumped) {
			Canvas.OnShowHowToText ("『 ジャンプ 』\n\n特定<size=50> の </size>条件下<size=50> で </size>タップ");
		}
	}
}
