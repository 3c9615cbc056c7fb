/*
 * Restores and runs a field scene whose layout follows the hand-lever and ofuda statuses saved in
 * DataManager. Once this scene is active and Player exists, setup places the people block, spawns
 * a hand lever if none is set, locks vertical movement, keeps the player's body awake, spawns the
 * ofuda and resumes a fall in progress. OfudaPeeloff plays the peel-off on the spawned ofuda; its
 * end comes back through OnAnimationOfudaPeeloffCmp, which stores PEELOFFED so the next setup uses
 * the peeled pose.
 */
using Brimelin.Base;
using Brimelin.Manager;
using UnityEngine.SceneManagement;
using System.Collections;
using Brimelin.Enum;
using UnityEngine;
using Brimelin.Tool;
using Brimelin.Enemy;

public class Field8_4Controller : BaseFieldMonoBehaviour {

	[SerializeField] private Transform PeopleBlockTF;

	private Coroutine coroutine = null;
	private GameObject OfudaGO;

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
			
			break;

		case TriggerEventEnum.FALLING_END :
			
			// The fall ends only if the player is still in the FALLING animation, so touching this
			// trigger while standing does nothing.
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


	public void OfudaPeeloff() {

		// Creates an ofuda in its unpeeled pose when none exists yet, so the animation call below
		// has a target.
		if (OfudaGO == null) { InstOfuda (OfudaStatusEnum.NONE); }

		OfudaGO.GetComponent<OfudaController> ().OnPlayPeeloffAnimation ();
	}


	public void OnOfudaPickUp() {

		if (OfudaGO != null) {
			Destroy (OfudaGO);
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

		// NONE spawns a lever and leaves the block raised at y 6.17; SET_DOWN lowers it to y
		// -6.25; every other status keeps it raised.
		switch (Brimelin.Manager.DataManager.CurrentHandLeverStatusType) {

		case HandLeverStatusEnum.NONE :
			
			GameObject handLever = GameObject.Instantiate (LoadManager.OnGetPrefab (PrefabEnum.OBJECT, "hand_lever"), Vector3.zero, Quaternion.identity);
			// Parenting with worldPositionStays false and then setting local values places the
			// lever relative to this field wherever the field sits.
			handLever.transform.SetParent (transform, false);
			handLever.transform.localPosition = new Vector3(8.12f, 4.83f, 0f);
			handLever.transform.localRotation = Quaternion.Euler(Vector3.forward * 81.1f);
			
			PeopleBlockTF.localPosition = new Vector3 (0f, 6.17f, 0f);
			
			break;

		case HandLeverStatusEnum.SET_TOP :
			PeopleBlockTF.localPosition = new Vector3 (0f, 6.17f, 0f);
			break;

		case HandLeverStatusEnum.SET_DOWN :
			PeopleBlockTF.localPosition = new Vector3 (0f, - 6.25f, 0f);
			break;

		default :
			PeopleBlockTF.localPosition = new Vector3 (0f, 6.17f, 0f);
			break;
		}

		Player.ConstraintMoveY = true;
		Player.transform.GetComponent<Rigidbody2D>().sleepMode = RigidbodySleepMode2D.NeverSleep;

		InstOfuda (DataManager.CurrentOfudaStatusType);


		if (PlayerController.CurrentPlayerAnimType == PlayereAnimationEnum.FALLING) {
			Player.OnStartFallingPlayer (12f);
		}
	}


	/// <summary>
	/// Only NONE and PEELOFFED create an ofuda; for any other status nothing is spawned and OfudaGO
	/// keeps its previous value.
	/// </summary>
	private void InstOfuda(OfudaStatusEnum ofudaStatusType) {

		switch (ofudaStatusType) {

		case OfudaStatusEnum.NONE :
			
			OfudaGO = GameObject.Instantiate(LoadManager.OnGetPrefab(PrefabEnum.OBJECT, "ofuda"), Vector3.zero, Quaternion.identity);

			OfudaGO.transform.SetParent (transform, false);

			OfudaGO.transform.localPosition = new Vector3 (- 7.5f, 4.7f);

			OfudaGO.transform.localRotation = Quaternion.Euler (Vector3.forward * 90f);
			
			break;

		case OfudaStatusEnum.PEELOFFED :
			
			OfudaGO = GameObject.Instantiate(LoadManager.OnGetPrefab(PrefabEnum.OBJECT, "ofuda"), Vector3.zero, Quaternion.identity);

			OfudaGO.transform.SetParent (transform, false);

			OfudaGO.transform.localPosition = new Vector3 (- 6.37f, 4.66f);

			OfudaGO.transform.localRotation = Quaternion.Euler (new Vector3 (-63.1f, 174.5f, 1.5f) );
			
			break;
		}
	}


	public void OnAnimationOfudaPeeloffCmp() {
		
		Brimelin.Manager.DataManager.CurrentOfudaStatusType = OfudaStatusEnum.PEELOFFED;
	}
}
