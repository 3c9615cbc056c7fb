/*
 * Serializable root of the field file, holding one entry per field.
 */
namespace Brimelin.Class
{
    /// <summary>
    /// フィールド設定ファイル（Field.json）
    /// </summary>
    [System.Serializable]
    public class FieldClass
    {
        public FieldDataClass[] FieldList;
    }
}
