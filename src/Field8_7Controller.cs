/*
 * Handles a field where a fall ends. A FALLING_END trigger stops the fall only if the player is
 * still in the FALLING animation, and setup restarts the fall with argument 12 when the player is
 * already falling once this scene is active and Player exists. Vertical movement is locked during
 * setup, and the banner ad is shown after the scene-load animation finishes.
 */
using Brimelin.Base;
using Brimelin.Manager;
using UnityEngine.SceneManagement;
using System.Collections;
using Brimelin.Enum;
using UnityEngine;
using Brimelin.Tool;
using Brimelin.Enemy;

public class Field8_7Controller : BaseFieldMonoBehaviour {

	private Coroutine coroutine = null;

	// Use this for initialization
	void Start () {

		if (coroutine == null) { coroutine = StartCoroutine (InitStartCoroutine ()); }
	}

	// Update is called once per frame
	void Update () {
	}


	public override void OnSceneLoadAnimationBefore() {

	}


	public override void OnSceneLoadAnimationAfter() {

		ThirdPartyManager.OnShowAdMobBanner ();
	}


	public override void OnTriggerEventEnter(TriggerEventEnum eventTriggerType, GameObject triggerGO)
	{

		switch (eventTriggerType) {

		case TriggerEventEnum.FALLING_END :
			
			if (PlayerController.CurrentPlayerAnimType == PlayereAnimationEnum.FALLING) {
				Player.OnEndFallingPlayer ();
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

		if (PlayerController.CurrentPlayerAnimType == PlayereAnimationEnum.FALLING) {
			Player.OnStartFallingPlayer (12f);
		}
	}
}
