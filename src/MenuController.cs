/*
 * Runs the main menu and its panel fades. Start stops all sounds, starts the menu music and
 * gathers the Image components under `menu` into `menuImages`, which every fade coroutine
 * recolours. Play fades the whole menu out and deactivates it, and the level-select back button
 * fades it back in. The hint and language buttons open a panel while only `menuImages` fade and
 * `menuObjects` are switched off; their back handlers first stop the stored fade in `menuFadeOut`
 * and then fade back in. Start also reads a flag on `PlayerPrefsController` and the saved "Sounds"
 * setting.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuController : MonoBehaviour
{
    /// <summary>
    /// Assigned in every Awake with no duplicate check, so the most recently awakened menu is the
    /// one other code reaches.
    /// </summary>
    public static MenuController i;

    public GameObject menu;
    /// <summary>
    /// Start only appends to this list, so images assigned in the inspector stay in it and are
    /// faded as well.
    /// </summary>
    public List<Image> menuImages;
    public List<GameObject> menuObjects;
    public GameObject hint;
    public GameObject language;
    public Image languageButton;
    public List<Sprite> languageSprites;

    public Sprite soundOn;
    public Sprite soundOff;
    public Image soundButton;

    /// <summary>
    /// Holds the running FadeOutMenu so a back click can stop it. Otherwise a fade still running
    /// when the panel closes would switch `menuObjects` off after FadeInMenu has turned them back
    /// on.
    /// </summary>
    Coroutine menuFadeOut;

    private void Awake()
    {
        i = this;
        // Runs in Awake, before this object's Start reads `_currentLanguage` in SetLanguageButton.
        LocalizationManager.i.init(LocalizationManager.GetApplicationSystemLanguage().ToString());
    }

    void Start()
    {
        SoundManager.i.StopAllSounds();    
        SoundManager.i.PlayLoop("music_menu");
        // The fades step by `Time.deltaTime`, which is scaled. With a time scale of 0 they would
        // advance only by the fixed 0.01 each frame.
        Time.timeScale = 1;

        // Collects images only one level deep. A child that has its own Image is added without its
        // children; otherwise the child's direct children are checked, and deeper descendants are
        // skipped.
        foreach (Transform child in menu.transform) 
        {
            var img = child.gameObject.GetComponent<Image>();
            if (img != null)
            {
                menuImages.Add(img);
            }
            else
            {
                foreach (Transform child2 in child)
                {
                    var img2 = child2.gameObject.GetComponent<Image>();
                    if (img2 != null)
                    {
                        menuImages.Add(img2);
                    }
                }
            }
        }

        SetLanguageButton();

        // One-shot flag: the menu is hidden for this load and the flag is cleared so the next menu
        // load shows it.
        if (PlayerPrefsController.i.loadFromGame)
        {
            menu.SetActive(false);
            PlayerPrefsController.i.loadFromGame = false;
        }

        // A default of 1 means sound counts as on when nothing has been saved yet.
        if (PlayerPrefs.GetInt("Sounds", 1) == 1)
        {
            soundButton.sprite = soundOn;
        }
        else
        {
            soundButton.sprite = soundOff;
        }
    }

    /// <summary>
    /// Maps a language code to an index 0–6 in `languageSprites`, so the list order must match. Any
    /// other code leaves the sprite unchanged.
    /// </summary>
    public void SetLanguageButton()
    {
        switch (LocalizationManager.i._currentLanguage)
        {
            case "en":
                languageButton.sprite = languageSprites[0];
                break;
            case "de":
                languageButton.sprite = languageSprites[1];
                break;
            case "es":
                languageButton.sprite = languageSprites[2];
                break;
            case "fr":
                languageButton.sprite = languageSprites[3];
                break;
            case "it":
                languageButton.sprite = languageSprites[4];
                break;
            case "pt":
                languageButton.sprite = languageSprites[5];
                break;
            case "ru":
                languageButton.sprite = languageSprites[6];
                break;
            default:
                break;
        }
    }

    public void OnPlayButtonClick()
    {
        StartCoroutine(FadeOut());
    }

    public void OnLevelSelectBackClick()
    {
        StartCoroutine(FadeIn());
    }

    public void OnHintClick()
    {
        menuFadeOut = StartCoroutine(FadeOutMenu(hint));
    }

    public void OnHintBackClick()
    {
        StopCoroutine(menuFadeOut);
        StartCoroutine(FadeInMenu(hint));
    }

    public void OnLanguageClick()
    {
        menuFadeOut = StartCoroutine(FadeOutMenu(language));
    }

    public void OnLanguageFlagClick()
    {
        StopCoroutine(menuFadeOut);
        StartCoroutine(FadeInMenu(language));
    }

    IEnumerator FadeOut()
    {
        var menuImg = menu.GetComponent<Image>();
        // Each frame alpha drops by `deltaTime` plus 0.01. At 60 fps (about 0.0167 s) that is
        // about 0.027 per frame, so the fade takes about 38 frames.
        for (float i = 1; i >= 0; i -= Time.deltaTime + 0.01f)
        {
            menuImg.color = new Color(1, 1, 1, i);
            foreach (Image img in menuImages)
            {
                img.color = new Color(1, 1, 1, i);
            }
            yield return null;
        }
        // The last alpha set is still slightly above 0; deactivating the menu hides what remains.
        menu.SetActive(false);
    }

    IEnumerator FadeIn()
    {
        var menuImg = menu.GetComponent<Image>();
        // Activated before the loop so the images are visible while they fade in.
        menu.SetActive(true);
        for (float i = 0; i <= 1; i += Time.deltaTime + 0.01f)
        {
            menuImg.color = new Color(1, 1, 1, i);
            foreach (Image img in menuImages)
            {
                img.color = new Color(1, 1, 1, i);
            }
            yield return null;
        }
        // The last step stops short of 1, so the images are made fully opaque at the end.
        menuImg.color = Color.white;
        foreach (Image img in menuImages)
        {
            img.color = Color.white;
        }
    }

    IEnumerator FadeOutMenu(GameObject toSetActive)
    {
        toSetActive.SetActive(true);
        // Unlike FadeOut, the menu's own Image is left alone, so only the listed images fade.
        for (float i = 1; i >= 0; i -= Time.deltaTime + 0.01f)
        {
            foreach (Image img in menuImages)
            {
                img.color = new Color(1, 1, 1, i);
            }
            yield return null;
        }
        menuObjects.ForEach(x => { x.SetActive(false); });
    }

    IEnumerator FadeInMenu(GameObject toSetInactive)
    {
        // Hides the panel and restores the menu objects at once; the images then fade up from
        // alpha 0.
        toSetInactive.SetActive(false);
        menuObjects.ForEach(x => { x.SetActive(true); });
        for (float i = 0; i <= 1; i += Time.deltaTime + 0.01f)
        {
            foreach (Image img in menuImages)
            {
                img.color = new Color(1, 1, 1, i);
            }
            yield return null;
        }
        foreach (Image img in menuImages)
        {
            img.color = Color.white;
        }
    }

    /// <summary>
    /// Takes the sprite target from the clicked button's argument rather than `soundButton`, and
    /// picks the sprite from `musicOn` after the toggle.
    /// </summary>
    public void OnSoundButtonClick(Image image)
    {
        SoundManager.i.ToggleSounds();
        if (SoundManager.i.musicOn)
        {
            image.sprite = soundOn;
        }
        else
        {
            image.sprite = soundOff;
        }
    }
}
