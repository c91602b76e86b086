/*
 * Keeps one persistent audio player with three AudioSources: `musicSource` for music via PlayLoop,
 * `oneShotSource` for effects and `loopSource` for a looping effect. Clips are looked up by name
 * in `sounds`. Muting is kept in `musicOn`, saved to the PlayerPrefs key "Sounds" and applied as
 * volume 0 or 1 on all three sources. Start restores it from the saved value.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager i;

    public AudioSource musicSource;
    public AudioSource oneShotSource;
    public AudioSource loopSource;
    public bool musicOn = true;

    public List<Sound> sounds;
    [System.Serializable]
    public class Sound
    {
        public string name;
        public AudioClip audio;
    }

    private void Awake()
    {
        if (i != null)
        {
            // Unlike PlayerPrefsController, a duplicate destroys its whole GameObject.
            Destroy(gameObject);
            return;
        }
        i = this;
        DontDestroyOnLoad(this);
    }

    public void PlayOneShot(string clipName)
    {
        // Takes the first entry whose name matches, so names in `sounds` should be unique.
        var clip = sounds.FirstOrDefault(x => x.name == clipName).audio;
        oneShotSource.PlayOneShot(clip);
    }

    public void PlayLoop(string clipName)
    {
        var clip = sounds.FirstOrDefault(x => x.name == clipName).audio;
        // Stops before swapping the clip so the new clip starts from the beginning. Whether it
        // repeats depends on the source's own loop setting.
        musicSource.Stop();
        musicSource.clip = clip;
        musicSource.Play();
    }

    public void PlayLoopSound(string clipName)
    {
        var clip = sounds.FirstOrDefault(x => x.name == clipName).audio;
        loopSource.Stop();
        loopSource.clip = clip;
        loopSource.Play();
    }

    public void StopLoopSound()
    {
        loopSource.Stop();
    }

    public void ToggleSounds()
    {
        // Muting only sets volumes, so sources keep playing silently and become audible again when
        // toggled back.
        musicOn = !musicOn;
        if (!musicOn)
        {
            PlayerPrefs.SetInt("Sounds", 0);
            musicSource.volume = 0;
            oneShotSource.volume = 0;
            loopSource.volume = 0;
        }
        else
        {
            PlayerPrefs.SetInt("Sounds", 1);
            musicSource.volume = 1;
            oneShotSource.volume = 1;
            loopSource.volume = 1;
        }
    }

    public void StopAllSounds()
    {
        musicSource.Stop();
        oneShotSource.Stop();
        loopSource.Stop();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Restores the saved mute state; an unset key counts as sound on.
        if (PlayerPrefs.GetInt("Sounds", 1) == 1)
        {
            musicOn = true;
            musicSource.volume = 1;
            oneShotSource.volume = 1;
            loopSource.volume = 1;
        }
        else
        {
            musicOn = false;
            musicSource.volume = 0;
            oneShotSource.volume = 0;
            loopSource.volume = 0;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
