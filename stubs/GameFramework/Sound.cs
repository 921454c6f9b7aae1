// Stands in for the framework's sound: PlaySoundParams and ISoundGroup (GameFramework.Sound) and
// SoundComponent (UnityGameFramework.Runtime). No audio: playing records the sound in its group;
// a sound that does not loop counts as playing until the next frame. Groups are made on first use.
using System.Collections.Generic;
using GameFramework.Sound;
using UnityEngine;

namespace GameFramework.Sound
{
    public sealed class PlaySoundParams
    {
        public bool Loop { get; set; }
        public bool MuteInSoundGroup { get; set; }
    }

    public interface ISoundGroup
    {
        string Name { get; }
        bool Mute { get; set; }
    }
}

namespace UnityGameFramework.Runtime
{
    public sealed class PlayingSound
    {
        public int SerialId { get; internal set; }
        public string SoundAssetName { get; internal set; }
        public string SoundGroupName { get; internal set; }
        public PlaySoundParams Params { get; internal set; }
        internal int Frame;
    }

    public sealed class SoundComponent : GameFrameworkComponent
    {
        sealed class SoundGroup : ISoundGroup
        {
            public string Name { get; set; }
            public bool Mute { get; set; }
        }

        readonly List<SoundGroup> m_Groups = new List<SoundGroup>();
        readonly List<PlayingSound> m_Playing = new List<PlayingSound>();
        int m_Serial;

        public IReadOnlyList<PlayingSound> PlayingSounds => m_Playing;

        /// <summary>The group of that name, made on first use.</summary>
        public ISoundGroup GetSoundGroup(string soundGroupName)
        {
            var group = m_Groups.Find(g => g.Name == soundGroupName);
            if (group == null) m_Groups.Add(group = new SoundGroup { Name = soundGroupName });
            return group;
        }

        public void Mute(string soundGroupName, bool mute) => GetSoundGroup(soundGroupName).Mute = mute;

        public int PlaySound(string soundAssetName, string soundGroupName, PlaySoundParams playSoundParams)
        {
            int serialId = ++m_Serial;
            GetSoundGroup(soundGroupName);
            m_Playing.Add(new PlayingSound { SerialId = serialId, SoundAssetName = soundAssetName, SoundGroupName = soundGroupName,
                Params = playSoundParams ?? new PlaySoundParams(), Frame = Time.frameCount });
            return serialId;
        }

        public bool StopSound(int serialId) => m_Playing.RemoveAll(s => s.SerialId == serialId) > 0;

        private void Update()
        {
            int frame = Time.frameCount;
            m_Playing.RemoveAll(s => !s.Params.Loop && s.Frame < frame);
        }
    }
}
