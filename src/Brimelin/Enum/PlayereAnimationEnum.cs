namespace Brimelin.Enum
{
    /// <summary>
    /// プレイヤーの状態
    /// </summary>
    public enum PlayereAnimationEnum
    {
        /// <summary>
        /// A jump can start only from IDLE, and DEAD stops all movement in the player's Update.
        /// </summary>
        IDLE,
        JUMP,
        FALLING,
        DEAD,
    }
}
