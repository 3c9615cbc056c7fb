namespace Brimelin.Enum
{
    /// <summary>
    /// プレイヤーの初期化位置
    /// </summary>
    public enum PlayerPositionEnum
    {
        /// <summary>
        /// CENTER is value 0 and is also the fallback start position.
        /// </summary>
        CENTER,
        RIGHT,
        LEFT,
    }
}
