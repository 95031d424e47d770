/*
 * Keeps one sound player alive across scenes, with two audio sources set in the editor: one for
 * short effects and one for music. Both on/off flags count as on when never saved. PlaySingle
 * checks the sound flag on each call, while the music flag is applied in Start and again whenever
 * MusicOn is set, so the music follows the flag at once.
 */
using UnityEngine;

namespace Ralleno.Managers
{
    /// <summary>
    /// Persistent player of the game's sounds: one-shot effects and the background music, each switched by a flag
    /// kept in PlayerPrefs.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        private const string SoundOnPlayerPrefsKey = "mw_sound_on";
        private const string MusicOnPlayerPrefsKey = "mw_music_on";

        public AudioSource EffectsSource;
        public AudioSource MusicSource;

        public AudioClip ClickSound;
        public AudioClip ClickMenuSound;
        public AudioClip LevelUpSound;
        public AudioClip OrderItemSound;
        public AudioClip PutOnClothesSound;
        public AudioClip RemoveClothesSound;
        public AudioClip ScrollMenuSound;
        public AudioClip StoreStartDragSound;
        public AudioClip StoreEndDragSound;
        public AudioClip StoreItemClickSound;
        public AudioClip StoreShelfClickSound;
        public AudioClip WinPrizeSound;

        public static SoundManager Instance { get; private set; }

        public static bool SoundOn
        {
            get { return PlayerPrefs.GetInt(SoundOnPlayerPrefsKey, 1) == 1; }
            set
            {
                PlayerPrefs.SetInt(SoundOnPlayerPrefsKey, value ? 1 : 0);
                // Saving at once keeps the choice even if the app closes before PlayerPrefs would
                // otherwise be written.
                PlayerPrefs.Save();
            }
        }

        public static bool MusicOn
        {
            get { return PlayerPrefs.GetInt(MusicOnPlayerPrefsKey, 1) == 1; }
            set
            {
                PlayerPrefs.SetInt(MusicOnPlayerPrefsKey, value ? 1 : 0);
                PlayerPrefs.Save();

                // With no manager alive yet, only the flag is stored; Start applies it later.
                if (Instance != null)
                {
                    Instance.UpdateMusic();
                }
            }
        }

        void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        void Start()
        {
            UpdateMusic();
        }

        public void PlaySingle(AudioClip clip)
        {
            // A clip slot left empty in the inspector is skipped silently.
            if (!SoundOn || clip == null)
            {
                return;
            }

            EffectsSource.PlayOneShot(clip);
        }

        private void UpdateMusic()
        {
            if (MusicOn)
            {
                // AudioSource.Play starts from the beginning, so setting MusicOn to true while
                // music plays restarts it.
                MusicSource.Play();
            }
            else
            {
                MusicSource.Stop();
            }
        }
    }
}
