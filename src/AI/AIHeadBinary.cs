/*
 * Header for AI data, made of a six-slot ID, a six-slot version, a four-byte attribute field and a
 * JSON text payload. The marshalling attributes fix the sizes of the first three fields.
 */
using UnityEngine;

namespace AI
{
    public struct AIHeadBinary
    {
        /// <summary>
        /// The ID value for AI data. Its two characters fit within the six slots that ID is
        /// marshalled with.
        /// </summary>
        public const string AI_ID = "AI";

        /// <summary>AIID</summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 6)] // ID長("AI")
        public string ID;
        /// <summary>バージョン</summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 6)] // ID長("000.00")
        public string Ver;
        /// <summary>属性</summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 4)] // byte型数
        public byte[] Type;
        /// <summary>データ</summary>
        public string json;

        /// <summary>
        /// Attribute kinds. NON, with value 0, is the only member.
        /// </summary>
        public enum TYPE
        {
            NON = 0,
        }
    }
}
