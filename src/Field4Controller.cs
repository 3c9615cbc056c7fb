/*
 * Runs the falling-floor sequence. An ENEMY_EMARGENCE trigger spawns a chasing enemy and lights
 * the lamp. A later BREAK_FLOOR trigger, accepted only once the enemy step has happened, moves the
 * floor down every frame, stops the chase and makes the player fall. Because m_IsInitedEnemy is
 * seeded from the saved broken-floor flag, a revisit after the floor broke skips the spawn and
 * lets BREAK_FLOOR act at once. A player who arrives already falling gets a fall speed while the
 * top sprite fades in, and FALLING_END lands them and restores the top collider.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Brimelin.Base;
using Brimelin.Enum;
using Brimelin.Manager;
using Brimelin.Tool;
using Brimelin.Enemy;

public class Field4Controller : BaseFieldMonoBehaviour {
	[SerializeField] Transform FallingFloorTF;
	[SerializeField] Transform FallingTopTF;
	[SerializeField] GameObject LampGO;
	/// <summary>
	/// Set by StartFallingFloor and never cleared here, so the floor keeps moving down for the rest
	/// of the scene.
	/// </summary>
	bool IsStartFallingFloorUpdate;
	/// <summary>
	/// Floor speed in units per second; the player falls at 0.85 of it, which is 8.5.
	/// </summary>
	private float fallingSpeed = 10f;
	Coroutine coroutine;
	bool m_IsInitedEnemy;
	GameObject m_EnemyGO;

	void Start () {
		// Read before the coroutine starts, so a floor already broken on an earlier visit counts
		// as the enemy step being done.
		m_IsInitedEnemy = DataManager.IsField4BreakedFloor;
		if (coroutine == null) {
			coroutine = StartCoroutine (InitStartCoroutine ());
		}
	}

	void Update () {
		if (IsStartFallingFloorUpdate) {
			FallingUpdate ();
		}
	}

	public override void OnSceneLoadAnimationBefore () {
		ThirdPartyManager.OnHideAdMobBanner ();
	}

	public override void OnSceneLoadAnimationAfter () {
	}

	public override void OnTriggerEventEnter (TriggerEventEnum eventTriggerType, GameObject triggerGO)
	{
		switch (eventTriggerType) {
		case TriggerEventEnum.ENEMY_EMARGENCE:
			if (!m_IsInitedEnemy) {
				InitEnemy ();
			}
			break;
		case TriggerEventEnum.BREAK_FLOOR:
			// BREAK_FLOOR does nothing until the enemy has spawned or the floor was broken before.
			if (m_IsInitedEnemy) {
				StartFallingFloor ();
			}
			break;
		case TriggerEventEnum.FALLING_END:
			Player.OnEndFallingPlayer ();
			// Re-enables the top collider that the entry coroutine turned off for a player
			// arriving mid-fall.
			FallingTopTF.GetComponent<BoxCollider2D> ().enabled = true;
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

	private IEnumerator InitStartCoroutine () {
		while (SceneManager.GetActiveScene () != gameObject.scene) {
			yield return null;
		}
		while (Player == null) {
			yield return null;
		}
		LampGO.SetActive (DataManager.IsField4BreakedFloor);
		if (PlayerController.CurrentPlayerAnimType == PlayereAnimationEnum.FALLING) {
			// The top sprite starts at Utility.Alpha and its collider is off, so the falling
			// player passes through it.
			FallingTopTF.GetComponent<SpriteRenderer> ().color = Utility.Alpha;
			FallingTopTF.GetComponent<BoxCollider2D> ().enabled = false;
			Player.OnStartFallingPlayer (12f);
			yield return new WaitForSeconds (1f);
			float deltaTime = 0;
			// Adding Color.black * t raises only alpha, by t, over about one second. For example,
			// at t = 0.5 alpha is Utility.Alpha's alpha plus 0.5. The colour is then set to plain
			// white so any overshoot ends fully opaque.
			while (deltaTime <= 1f) {
				FallingTopTF.GetComponent<SpriteRenderer> ().color = Utility.Alpha + Color.black * deltaTime;
				deltaTime += Time.deltaTime;
				yield return null;
			}
			FallingTopTF.GetComponent<SpriteRenderer> ().color = Color.white;
		}
		coroutine = null;
	}

	void FallingUpdate () {
		// Frame-rate independent: at 60 fps the floor drops about 10 / 60 ≈ 0.17 units per frame.
		FallingFloorTF.position += Vector3.down * Time.deltaTime * fallingSpeed;
	}

	void InitEnemy () {
		// Repeats the caller's check, so no path can spawn a second enemy.
		if (!m_IsInitedEnemy) {
			NativePlugin.OnMiddleVibrate ();
			var enemyPrefab = LoadManager.OnGetPrefab (PrefabEnum.CHARACTER, "Enemy");
			m_EnemyGO = Instantiate (enemyPrefab, Vector3.zero, Quaternion.identity);
			// The enemy appears at a fixed point and chases at speed 5.5.
			m_EnemyGO.transform.position = new Vector3 (50.4f, 2.5f, 0f);
			m_EnemyGO.GetComponent<EnemyController> ().OnStartRunAfterThePlayer (5.5f);
			m_IsInitedEnemy = true;
			LampGO.SetActive (true);
		}
	}

	void StartFallingFloor () {
		SoundManager.I.OnPlay (SoundEnum.FLOOR_OPEN, 1f);
		// The broken-floor flag is saved right away, so a later entry seeds m_IsInitedEnemy as
		// true.
		DataManager.IsField4BreakedFloor = true;
		IsStartFallingFloorUpdate = true;
		if (m_EnemyGO != null) {
			m_EnemyGO.GetComponent<EnemyController> ().OnStopRunAfterThePlayer ();
		}
		// The player falls at 10 × 0.85 = 8.5, slower than the floor.
		Player.OnStartFallingPlayer (fallingSpeed * 0.85f);
	}
}
