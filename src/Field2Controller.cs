/*
 * Field with no scene-specific behaviour: it hides the AdMob banner before the load animation and
 * ignores every trigger event.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Brimelin.Base;
using Brimelin.Enum;
using Brimelin.Manager;
using Brimelin.Tool;

public class Field2Controller : BaseFieldMonoBehaviour {

	public override void OnSceneLoadAnimationBefore () {
		ThirdPartyManager.OnHideAdMobBanner ();
	}

	public override void OnSceneLoadAnimationAfter () {
	}

	public override void OnTriggerEventEnter (TriggerEventEnum eventTriggerType, GameObject triggerGO)
	{
	}
	public override void OnTriggerEventStay (TriggerEventEnum eventTriggerType, GameObject triggerGO)
	{
	}
	public override void OnTriggerEventExit (TriggerEventEnum eventTriggerType, GameObject triggerGO)
	{
	}
}
