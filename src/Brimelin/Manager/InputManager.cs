/*
 * Turns one touch at a time into player commands each frame. A press records a base point and
 * start time. Each drag farther than Config.JUDGE_INPUT_DISTANCE from that point sets a direction
 * and moves the base point. While the finger is down, that direction goes to the player controller
 * every frame. A release becomes a tap or a move end.
 */
using UnityEngine;
using Brimelin.Tool;
using Brimelin.Base;

namespace Brimelin.Manager{
	public class InputManager : BaseSingletonMonoBehaviour<InputManager> {
		public bool IsTouchingHorizontal{ get; private set; }
		private Vector2 m_InputBasePosition;
		private Vector2 m_AddCurrentDistance;
		private float m_TouchBeganTime;
		private bool m_IsVirginMove;
		private bool m_IsTouchIng;

		private void Update(){
			InputPlayerUpdate();
		}

		private void InputPlayerUpdate(){
			switch(Utility.GetTouchInfo){
			case Utility.TouchInfo.Began:
				m_InputBasePosition = Utility.GetTouchPosition;
				m_AddCurrentDistance = Vector2.zero;
				m_TouchBeganTime = Time.realtimeSinceStartup;
				m_IsVirginMove = true;
				IsTouchingHorizontal = false;
				m_IsTouchIng = true;
				break;
			case Utility.TouchInfo.Ended:
				// A tap needs release within 0.3 s of real time and no threshold crossing, so a
				// quick touch that crossed the threshold still ends a move.
				if(Time.realtimeSinceStartup - m_TouchBeganTime < 0.3f && m_IsVirginMove){
					if(GameManager.MainSceneData != null && GameManager.MainSceneData.PlayerCtrl != null){
						GameManager.MainSceneData.PlayerCtrl.OnTapAction();
					}
				}else{
					if(GameManager.MainSceneData != null && GameManager.MainSceneData.PlayerCtrl != null){
						GameManager.MainSceneData.PlayerCtrl.OnAddMoveEnd();
					}
				}
				IsTouchingHorizontal = false;
				m_IsTouchIng = false;
				break;
			}

			if(m_IsTouchIng){
				if(Vector2.Distance(m_InputBasePosition,Utility.GetTouchPosition) > Config.JUDGE_INPUT_DISTANCE){
					m_AddCurrentDistance = Vector2.zero;
					Vector2 input = (Vector2)Utility.GetTouchPosition - m_InputBasePosition;
					// A unit-vector component of at least 0.5 means within 60 degrees of that
					// axis, so diagonals set both axes: a drag of (30, 40) gives (0.6, 0.8), right
					// plus up.
					if(input.normalized.x >= 0.5f){
						IsTouchingHorizontal = true;
						m_AddCurrentDistance += Vector2.right;
					}else if(input.normalized.x <= -0.5f){
						IsTouchingHorizontal = true;
						m_AddCurrentDistance += Vector2.left;
					}else{
						IsTouchingHorizontal = false;
					}

					if(input.normalized.y >= 0.5f){
						m_AddCurrentDistance += Vector2.up;
					}else if(input.normalized.y <= -0.5f){
						m_AddCurrentDistance += Vector2.down;
					}
					// Later steps are measured from here, and the direction stays as set until the
					// next crossing, so it is still sent while the finger rests.
					m_InputBasePosition = Utility.GetTouchPosition;
					m_IsVirginMove = false;
				}

				if(GameManager.MainSceneData != null && GameManager.MainSceneData.PlayerCtrl != null){
					GameManager.MainSceneData.PlayerCtrl.OnAddMoveNormalizedDistance(m_AddCurrentDistance);
				}
			}
		}
	}
}
