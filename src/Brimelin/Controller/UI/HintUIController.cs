/*
 * Drives the hint panel: it shows the hint-key count, enables or dims the key-related buttons from
 * DataManager flags, and spends a key to show a hint picked from the current field and puzzle
 * progress. Spending a key moves a static status from NONE to SHOW_HINT_WAITING. When
 * AnimChangeKeyCountCmp is reached in that state, it writes the hint, plays the show clip and
 * moves to SHOW_HINT_UPDATING. Update then fades TextList out over about one second and returns to
 * NONE. Most handlers switch the canvas buttons off through CanvasCtrl while a clip or dialog is
 * pending, and back on when it ends.
 */
namespace Brimelin.Controller.UI {
	using Brimelin.Enum;
	using Brimelin.Manager;
	using Brimelin.Tool;
	using UnityEngine;
	using UnityEngine.UI;

	public class HintUIController : MonoBehaviour {
		/// <summary>
		/// Phases of the spend-a-key flow, held in a static field so every instance of the panel
		/// sees the same phase.
		/// </summary>
		private enum HintEnum {
			/// <summary>
			/// 待受
			/// </summary>
			NONE,
			/// <summary>
			/// ヒント表示待ち
			/// </summary>
			SHOW_HINT_WAITING,
			/// <summary>
			/// ヒント表示中
			/// </summary>
			SHOW_HINT_UPDATING,
		}

		[SerializeField]
		private Text KeyCountValueText = null;
		[SerializeField]
		private Button GetKeyByTweetButton = null;
		[SerializeField]
		private Button RemoveAdByKeyButton = null;
		[SerializeField]
		private Button GetHintByKeyButton = null;
		[SerializeField]
		private Text HintText = null;		
		[SerializeField]
		private Text[] TextList = null;
		private Animation m_Anim;
		/// <summary>
		/// Key count last shown by the UI; OnRefreshUI compares it with DataManager to pick the up
		/// or down clip, then brings it level.
		/// </summary>
		private static int m_PreKeyCount;
		private static HintEnum m_CurrentHintStatus = HintEnum.NONE;		
		/// <summary>
		/// Seconds spent fading in SHOW_HINT_UPDATING; set to 0 before a fade starts and again when
		/// it ends.
		/// </summary>
		private float showHintUpdateDelta = 0;
		/// <summary>
		/// Static, so it keeps counting OnInitUI calls across every opening of the panel, not per
		/// instance.
		/// </summary>
		private static int initCount = 0;

		private void Awake() {
			m_Anim = GetComponent<Animation>();
		}

		private void Update() {
			if (m_CurrentHintStatus == HintEnum.SHOW_HINT_UPDATING) {
				// Color.black * deltaTime is (0,0,0,dt), so each frame lowers alpha by dt; at 60
				// fps that is about 0.0167 per frame, so a fully opaque text reaches 0 after
				// roughly 60 frames, or one second.
				if (showHintUpdateDelta <= 1) {
					for (var i = 0; i < TextList.Length; i++) {
						// Texts already at or below zero alpha are skipped so they are not pushed
						// further negative.
						if (TextList[i].color.a <= 0) continue;
						TextList[i].color -= Color.black * Time.deltaTime;
					}					
					showHintUpdateDelta += Time.deltaTime;
				}
				else {
					m_CurrentHintStatus = HintEnum.NONE;
					showHintUpdateDelta = 0;
					for (var i = 0; i < TextList.Length; i++) {
						// Subtracting black scaled by the current alpha sets alpha to exactly 0,
						// even if the last frame overshot below zero.
						TextList[i].color -= Color.black * TextList[i].color.a;
					}
				}
			}
		}

		public void OnInitUI() {
			initCount++;

			GameManager.MainSceneData.CanvasCtrl.OnSwitchHintButtonClickEnabled(false);
			GameManager.MainSceneData.CanvasCtrl.OnSwitchEnabledButtons(false);

			// Syncing the stored count before OnRefreshUI keeps it from seeing a change, so no
			// key-count clip plays on open.
			m_PreKeyCount = DataManager.CurrentHintKeyCount;
			KeyCountValueText.text = DataManager.CurrentHintKeyCount.ToString();

			OnRefreshUI(true);

			// initCount is 1 on the first call only, so the first open plays the In clip at normal
			// speed and later opens play it four times faster.
			if (initCount < 2) {
				m_Anim["HintUI@In"].speed = 1;
			}
			else {
				m_Anim["HintUI@In"].speed = 4;
			}	

			m_Anim.Play("HintUI@In");
		}

