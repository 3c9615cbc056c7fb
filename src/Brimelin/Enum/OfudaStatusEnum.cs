namespace Brimelin.Enum
{
    /// <summary>
    /// 御札の状態
    /// </summary>
    public enum OfudaStatusEnum
    {
        /// <summary>
        /// Order matters: the player treats PICKUPING and every later value as a charm being
        /// carried.
        /// </summary>
        NONE,
        PEELOFFING,
        PEELOFFED,
        PICKUPING,
        PICKUPED,
        TAKE_FIRE,
        BURNING,
    }
}
