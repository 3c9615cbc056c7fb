/*
 * Sets up a field scene that locks the player's vertical movement after load and shows the banner
 * ad once the scene-load animation has finished; no trigger events are handled. The setup
 * coroutine waits first for this object's scene to become the active scene, then for Player to be
 * non-null, before touching the player.
 */
using Brimelin.Base;
using Brimelin.Manager;
using UnityEngine.SceneManagement;
using System.Collections;
using Brimelin.Enum;
using UnityEngine;
using Brimelin.Tool;
using Brimelin.Enemy;

public class Field8_3_5Controller : BaseFieldMonoBehaviour {

	private Coroutine coroutine = null;

	// Use this for initialization
	void Start () {

		if (coroutine == null) { coroutine = StartCoroutine (InitStartCoroutine ()); }
	}

	public override void OnSceneLoadAnimationBefore() {
		
	}


	public override void OnSceneLoadAnimationAfter() {

		ThirdPartyManager.OnShowAdMobBanner ();
	}


	public override void OnTriggerEventEnter(TriggerEventEnum eventTriggerType, GameObject triggerGO)
	{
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
