/*
 * Runs a field scene whose setup coroutine waits until this object's scene is active and Player is
 * set, then locks the player's vertical movement. The banner ad is hidden before the scene-load
 * animation, and entering a FALLING_START trigger starts the player's fall with argument 10.
 */
using Brimelin.Base;
using Brimelin.Manager;
using UnityEngine.SceneManagement;
using System.Collections;
using Brimelin.Enum;
using UnityEngine;
using Brimelin.Tool;
using Brimelin.Enemy;

public class Field8_3Controller : BaseFieldMonoBehaviour {

	private Coroutine coroutine = null;
	private bool isCalledEndFalling = false;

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

		// Polling once per frame keeps the Player access below from running while Player is still
		// null.
		while (Player == null) {
			yield return null;
		}

		coroutine = null;

		Player.ConstraintMoveY = true;
	}
}
