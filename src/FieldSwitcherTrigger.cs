using Brimelin.Enum;
using Brimelin.Manager;
using UnityEngine;

/// <summary>
/// The way to the next field: the player entering it saves the next field key and the side to
/// start from there, then switches to it. The way back to field 1 after the enemy is killed plays
/// the ending instead, once.
/// </summary>
public class FieldSwitcherTrigger : MonoBehaviour
{
    public string NextFieldKey;
    [SerializeField] private PlayerPositionEnum NextPlayerPositionType;
    [SerializeField] private CameraPositionEnum NextCameraPositionType;

    private bool m_IsSwitched;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (m_IsSwitched || !FieldEventTrigger.IsCurrentPlayer(other)) return;
        m_IsSwitched = true;
        DataManager.CurrentFieldKey = NextFieldKey;
        PlayerController.CurrentPositionType = NextPlayerPositionType;
        CameraManager.CurrentPositionType = NextCameraPositionType;
        if (NextFieldKey == "1" && DataManager.IsEnemyKilled && !DataManager.IsField1EndingEnded)
        {
            GameManager.OnSwitchEvent(GameEventEnum.ENDING, SceneSwitchAnimationEnum.FADE_SLOWLY);
        }
        else
        {
            GameManager.OnSwitchEvent(GameEventEnum.MAIN, SceneSwitchAnimationEnum.FADE_FAST);
        }
    }
}