		/// <summary>
		/// With changeButtonActivePermission false, interactable flags are left as they are and
		/// only label colors and the key-count clip are updated, so a refresh during a pending flow
		/// does not re-enable buttons.
		/// </summary>
		public void OnRefreshUI(bool changeButtonActivePermission = true) {
			if (changeButtonActivePermission) {
				GetKeyByTweetButton.interactable = !DataManager.IsGettedKeyByTweet;
			}
			// Color.black * 0.4f adds 0.4 to the alpha of Utility.Alpha for the spent-tweet label;
			// otherwise the label is white.
			GetKeyByTweetButton.transform.GetChild(0).GetComponent<Text>().color = DataManager.IsGettedKeyByTweet ? Utility.Alpha + Color.black * 0.4f : Color.white;

			if (DataManager.IsDisableAds) {
				if (changeButtonActivePermission) {
					RemoveAdByKeyButton.interactable = false;
				}
				RemoveAdByKeyButton.transform.GetChild(0).GetComponent<Text>().color = Utility.Alpha + Color.black * 0.4f;
			}
			else {
				if (changeButtonActivePermission) {
					RemoveAdByKeyButton.interactable = true;
				}
				RemoveAdByKeyButton.transform.GetChild(0).GetComponent<Text>().color = Color.white;
			}

			if (changeButtonActivePermission) {
				GetHintByKeyButton.interactable = DataManager.CurrentHintKeyCount != 0;
			}
			GetHintByKeyButton.transform.GetChild(0).GetComponent<Text>().color = DataManager.CurrentHintKeyCount > 0 ? Color.white : Utility.Alpha + Color.black * 0.4f;

			// Example: stored 3, current 2 plays ChangeKeyCountDown; stored 2, current 5 plays
			// ChangeKeyCountUp; equal counts play nothing.
			if (m_PreKeyCount != DataManager.CurrentHintKeyCount) {
				m_Anim.Play(m_PreKeyCount < DataManager.CurrentHintKeyCount ? "HintUI@ChangeKeyCountUp" : "HintUI@ChangeKeyCountDown");
				m_PreKeyCount = DataManager.CurrentHintKeyCount;
			}
		}

		/// <summary>
		/// Re-enables the canvas buttons and refreshes with full permission, so interactable flags
		/// and the count clip follow the new DataManager state.
		/// </summary>
		public void OnCallBackRewardAdMovie() {
			GameManager.MainSceneData.CanvasCtrl.OnSwitchHintButtonClickEnabled(true);
			GameManager.MainSceneData.CanvasCtrl.OnSwitchEnabledButtons(true);
			OnRefreshUI();
		}

		/// <summary>
		/// Only the hint-button click is switched off here; the other canvas buttons keep their
		/// current state.
		/// </summary>
		public void OnClickRestore(Animation btnAnim) {
			btnAnim.Play("BtnClick");
			GameManager.MainSceneData.CanvasCtrl.OnSwitchHintButtonClickEnabled(false);
			IAPManager.I.OnRestore();
		}

		/// <summary>
		/// Switches the canvas buttons back on before Application.OpenURL leaves the app, so they
		/// work when the player returns.
		/// </summary>
		public void OnClickKojiroHashida(Animation btnAnim) {
			btnAnim.Play("BtnClick");
			GameManager.MainSceneData.CanvasCtrl.OnSwitchHintButtonClickEnabled(true);
			GameManager.MainSceneData.CanvasCtrl.OnSwitchEnabledButtons(true);
			Application.OpenURL("twitter://user?screen_name={0}".Replace("{0}", "SampleDeveloper"));
		}

		public void OnClickGetHintByKey(Animation btnAnim) {
			// With no keys the click does nothing at all, not even the button clip, so the count
			// cannot drop below zero here.
			if (DataManager.CurrentHintKeyCount == 0) return;
			btnAnim.Play("BtnClick");
			DataManager.CurrentHintKeyCount -= 1;
			m_CurrentHintStatus = HintEnum.SHOW_HINT_WAITING;
			GameManager.MainSceneData.CanvasCtrl.OnSwitchHintButtonClickEnabled(false);
			GameManager.MainSceneData.CanvasCtrl.OnSwitchEnabledButtons(false);
			// Refresh without permission: the drop in count starts the count-down clip while the
			// buttons stay locked until the hint flow finishes.
			OnRefreshUI(false);
		}

