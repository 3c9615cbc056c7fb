/*
 * Runs this field's entry sequence. A coroutine started from Start waits until this scene is
 * active and the base class's Scene and its FieldData are set, then takes one of three branches.
 * On the first visit it plays the prologue timeline with temporary Player and Mother objects,
 * waits for it to end, then swaps in a controllable Player and a repositioned copy of the right
 * door. During the ENDING event it plays the ending timeline and returns without waiting. On any
 * other visit it poses the right door directly and opens the left side once both the enemy-killed
 * and ending-seen flags are set.
 */
using System.Collections;
using System.Linq;
using Brimelin.Base;
using Brimelin.Enum;
using Brimelin.Manager;
using Brimelin.Tool;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;

public class Field1Controller : BaseFieldMonoBehaviour {
	[SerializeField] GameObject DoorR_GO;
	[SerializeField] GameObject DoorL_GO;
	[SerializeField] PolygonCollider2D ClampLBoxColl;
	[SerializeField] BoxCollider2D SwitcherTriggerL;
	/// <summary>
	/// Holds the running entry coroutine; every branch resets it to null, and Start only starts a
	/// new one while it is null.
	/// </summary>
	Coroutine coroutine;
	GameObject player;
	GameObject mother;

	void Start () {
		if (coroutine == null) {
			coroutine = StartCoroutine (InitStartCoroutine ());
		}
	}

	public void OnEndingTimelineComplete() {
		Canvas.OnSwitchUI ();
	}

	public override void OnSceneLoadAnimationBefore () {
		ThirdPartyManager.OnHideAdMobBanner ();
	}

	public override void OnSceneLoadAnimationAfter () {
	}

