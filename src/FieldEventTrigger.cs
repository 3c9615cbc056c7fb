using Brimelin.Enum;
using Brimelin.Manager;
using UnityEngine;

/// <summary>
/// A trigger collider with an event type: the player entering, staying in or leaving it reaches the
/// field through the main scene controller, with this trigger's object.
/// </summary>
public class FieldEventTrigger : MonoBehaviour
{
    public TriggerEventEnum TriggerEventType;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (IsCurrentPlayer(other)) GameManager.MainSceneData.SceneCtrl.OnTriggerEventEnter(TriggerEventType, gameObject);
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (IsCurrentPlayer(other)) GameManager.MainSceneData.SceneCtrl.OnTriggerEventStay(TriggerEventType, gameObject);
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (IsCurrentPlayer(other)) GameManager.MainSceneData.SceneCtrl.OnTriggerEventExit(TriggerEventType, gameObject);
    }

    /// <summary>
    /// Only the player of the current main scene counts, not one left in a scene being unloaded.
    /// </summary>
    public static bool IsCurrentPlayer(Collider2D other)
    {
        PlayerController player = other.GetComponent<PlayerController>();
        return player != null && player == GameManager.MainSceneData.PlayerCtrl && GameManager.MainSceneData.SceneCtrl != null;
    }
}
