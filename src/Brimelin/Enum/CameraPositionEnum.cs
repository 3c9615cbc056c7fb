namespace Brimelin.Enum
{
    /// <summary>
    /// カメラの初期化位置
    /// </summary>
    public enum CameraPositionEnum
    {
        /// <summary>
        /// DEFALUT is value 0, so it is what an unset field of this type holds.
        /// </summary>
        DEFALUT,
        RIGHT,
        LEFT,
        CENTER,
    }
}