	IEnumerator InitStartCoroutine () {
		// The left switcher starts off in every branch; only the last branch turns it back on, and
		// only when both saved flags hold.
		SwitcherTriggerL.enabled = false;
		// The three waits below poll once per frame and have no timeout, so the branches never run
		// before Scene.FieldData exists.
		while (SceneManager.GetActiveScene () != gameObject.scene) {
			yield return null;
		}
		while (Scene == null) {
			yield return null;
		}
        while (Scene.FieldData == null) {
            yield return null;
        }
		if (!DataManager.IsField1PrologueEnded) {
			SoundManager.I.OnStopBGM (1f);
			GameManager.MainSceneData.CanvasCtrl.OnSwitchHintButtonClickEnabled (false);
			player = Instantiate (LoadManager.OnGetPrefab (PrefabEnum.CHARACTER, "Player"), Vector3.zero, Quaternion.identity);
			player.name = "Player";
			mother = Instantiate (LoadManager.OnGetPrefab (PrefabEnum.CHARACTER, "Mother"), Vector3.zero, Quaternion.identity);
			mother.name = "Mother";

			var timelineGO = new GameObject ("Field1PrologueTimeline");
			var timelineDir = timelineGO.AddComponent<PlayableDirector> ();
			// With wrap mode None the director stops at the end of the asset and its state leaves
			// Playing, which the wait loop below depends on to finish.
			timelineDir.extrapolationMode = DirectorWrapMode.None;
			timelineDir.playableAsset = LoadManager.OnGetPlayableAsset ("Field1PrologueTimeline");
			// Each track name must match an output of the loaded asset, or SetBinding throws and
			// the rest of this branch does not run.
			SetBinding (timelineDir, "Field1FieldAnimationTrack", gameObject);
			SetBinding (timelineDir, "Field1DoorRAnimationTrack", gameObject);
			SetBinding (timelineDir, "Field1MotherPositionTrack", mother);
			SetBinding (timelineDir, "Field1MotherAnimationTrack", mother);
			SetBinding (timelineDir, "Field1PlayerPositionTrack", player);
			SetBinding (timelineDir, "Field1PlayerAnimationTrack", player);
			timelineDir.Play ();
			OnSceneLoadAnimationBefore ();
			// The scene counts as loaded while the prologue is still playing, because the
			// coroutine only waits for the timeline after this line.
			SceneLoadManager.IsSceneLoaded = true;
			while (timelineDir.state == PlayState.Playing) {
				yield return null;
			}
			coroutine = null;
			Destroy (player);
			Destroy (mother);
			// The original right door is hidden, and a clone is given the same fixed local pose
			// that the later-visit branch applies directly to DoorR_GO, so both paths show the
			// door the same way.
			DoorR_GO.SetActive (false);
			// A new Player is created and assigned to the base class's Player member at a fixed
			// start point, replacing the temporary one destroyed above.
			var PlayerGO = Instantiate (LoadManager.OnGetPrefab (PrefabEnum.CHARACTER, "Player"), Vector3.zero, Quaternion.identity);
			Player = PlayerGO.GetComponent<PlayerController> ();
			Player.transform.position = new Vector3(-0.94f, 3.09f, 0);
			Player.OnSceneLoadAnimationAfter ();
			var doorR = Instantiate (DoorR_GO, Vector3.zero, Quaternion.identity);
			// Passing false keeps the clone's local transform, so the localPosition and
			// localEulerAngles that follow are relative to the original door's parent.
			doorR.transform.SetParent (DoorR_GO.transform.parent, false);
			doorR.transform.localPosition = new Vector3 (8.129f, -3.566f, 0f);
			doorR.transform.localEulerAngles = new Vector3 (-64.3f, 66.2f, 0f);
			doorR.SetActive (true);
			// Setting this flag makes every later entry take one of the other two branches.
			DataManager.IsField1PrologueEnded = true;
			GameManager.MainSceneData.CanvasCtrl.OnSwitchHintButtonClickEnabled (true);
			// Shows the movement tutorial text: slide a finger up, down, left or right. It uses
			// rich-text size tags.
			Canvas.OnShowHowToText ("『 移動方法 』\n\n指先<size=50> を </size>上<size=55>下</size>左<size=55>右</size><size=50> に </size>スライド");
		} else if (GameManager.CurrentGameEvent == GameEventEnum.ENDING) {
			SoundManager.I.OnStopBGM (1f);
			GameManager.MainSceneData.CanvasCtrl.OnSwitchHintButtonClickEnabled (false);
			// The left clamp collider and left door are removed for the ending, which opens the
			// left side.
			ClampLBoxColl.enabled = false;
			DoorL_GO.SetActive (false);
			player = Instantiate (LoadManager.OnGetPrefab (PrefabEnum.CHARACTER, "Player"), Vector3.zero, Quaternion.identity);
			player.name = "Player";
			mother = Instantiate (LoadManager.OnGetPrefab (PrefabEnum.CHARACTER, "Mother"), Vector3.zero, Quaternion.identity);
			mother.name = "Mother";
			var timelineGO = new GameObject ("Field1EndingTimeline");
			var timelineDir = timelineGO.AddComponent<PlayableDirector> ();
			timelineDir.playOnAwake = false;
			// Hold keeps the last frame after the asset ends, so the director stays in Playing;
			// this branch therefore does not wait for it to finish.
			timelineDir.extrapolationMode = DirectorWrapMode.Hold;
			timelineDir.playableAsset = LoadManager.OnGetPlayableAsset ("Field1EndingTimeline");
			SetBinding (timelineDir, "Field1MotherPositionTrack", mother);
			SetBinding (timelineDir, "Field1MotherAnimationTrack", mother);
			SetBinding (timelineDir, "Field1PlayerPositionTrack", player);
			SetBinding (timelineDir, "Field1PlayerAnimationTrack", player);
			SetBinding (timelineDir, "Field1FieldAnimationTrack", gameObject);
			timelineDir.Play ();
			OnSceneLoadAnimationBefore ();
			SceneLoadManager.IsSceneLoaded = true;
			coroutine = null;
            // The ending counts as seen as soon as playback starts, not when the timeline
            // completes.
            DataManager.IsField1EndingEnded = true;
		}
		else {
			// The object's Animator is switched off before the right door's local pose is set by
			// hand.
			GetComponent<Animator> ().enabled = false;
			DoorR_GO.transform.localPosition = new Vector3 (8.129f, -3.566f, 0f);
			DoorR_GO.transform.localEulerAngles = new Vector3 (-64.3f, 66.2f, 0f);
			// The left exit opens only when both saved flags are true; otherwise the left door and
			// clamp keep their scene state.
			if (DataManager.IsEnemyKilled && DataManager.IsField1EndingEnded) {
				SwitcherTriggerL.enabled = true;
				ClampLBoxColl.enabled = true;
				DoorL_GO.SetActive (false);
			}
			coroutine = null;
		}
	}

	/// <summary>
	/// Finds the first output of the director's asset whose streamName equals trackName and binds
	/// its source track to targetGO. For example, "Field1MotherPositionTrack" binds to the Mother
	/// instance. First throws if no output matches.
	/// </summary>
	void SetBinding (PlayableDirector timelineDir, string trackName, GameObject targetGO) {
	    var binding = timelineDir.playableAsset.outputs.First (c => c.streamName == trackName);
	    timelineDir.SetGenericBinding (binding.sourceObject, targetGO);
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
}