		public void OnClickGetKeyByMovie(Animation btnAnim) {
			btnAnim.Play("BtnClick");
			GameManager.MainSceneData.CanvasCtrl.OnSwitchHintButtonClickEnabled(false);
			GameManager.MainSceneData.CanvasCtrl.OnSwitchEnabledButtons(false);
			// Only the failure callback is passed; after the player closes the error dialog,
			// whatever the choice, the canvas buttons come back on.
			StartCoroutine(ThirdPartyManager.OnPlayAdMobRewardMovie(() => {
				// AdMobの再生に失敗した時
				DialogManager.Instance.SetLabel("Ok", "No", "Close");
				DialogManager.Instance.ShowSubmitDialog("動画の再生に失敗", "通信状況を確認してください。", (isSubmit) => {
					GameManager.MainSceneData.CanvasCtrl.OnSwitchHintButtonClickEnabled(true);
					GameManager.MainSceneData.CanvasCtrl.OnSwitchEnabledButtons(true);
				});
			}));
		}

		public void OnClickTitle(Animation btnAnim) {
			btnAnim.Play("BtnClick");
			GameManager.MainSceneData.CanvasCtrl.OnSwitchHintButtonClickEnabled(false);
			GameManager.MainSceneData.CanvasCtrl.OnSwitchEnabledButtons(false);
			DialogManager.Instance.SetLabel("はい", "いいえ", "閉じる");
			// Confirming leaves the buttons off and switches to the title scene; cancelling turns
			// them back on.
			DialogManager.Instance.ShowSelectDialog("タイトルへ戻りますか？", (isSubmit) => {
				if (isSubmit) {
					GameManager.OnSwitchEvent(GameEventEnum.TITLE, SceneSwitchAnimationEnum.FADE_SLOWLY);
				}
				else {
					GameManager.MainSceneData.CanvasCtrl.OnSwitchHintButtonClickEnabled(true);
					GameManager.MainSceneData.CanvasCtrl.OnSwitchEnabledButtons(true);
				}				
			});
		}

		/// <summary>
		/// Picks the hint from DataManager state and advances HintKey, so repeated requests in the
		/// same state step through a short series of hints.
		/// </summary>
		private void SetHintText() {
			string content = string.Empty;
			// Alignment and size are reset first because the hint3_2 branch changes them.
			HintText.alignment = TextAnchor.MiddleCenter;
			HintText.fontSize = 100;

			switch (DataManager.CurrentFieldKey) {
				case "1":
				case "2":
				case "3":
				case "4":
				case "5":
					if (!DataManager.IsField4BreakedFloor) {
						DataManager.HintKey = "hint1";
						content = "母猫を急いで追いかけて!!";
					}
					else {
						// Trace: after the floor is broken, the first request sets hint2_1, the
						// next hint2_2, then hint2_3, and every later request stays on hint2_3;
						// any other key restarts at hint2_1.
						if (DataManager.HintKey == "hint2_1" || DataManager.HintKey == "hint2_2" || DataManager.HintKey == "hint2_3") {
							if (DataManager.HintKey == "hint2_1") {
								DataManager.HintKey = "hint2_2";
								content = "落ちる穴と指の本数には\n\n関係性があるようだ";
							}
							else {
								DataManager.HintKey = "hint2_3";
								content = "落ちる順番は\n\n「４本」→「５本」→「０本」→   \n\n    →「２本」→「３本」→「５本」";
							}
						}
						else {
							DataManager.HintKey = "hint2_1";
							content = "外に咲いている花(手)を\n\nもう一度戻って確認してみよう";
						}
					}
					break;
				case "5_5_1":
				case "5_5_2":
				case "5_5_3":
				case "5_5_4":
				case "5_5_5":
				case "5_5_6":
				case "5_5_7":
				case "5_5_8":
					// This branch reads only the flag and leaves HintKey as it was.
					if (!DataManager.IsField5_5HandUped) {
						content = "紐(ひも)を引くと\n\n道は開かれる";
					}
					else {
						content = "道を塞いでいた黒い手は\n\n既に消えたようだ";
					}
					break;
				case "6":
					// Same stepping as the hint2 series: hint3_1, then hint3_2 (smaller
					// left-aligned list), then hint3_3 from then on.
					if (DataManager.HintKey == "hint3_1" || DataManager.HintKey == "hint3_2" || DataManager.HintKey == "hint3_3") {
						if (DataManager.HintKey == "hint3_1") {
							DataManager.HintKey = "hint3_2";
							HintText.fontSize = 90;
							HintText.alignment = TextAnchor.MiddleLeft;
							content = "絵は左から\n\n「ししまい」\n「とうきょうたわー」\n「るんば」\n「すぺーすしゃとる」\n「ばいおりん」\n「いす」\n「わし」";
						}
						else {
							DataManager.HintKey = "hint3_3";
							content = "紐(ひも)を引く順番は「しりとり」\n\nはじめは「とうきょうたわー」";
						}
					}
					else {
						DataManager.HintKey = "hint3_1";
						content = "紐(ひも)を引くと\n\n道は開かれる\n\n引く順番と後ろの絵は関係がある";
					}
					break;
				default:
					if (!DataManager.IsFixedPuzzle) {
						// Two-step series: the first request gives hint4_1, every later one
						// hint4_2.
						if (DataManager.HintKey == "hint4_1" || DataManager.HintKey == "hint4_2") {
							DataManager.HintKey = "hint4_2";
							content = "壁の絵はパズルになっている";
						}
						else {
							DataManager.HintKey = "hint4_1";
							content = "座布団の上でジャンプしてみよう";
						}
					}
					else {
						if (!DataManager.IsLastEnemyEmargenced) {
							DataManager.HintKey = "hint5";
							content = "右の扉が開いているよ";
						}
						else {
							if (DataManager.CurrentHandLeverStatusType == HandLeverStatusEnum.SET_TOP || 
								DataManager.CurrentHandLeverStatusType == HandLeverStatusEnum.SET_DOWN) {
								if (DataManager.IsEnemyKilled) {
									content = "ひたすら右へ進もう";
								}
								else {
									if (DataManager.IsOfudaBurninged) {
										if (DataManager.HintKey == "hint7_1" || DataManager.HintKey == "hint7_2") {
											DataManager.HintKey = "hint7_2";
											content = "火をつける前にリフトをあげよう";
										}
										else {
											DataManager.HintKey = "hint7_1";
											content = "火を使えば勝てるかも...\n\nしかし急がないと消えてしまう...\n\n最短ルートを確保しよう";
										}
									}
									else {
										// A status not listed here leaves content empty, so the
										// hint text is cleared.
										switch (DataManager.CurrentOfudaStatusType) {
											case OfudaStatusEnum.NONE:
												content = "リフトを下げて落ちてみよう";
												break;
											case OfudaStatusEnum.PEELOFFING:
											case OfudaStatusEnum.PEELOFFED:
												content = "御札が落ちている...！";
												break;
											case OfudaStatusEnum.PICKUPING:
											case OfudaStatusEnum.PICKUPED:
												content = "力が必要だ!例えば火とか...";
												break;
											case OfudaStatusEnum.TAKE_FIRE:
											case OfudaStatusEnum.BURNING:
												content = "この火を使えば勝てるかも...";
												break;
										}
									}
								}
							}
							else {
								DataManager.HintKey = "hint6";
								// A lever status not listed here leaves content empty, so the hint
								// text is cleared.
								switch (DataManager.CurrentHandLeverStatusType) {
									case HandLeverStatusEnum.NONE:
										content = "ひたすら左へ進もう";
										break;
									case HandLeverStatusEnum.PICKUPING:
									case HandLeverStatusEnum.PICKUPED:
										content = "腕はリフトを下げるのに使えそうだ";
										break;
									case HandLeverStatusEnum.SETING:
										content = "リフトを下げて落ちてみよう";
										break;
								}
							}
						}
					}
					break;
			}

			HintText.text = content;
		}

