/*
 * Removes the hand block on entry once the saved IsField5_5HandUped flag is true, which
 * Field5_5_6Controller sets. It then waits for this scene and the Player and locks vertical
 * movement. A FALLING_START trigger makes the player fall at speed 10.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Brimelin.Base;
using UnityEngine.SceneManagement;
using Brimelin.Enum;
using Brimelin.Manager;
using Brimelin.Tool;

public class Field5_5_4Controller : BaseFieldMonoBehaviour {
	Coroutine coroutine;
	[SerializeField] Transform HandBlockTF;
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
		// These two lines run inside Start, before the first yield, so a raised hand's block is
		// already gone in the first frame. Both the collider and the sprite follow the same flag.
		HandBlockTF.GetComponent<BoxCollider2D> ().enabled = !DataManager.IsField5_5HandUped;
		HandBlockTF.GetComponent<SpriteRenderer> ().enabled = !DataManager.IsField5_5HandUped;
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
