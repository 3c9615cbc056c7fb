namespace Brimelin.Enum
{
    /// <summary>
    /// フィールドのトリガーイベント（TAP_ACTION 以降はタップ対象）
    /// </summary>
    public enum TriggerEventEnum
    {
        /// <summary>
        /// The order is relied on: the player compares against TAP_ACTION, so tap targets must come
        /// after it and other triggers before it.
        /// </summary>
        ENEMY_EMARGENCE,
        BREAK_FLOOR,
        FALLING_START,
        FALLING_END,
        HAND_COLLISION,
        TAP_ACTION,
        HAND_LEVER,
        HAND_LEVER_SET,
        OFUDA,
        FIRE,
    }
}
