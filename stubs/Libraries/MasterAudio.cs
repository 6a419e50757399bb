// Stand-in for Master Audio (DarkTonic.MasterAudio): no sound device; it keeps which sounds play
// (by name and transform) and the mute state, and prints each play, stop and mute change.
// Written from the callers in src/ and the library's public docs.
// As with the real one, the static calls need a MasterAudio object in the scene (Instance).
// A sound has no clip length here, so it counts as playing until it is stopped.
// A play while muted is still recorded: it plays muted.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        sealed class Playing
        {
            public string sound;
            public Transform source;   // null for a 2D play
        }

        static readonly List<Playing> playing = new List<Playing>();

        static MasterAudio()
        {
            Host.Reset += () =>
            {
                playing.Clear();
                IsMuted = false;
                Instance = null;
            };
        }

        public static MasterAudio Instance { get; private set; }

        public static bool IsMuted { get; private set; }

        public static bool IsPlaying(string soundName) => playing.Exists(p => p.sound == soundName);


        void Awake()
        {
            Instance = this;
        }

        void OnDestroy()
        {
            if (Instance != this)
                return;
            Instance = null;
            playing.Clear();
        }

        public static void PlaySoundAndForget(string soundName)
        {
            if (!Ready("play " + soundName))
                return;
            playing.Add(new Playing { sound = soundName });
            Debug.Log("[MasterAudio] play " + soundName + (IsMuted ? " (muted)" : ""));
        }

        public static void PlaySound3DAtTransformAndForget(string soundName, Transform sourceTrans)
        {
            if (!Ready("play " + soundName))
                return;
            playing.Add(new Playing { sound = soundName, source = sourceTrans });
            Debug.Log("[MasterAudio] play " + soundName + " at " + NameOf(sourceTrans) + (IsMuted ? " (muted)" : ""));
        }

        public static void StopAllOfSound(string soundName)
        {
            if (!Ready("stop " + soundName))
                return;
            playing.RemoveAll(p => p.sound == soundName);
            Debug.Log("[MasterAudio] stop " + soundName);
        }

        public static void StopAllSoundsOfTransform(Transform sourceTrans)
        {
            if (!Ready("stop the sounds of " + NameOf(sourceTrans)))
                return;
            playing.RemoveAll(p => p.source != null && p.source == sourceTrans);
            Debug.Log("[MasterAudio] stop the sounds of " + NameOf(sourceTrans));
        }

        public static void MuteEverything()
        {
            if (!Ready("mute"))
                return;
            if (IsMuted)
                return;
            IsMuted = true;
            Debug.Log("[MasterAudio] mute");
        }

        public static void UnmuteEverything()
        {
            if (!Ready("unmute"))
                return;
            if (!IsMuted)
                return;
            IsMuted = false;
            Debug.Log("[MasterAudio] unmute");
        }

        static bool Ready(string call)
        {
            if (Instance != null)
                return true;
            Debug.LogWarning("[MasterAudio] no MasterAudio in the scene: " + call + " ignored");
            return false;
        }

        static string NameOf(Transform t) => t == null ? "null" : t.name;
    }
}
