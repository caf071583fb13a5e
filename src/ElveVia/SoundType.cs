/*
 * Sound categories; BGM is 0, the default value, and Unknown is 4.
 */
using UnityEngine;

namespace ElveVia
{
    public enum SoundType
    {
        BGM,
        SE,
        VOICE,
        OneShot,
        Unknown
    };
}
