/*
 * Holds one hand's setup and runtime state; Field6Controller fills the hidden fields at start and
 * updates them as it raises and lowers the hand.
 */
using UnityEngine;

namespace Brimelin.Class
{
    [System.Serializable]
    public class Field6HandClass
    {
        public int No;
        public Transform HandTF;
        [HideInInspector]
        public string TriggerParentStr;
        [HideInInspector]
        public Vector3 DefaultLocalPosition;
        [HideInInspector]
        public float MoveDeltaTimeY;
        [HideInInspector]
        public bool IsTaped;
        [HideInInspector]
        public bool IsPositionTop;
    }
}
