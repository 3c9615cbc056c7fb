namespace Brimelin.Enum
{
    /// <summary>
    /// レバー（腕）の状態
    /// </summary>
    public enum HandLeverStatusEnum
    {
        /// <summary>
        /// The player advances from NONE to SET_TOP in order, then toggles between SET_TOP and
        /// SET_DOWN through the SWITCHING values.
        /// </summary>
        NONE,
        PICKUPING,
        PICKUPED,
        SETING,
        SET_TOP,
        SWITCHING_DOWN,
        SET_DOWN,
        SWITCHING_TOP,
    }
}
