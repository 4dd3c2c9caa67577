// Stand-in for Unity's AudioSource: holds its settings and knows when its clip would be playing; no
// sound is made.
namespace UnityEngine
{
    /// <summary>
    /// Plays nothing, but <see cref="isPlaying"/> follows Unity: true from Play until Stop or Pause,
    /// or until the clip's length (over the pitch) has passed, unless it loops.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private bool _playing;
        private float _endTime;
        private float _oneShotEndTime = float.NegativeInfinity;

        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;

        /// <summary>0 is 2D sound, 1 is fully 3D.</summary>
        public float spatialBlend;

        public bool isPlaying => (_playing && (loop || Time.time < _endTime)) || Time.time < _oneShotEndTime;

        public void Play()
        {
            if (clip == null)
            {
                return;
            }

            _playing = true;
            _endTime = Time.time + Duration(clip);
        }

        public void Stop()
        {
            _playing = false;
            _oneShotEndTime = float.NegativeInfinity;
        }

        public void Pause() => Stop();

        /// <summary>Plays a clip once beside the current one, without changing <see cref="clip"/>.</summary>
        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
            if (oneShot == null)
            {
                return;
            }

            _oneShotEndTime = Mathf.Max(_oneShotEndTime, Time.time + Duration(oneShot));
        }

        private float Duration(AudioClip audioClip) => pitch != 0f ? audioClip.length / Mathf.Abs(pitch) : float.PositiveInfinity;
    }
}
