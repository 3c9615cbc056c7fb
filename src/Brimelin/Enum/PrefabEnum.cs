namespace Brimelin.Enum
{
    /// <summary>
    /// プレハブの種類
    /// </summary>
    public enum PrefabEnum
    {
        /// <summary>
        /// Category passed with a prefab name to LoadManager.OnGetPrefab, for example FIELD with a
        /// field's prefab name.
        /// </summary>
        FIELD,
        CHARACTER,
        OBJECT,
        UI,
    }
}
