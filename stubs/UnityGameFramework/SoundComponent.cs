// Stand-in for UnityGameFramework's SoundComponent: sound groups ("Music", "Sound", "UISound" from the start, more
// on first use) with their mute state; nothing is heard, PlaySound hands out the played sound's serial id.
using System.Collections.Generic;
using GameFramework.Sound;

namespace UnityGameFramework.Runtime
{
    public sealed class SoundComponent : GameFrameworkComponent
    {
        private sealed class SoundGroup : ISoundGroup
        {
            public bool Mute { get; set; }
        }

        private readonly Dictionary<string, SoundGroup> m_Groups = new Dictionary<string, SoundGroup>();
        private int m_Serial;

        public SoundComponent()
        {
            foreach (string name in new[] { "Music", "Sound", "UISound" }) AddSoundGroup(name);
        }

        public ISoundGroup GetSoundGroup(string soundGroupName)
        {
            return m_Groups.TryGetValue(soundGroupName ?? string.Empty, out SoundGroup group) ? group : null;
        }

        public bool AddSoundGroup(string soundGroupName)
        {
            if (string.IsNullOrEmpty(soundGroupName) || m_Groups.ContainsKey(soundGroupName)) return false;
            m_Groups.Add(soundGroupName, new SoundGroup());
            return true;
        }

        /// <summary>Plays the sound in its group and returns its serial id.</summary>
        public int PlaySound(string soundAssetName, string soundGroupName, int priority = 0, float volumeInSoundGroup = 1f, object userData = null)
        {
            AddSoundGroup(soundGroupName);
            return ++m_Serial;
        }
    }
}
