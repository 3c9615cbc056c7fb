namespace Brimelin.Tool
{
    /// <summary>
    /// 定数
    /// </summary>
    public static class Config
    {
        /// <summary>スワイプの方向を判定する距離（画面ピクセル）</summary>
        public const float JUDGE_INPUT_DISTANCE = 20f;
    }
}
