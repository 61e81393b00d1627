// Stand-in for UnityGameFramework's SoundComponent: sound groups ("Music", "Sound", "UISound" from the start, more
// on first use) with their mute state; nothing is heard, PlaySound keeps what was played (the last 100 sounds).
using System.Collections.Generic;
using System.Linq;
using GameFramework.Sound;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public sealed class SoundComponent : GameFrameworkComponent
    {
        private sealed class SoundGroup : ISoundGroup
        {
            public string Name { get; set; }
            public bool Mute { get; set; }
            public float Volume { get; set; } = 1f;
        }

        /// <summary>One played sound.</summary>
        public sealed class PlayedSound
        {
            public int SerialId;
            public string AssetName;
            public string GroupName;
            public bool Muted;
            public float Volume;
            public float Time;
            public object UserData;
        }

        private const int PlayedKept = 100;
        private readonly Dictionary<string, SoundGroup> m_Groups = new Dictionary<string, SoundGroup>();
        private readonly List<PlayedSound> m_Played = new List<PlayedSound>();
        private int m_Serial;

        public SoundComponent()
        {
            foreach (string name in new[] { "Music", "Sound", "UISound" }) AddSoundGroup(name);
        }

        /// <summary>What was played, oldest first.</summary>
        public IReadOnlyList<PlayedSound> PlayedSounds { get { return m_Played; } }

        public bool HasSoundGroup(string soundGroupName) { return m_Groups.ContainsKey(soundGroupName); }

        public ISoundGroup GetSoundGroup(string soundGroupName)
        {
            return m_Groups.TryGetValue(soundGroupName ?? string.Empty, out SoundGroup group) ? group : null;
        }

        public ISoundGroup[] GetAllSoundGroups() { return m_Groups.Values.ToArray<ISoundGroup>(); }

        public bool AddSoundGroup(string soundGroupName)
        {
            if (string.IsNullOrEmpty(soundGroupName) || m_Groups.ContainsKey(soundGroupName)) return false;
            m_Groups.Add(soundGroupName, new SoundGroup { Name = soundGroupName });
            return true;
        }

        /// <summary>Plays the sound in its group (muted if the group is) and returns its serial id.</summary>
        public int PlaySound(string soundAssetName, string soundGroupName, int priority = 0, float volumeInSoundGroup = 1f, object userData = null)
        {
            AddSoundGroup(soundGroupName);
            SoundGroup group = m_Groups[soundGroupName];
            m_Played.Add(new PlayedSound
            {
                SerialId = ++m_Serial, AssetName = soundAssetName, GroupName = soundGroupName, Muted = group.Mute,
                Volume = volumeInSoundGroup * group.Volume, Time = UnityEngine.Time.time, UserData = userData,
            });
            if (m_Played.Count > PlayedKept) m_Played.RemoveAt(0);
            return m_Serial;
        }
    }
}