		/// <summary>
		/// Ends the panel opening: turns the canvas buttons back on, sets the tweet and ad buttons
		/// from DataManager, and syncs the stored count so the next refresh compares against the
		/// shown value.
		/// </summary>
		private void AnimInCmp() {
			GameManager.MainSceneData.CanvasCtrl.OnSwitchHintButtonClickEnabled(true);
			GameManager.MainSceneData.CanvasCtrl.OnSwitchEnabledButtons(true);
			GetKeyByTweetButton.interactable = !DataManager.IsGettedKeyByTweet;
			RemoveAdByKeyButton.interactable = !DataManager.IsDisableAds;
			m_PreKeyCount = DataManager.CurrentHintKeyCount;
		}

		/// <summary>
		/// Writes the new count into the label; the refresh that starts the count clip does not
		/// update this text itself.
		/// </summary>
		private void AnimChangekeyCountEvent() {
			KeyCountValueText.text = DataManager.CurrentHintKeyCount.ToString();
		}

		/// <summary>
		/// Acts only while a hint is waiting, so count changes from a tweet or ad reward end here
		/// without showing a hint.
		/// </summary>
		private void AnimChangeKeyCountCmp() {
			switch (m_CurrentHintStatus) {
				case HintEnum.SHOW_HINT_WAITING:
					showHintUpdateDelta = 0;
					SetHintText();
					m_CurrentHintStatus = HintEnum.SHOW_HINT_UPDATING;
					m_Anim.Play("HintUI@ShowHint");
					break;
			}
		}

		/// <summary>
		/// Gives the hint button back after the hint is shown; the other canvas buttons are left to
		/// other handlers.
		/// </summary>
		private void AnimShowHintCmp() {
			GameManager.MainSceneData.CanvasCtrl.OnSwitchHintButtonClickEnabled(true);
		}
	}
}
