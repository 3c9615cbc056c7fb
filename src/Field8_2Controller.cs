/*
 * Runs a field scene that locks the player's vertical movement once setup is done and starts a
 * fall when the player enters a falling trigger. Start launches a coroutine that waits for this
 * object's scene to become the active one and for Player to exist. The banner ad is hidden before
 * the scene-load animation runs.
 */
using Brimelin.Base;
using Brimelin.Manager;
using UnityEngine.SceneManagement;
using System.Collections;
using Brimelin.Enum;
using UnityEngine;
using Brimelin.Tool;
using Brimelin.Enemy;

public class Field8_2Controller : BaseFieldMonoBehaviour {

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
			
			// Each entry into a FALLING_START trigger calls this again, whatever animation the
			// player is in at that moment.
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
	}
}
