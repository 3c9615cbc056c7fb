namespace Brimelin.Enum
{
    /// <summary>
    /// シーン切り替え演出
    /// </summary>
    public enum SceneSwitchAnimationEnum
    {
        /// <summary>
        /// Passed with a game event to GameManager.OnSwitchEvent to choose the transition.
        /// </summary>
        NONE,
        FADE_VERY_SLOWLY,
        FADE_SLOWLY,
        FADE_FAST,
    }
}
