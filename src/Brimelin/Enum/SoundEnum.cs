namespace Brimelin.Enum
{
    /// <summary>
    /// サウンドの種類
    /// </summary>
    public enum SoundEnum
    {
        /// <summary>
        /// BGM_MAIN starts after the main scene's load animation when the player was spawned there,
        /// and DEAD plays when the player dies.
        /// </summary>
        BGM_TITLE,
        BGM_MAIN,
        DEAD,
        DOOR_OPEN,
        FLOOR_OPEN,
        HAND_DOWN,
        HAND_SET,
        HAND_SWITCH,
        HAND_UP,
        OFUDA_DROP,
        PUZZLE_SLIDE,
        RIFT,
    }
}
