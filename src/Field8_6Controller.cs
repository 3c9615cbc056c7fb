/*
 * Runs the field holding the hand lever and the rope it moves, posed from
 * DataManager.CurrentHandLeverStatusType. Setup waits for this scene to be active and Player to
 * exist, locks vertical movement, keeps the player's body awake, resumes any fall, then poses
 * lever and rope for the saved status. OnSetHandLever shows the lever, OnHandLeverSwtich plays the
 * switching animation, and the animation's event methods hand completion back to Player.
 */
using Brimelin.Base;
using Brimelin.Manager;
using UnityEngine.SceneManagement;
using System.Collections;
using Brimelin.Enum;
using UnityEngine;
using Brimelin.Tool;
using Brimelin.Enemy;

public class Field8_6Controller : BaseFieldMonoBehaviour {

	[SerializeField] private SpriteRenderer HandLeverSR;
	[SerializeField] private Transform RopeTF;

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

		case TriggerEventEnum.FALLING_START :

			// The fall through this field starts only when the lever is SET_DOWN; with any other
			// status the trigger is ignored.
			if (Brimelin.Manager.DataManager.CurrentHandLeverStatusType == HandLeverStatusEnum.SET_DOWN) {

				Player.OnStartFallingPlayer (10f);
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


	public void OnSetHandLever() {

		SoundManager.I.OnPlay (SoundEnum.HAND_SET, 1f);
		HandLeverSR.enabled = true;
	}


	public void OnHandLeverSwtich() {

		// Only the two SWITCHING statuses play a sound and animation; any other status makes this
		// call do nothing.
		switch (Brimelin.Manager.DataManager.CurrentHandLeverStatusType) {

		case HandLeverStatusEnum.SWITCHING_TOP :

			SoundManager.I.OnPlay (SoundEnum.HAND_SWITCH, 1f);
			GetComponent<Animation> ().Play ("Field8_6@HandLeverUp");

			break;

		case HandLeverStatusEnum.SWITCHING_DOWN :

			SoundManager.I.OnPlay (SoundEnum.HAND_SWITCH, 1f);
			GetComponent<Animation> ().Play ("Field8_6@HandLeverDown");

			break;
		}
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
		Player.transform.GetComponent<Rigidbody2D>().sleepMode = RigidbodySleepMode2D.NeverSleep;

		if (PlayerController.CurrentPlayerAnimType == PlayereAnimationEnum.FALLING) {
			Player.OnStartFallingPlayer (12f);
		}


		// SETING and SET_TOP share the raised pose (rope at y 10, lever at 125 degrees); SET_DOWN
		// drops the rope to y -5.6 with the lever at 45 degrees; any other status hides the lever
		// and keeps the rope raised.
		switch (Brimelin.Manager.DataManager.CurrentHandLeverStatusType) {

		case HandLeverStatusEnum.SETING :
		case HandLeverStatusEnum.SET_TOP :

			HandLeverSR.enabled = true;
			RopeTF.localPosition = new Vector3 (0.09f, 10f);
			HandLeverSR.transform.localRotation = Quaternion.Euler (Vector3.forward * 125f);

			break;

		case HandLeverStatusEnum.SET_DOWN :

			HandLeverSR.enabled = true;
			RopeTF.localPosition = new Vector3 (0.09f, -5.6f);
			HandLeverSR.transform.localRotation = Quaternion.Euler (Vector3.forward * 45f);

			break;

		default :

			HandLeverSR.enabled = false;
			RopeTF.localPosition = new Vector3 (0.09f, 10f);

			break;
		}
	}

	// アニメーションキーアウトメソッド
	public void OnAnimationHanLeverUpCmp() {

		// Forwards the end of the lever-up animation to Player.
		Player.OnAnimationHandLeverUpCmp ();
	}


	// アニメーションキーアウトメソッド
	public void OnAnimationHanLeverDownCmp() {

		// Forwards the end of the lever-down animation to Player.
		Player.OnAnimationHandLeverDownCmp ();
	}

	private void AnimRiftUpStart() {

		SoundManager.I.OnPlay (SoundEnum.RIFT, 1f);
	}


	private void AnimRiftDownStart() {

		SoundManager.I.OnPlay (SoundEnum.RIFT, 1f);
	}


}
