using System.Collections.Generic;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using UnityEngine;

namespace CoreScripts.SoundManagement
{
    /// <summary>
    /// Plays sounds by their names in the "sounds" of Paths.json on three channels: UI sounds and
    /// game effects at the common effects volume, atmosphere at the common music volume. A sound
    /// plays on a free AudioSource of its channel's child object; one is added when all are busy.
    /// Delays and fades run on Update.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        private class SoundSlot
        {
            public AudioSource Source;
            public string Name;
            public float Volume;
            /// <summary>Time the sound is due to start, or -1 when it is not waiting.</summary>
            public float StartTime = -1f;
            public float FadeTime;
            public float FadeLeft;
        }

        private class SoundChannel
        {
            public GameObject Root;
            public float CommonVolume = 1f;
            public readonly List<SoundSlot> Slots = new List<SoundSlot>();
        }

        private SoundChannel _uiSounds;
        private SoundChannel _gameFx;
        private SoundChannel _atmosphere;
        private SoundChannel[] _channels;

        public static SoundManager Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
            _uiSounds = CreateChannel("UiSounds");
            _gameFx = CreateChannel("GameFx");
            _atmosphere = CreateChannel("Atmosphere");
            _channels = new[] { _uiSounds, _gameFx, _atmosphere };
        }

        public void PlayUiSound(string soundName, float delay = 0f, float volume = 1f, bool loop = false)
        {
            Play(_uiSounds, soundName, delay, volume, loop);
        }

        /// <summary>
        /// Starts the effect even when the same one is already playing.
        /// </summary>
        public void PlayGameFxForced(string soundName, float delay = 0f, float volume = 1f, bool loop = false)
        {
            Play(_gameFx, soundName, delay, volume, loop);
        }

        public void StopGameFx(string soundName, float fadeTime = 0f)
        {
            Stop(_gameFx, soundName, fadeTime);
        }

        public void PlayAtmoshere(string soundName, float delay = 0f, float volume = 1f, bool loop = false)
        {
            Play(_atmosphere, soundName, delay, volume, loop);
        }

        public void StopAtmosphere(string soundName, float fadeTime = 0f)
        {
            Stop(_atmosphere, soundName, fadeTime);
        }

        /// <summary>
        /// Scales UI sounds and game effects, the playing ones too; 0 mutes them.
        /// </summary>
        public void SetCommonFxVolume(float volume)
        {
            SetCommonVolume(_uiSounds, volume);
            SetCommonVolume(_gameFx, volume);
        }

        public void SetCommonMusicVolume(float volume)
        {
            SetCommonVolume(_atmosphere, volume);
        }

        private SoundChannel CreateChannel(string channelName)
        {
            return new SoundChannel { Root = AssetResourcesManager.CreateEmptyGameObject(channelName, transform) };
        }

        private void Play(SoundChannel channel, string soundName, float delay, float volume, bool loop)
        {
            if (!AssetResourcesManager.Sounds.TryGetValue(soundName, out string path))
            {
                Debug.LogError(soundName + " not exist in sounds");
                return;
            }

            SoundSlot slot = channel.Slots.Find(s => s.StartTime < 0f && !s.Source.isPlaying);
            if (slot == null)
            {
                slot = new SoundSlot { Source = channel.Root.AddComponent<AudioSource>() };
                channel.Slots.Add(slot);
            }
            slot.Name = soundName;
            slot.Volume = volume;
            slot.FadeLeft = 0f;
            slot.Source.clip = Resources.Load<AudioClip>(path);
            slot.Source.loop = loop;
            slot.Source.volume = volume * channel.CommonVolume;
            slot.StartTime = Time.time + delay;
            if (delay <= 0f)
            {
                StartSlot(slot);
            }
        }

        /// <summary>
        /// Stops every playing or waiting sound of that name on the channel, at once or fading
        /// out over fadeTime seconds.
        /// </summary>
        private void Stop(SoundChannel channel, string soundName, float fadeTime)
        {
            foreach (SoundSlot slot in channel.Slots)
            {
                if (slot.Name != soundName)
                {
                    continue;
                }
                if (fadeTime > 0f && slot.Source.isPlaying)
                {
                    slot.FadeTime = slot.FadeLeft = fadeTime;
                }
                else
                {
                    slot.StartTime = -1f;
                    slot.Source.Stop();
                }
            }
        }

        /// <summary>
        /// Starts the sounds whose delay is over and turns down the fading ones.
        /// </summary>
        private void Update()
        {
            foreach (SoundChannel channel in _channels)
            {
                foreach (SoundSlot slot in channel.Slots)
                {
                    if (slot.StartTime >= 0f && Time.time >= slot.StartTime)
                    {
                        StartSlot(slot);
                    }
                    if (slot.FadeLeft > 0f)
                    {
                        slot.FadeLeft -= Time.deltaTime;
                        slot.Source.volume = slot.Volume * channel.CommonVolume * Mathf.Max(slot.FadeLeft, 0f) / slot.FadeTime;
                        if (slot.FadeLeft <= 0f)
                        {
                            slot.Source.Stop();
                        }
                    }
                }
            }
        }

        private static void StartSlot(SoundSlot slot)
        {
            slot.StartTime = -1f;
            slot.Source.Play();
        }

        private static void SetCommonVolume(SoundChannel channel, float volume)
        {
            channel.CommonVolume = volume;
            foreach (SoundSlot slot in channel.Slots)
            {
                slot.Source.volume = slot.Volume * volume;
            }
        }
    }
}
