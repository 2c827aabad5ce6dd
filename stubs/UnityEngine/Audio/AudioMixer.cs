// Stand-in for the Unity engine: UnityEngine.Audio (AudioMixer, AudioMixerGroup, AudioMixerSnapshot).
// A mixer holds its groups, snapshots and exposed values; a blank one answers the names it is asked for.
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        [NonSerialized] readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();
        [NonSerialized] readonly List<AudioMixerSnapshot> snapshots = new List<AudioMixerSnapshot>();
        [NonSerialized] readonly Dictionary<string, float> values = new Dictionary<string, float>();
        [NonSerialized] internal AudioMixerSnapshot currentSnapshot;

        /// <summary>A blank mixer with its Master group (what stands in for a mixer asset).</summary>
        internal AudioMixer() { groups.Add(new AudioMixerGroup(this, "Master", "Master")); }

        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        internal AudioMixerGroup AddGroup(string name)
        {
            foreach (var g in groups) if (string.Equals(g.name, name, StringComparison.OrdinalIgnoreCase)) return g;
            var ng = new AudioMixerGroup(this, name, "Master/" + name);
            groups.Add(ng);
            return ng;
        }

        /// <summary>Groups whose path ("Master/Child/...") contains subPath, ignoring case; "" gives every group.
        /// A blank mixer has no other groups than those asked for, so a name it lacks becomes a group of that name.</summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            subPath = subPath ?? "";
            var l = groups.FindAll(g => g.path.IndexOf(subPath, StringComparison.OrdinalIgnoreCase) >= 0);
            if (l.Count == 0) { var parts = subPath.Trim('/').Split('/'); l.Add(AddGroup(parts[parts.Length - 1])); }
            return l.ToArray();
        }

        /// <summary>The snapshot of that name (a blank mixer makes it when first asked).</summary>
        public AudioMixerSnapshot FindSnapshot(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            foreach (var s in snapshots) if (s.name == name) return s;
            var ns = new AudioMixerSnapshot(this, name);
            snapshots.Add(ns);
            return ns;
        }

        /// <summary>Sets an exposed parameter (a blank mixer exposes every name).</summary>
        public bool SetFloat(string name, float value) { if (name == null) return false; values[name] = value; return true; }
        /// <summary>True with the value for a parameter that was set; false and 0 for one never set.</summary>
        public bool GetFloat(string name, out float value)
        {
            if (name != null && values.TryGetValue(name, out value)) return true;
            value = 0f;
            return false;
        }
        /// <summary>Returns an exposed parameter to its snapshot value (forgets what SetFloat stored).</summary>
        public bool ClearFloat(string name) { if (name == null) return false; values.Remove(name); return true; }
    }

    public class AudioMixerGroup : Object
    {
        [NonSerialized] readonly AudioMixer mixer;
        [NonSerialized] internal readonly string path;
        internal AudioMixerGroup(AudioMixer mixer, string name, string path) { this.mixer = mixer; this.name = name; this.path = path; }
        public AudioMixer audioMixer => mixer;
    }

    public class AudioMixerSnapshot : Object
    {
        [NonSerialized] readonly AudioMixer mixer;
        internal AudioMixerSnapshot(AudioMixer mixer, string name) { this.mixer = mixer; this.name = name; }
        public AudioMixer audioMixer => mixer;
        /// <summary>Makes this the mixer's current snapshot (the transition time passes unheard).</summary>
        public void TransitionTo(float timeToReach) { if (mixer != null) mixer.currentSnapshot = this; }
    }
}
