// Stand-in for Dark Tonic's Master Audio: no sound device here, so each sound played prints one line.
using System;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SoundGroupAttribute : Attribute { }

    public class MasterAudio : MonoBehaviour
    {
        static void Played(string name)
        {
            if (!string.IsNullOrEmpty(name)) EngineHost.Print($"sound: {name}");
        }
        public static void PlaySound(string sType) => Played(sType);
        public static void PlaySound3DAtVector3(string sType, Vector3 sourcePosition, float volumePercentage = 1f, float? pitch = null,
            float delaySoundTime = 0f, string variationName = null, double? timeToSchedulePlay = null) => Played(sType);
        public static void PlaySound3DAtTransform(string sType, Transform sourceTrans) => Played(sType);
        /// <summary>
        /// Both stop calls do nothing in this stub, unlike Master Audio, where they stop the named
        /// sound's playing variations.
        /// </summary>
        public static void StopSoundGroupOfTransform(Transform trans, string sType) { }
        public static void StopAllOfSound(string sType) { }
    }
}
