namespace Brimelin.Enum
{
    /// <summary>
    /// ゲームイベント（履歴が空の時はBOOT）
    /// </summary>
    public enum GameEventEnum
    {
        /// <summary>
        /// The main scene checks ENDING to let field 1 set up its own player and camera.
        /// </summary>
        BOOT,
        TITLE,
        MAIN,
        HINT,
        ENDING,
    }
}
