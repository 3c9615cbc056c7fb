/*
 * On entry, waits for this scene and the Player, locks vertical movement, and shows the jump
 * tutorial until the saved IsHowToWalkJumped flag is true. A FALLING_START trigger makes the
 * player fall at speed 10. The AdMob banner is hidden before the load animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Brimelin.Base;
using UnityEngine.SceneManagement;
using Brimelin.Enum;
using Brimelin.Manager;
using Brimelin.Tool;

public class Field5_5_3Controller : BaseFieldMonoBehaviour {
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
		while (SceneManager.GetActiveScene () != gameObject.scene) {
			yield return null;
		}
		while (Player == null) {
			yield return null;
		}
		coroutine = null;
		Player.ConstraintMoveY = true;
		// Nothing in this file sets the flag, so the hint appears on every entry until other code
		// marks the jump as done.
		if (!DataManager.IsHowToWalkJumped) {
			Canvas.OnShowHowToText ("『 ジャンプ 』\n\n特定<size=50> の </size>条件下<size=50> で </size>タップ");
		}
	}
}
