namespace Brimelin.Enum
{
    /// <summary>
    /// 設定ファイルの種類
    /// </summary>
    public enum JsonEnum
    {
        SOUND,
        FIELD,
        TEXT,
    }
}
