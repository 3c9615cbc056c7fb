/*
 * Drives a field the player can fall through. A FALLING_START trigger starts the fall with
 * argument 10, and a FALLING_END trigger stops it only while the player is still in the FALLING
 * animation. After the scene is active and Player exists, setup locks vertical movement and
 * restarts the fall if the player's animation is already FALLING.
 */
using Brimelin.Base;
using Brimelin.Manager;
using UnityEngine.SceneManagement;
using System.Collections;
using Brimelin.Enum;
using UnityEngine;
using Brimelin.Tool;
using Brimelin.Enemy;

public class Field8_5Controller : BaseFieldMonoBehaviour {

	private Coroutine coroutine = null;

	// Use this for initialization
	void Start () {

		if (coroutine == null) { coroutine = StartCoroutine (InitStartCoroutine ()); }
	}

	// Update is called once per frame
	void Update () {
	}


	public override void OnSceneLoadAnimationBefore() {

		ThirdPartyManager.OnHideAdMobBanner ();
	}


	public override void OnSceneLoadAnimationAfter() {
	}


	public override void OnTriggerEventEnter(TriggerEventEnum eventTriggerType, GameObject triggerGO)
	{

		switch (eventTriggerType) {

		case TriggerEventEnum.FALLING_END :
			
			if (PlayerController.CurrentPlayerAnimType == PlayereAnimationEnum.FALLING) {
				Player.OnEndFallingPlayer ();
			}
			
			break;

		case TriggerEventEnum.FALLING_START :
			
			Player.OnStartFallingPlayer (10f);

			break;
		}
	}


	public override void OnTriggerEventStay(TriggerEventEnum eventTriggerType, GameObject triggerGO)
	{
	}


	public override void OnTriggerEventExit(TriggerEventEnum eventTriggerType, GameObject triggerGO)
	{
	}


	private IEnumerator InitStartCoroutine() {

		while(true) {

			if (SceneManager.GetActiveScene () == gameObject.scene) { break; }

			yield return null;
		}

		while (Player == null) {
			yield return null;
		}

		coroutine = null;

		Player.ConstraintMoveY = true;

		// A fall already in progress is restarted with 12, not the 10 used by the trigger.
		if (PlayerController.CurrentPlayerAnimType == PlayereAnimationEnum.FALLING) {
			Player.OnStartFallingPlayer (12f);
		}
	}
}
