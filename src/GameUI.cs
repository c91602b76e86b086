/*
 * Handles the in-game menus through the static i: pause, fast forward, restart confirmation, the
 * hint and language panels, and the win and failed screens. ShowWin records progress through
 * PlayerPrefsController, unlocking the next level and storing a star rating from the castle's
 * remaining hp. Scene buttons load build index 1 to replay or index 0 for level select. Choosing a
 * language updates LocalizationManager and PlayerPrefs, then SetTexts and SetLanguageButton
 * refresh the localized labels and the flag sprite.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameUI : MonoBehaviour 
{
    public static GameUI i;

    public GameObject pause;
    public bool isFastForward;
    /// <summary>
    /// True while the hint or language panel is open in place of the pause panel.
    /// </summary>
    public bool pausePopUps;
    public GameObject selectedFastForward;

    public GameObject hint;

    public GameObject language;
    public Image languageButton;
    public List<Sprite> languageSprites;

    public GameObject failed;

    public GameObject win;

    public GameObject reset;

    public GameObject star1;
    public GameObject star2;
    public GameObject star3;

    public TextMeshProUGUI reset1;
    public TextMeshProUGUI reset2;
    public TextMeshProUGUI yes;
    public TextMeshProUGUI no;

    public TextMeshProUGUI levelCompleted;
    public TextMeshProUGUI levelCompleted1;
    public TextMeshProUGUI levelCompleted2;

    public TextMeshProUGUI levelFailed;
    public TextMeshProUGUI levelFailed1;
    public TextMeshProUGUI levelFailed2;

    public TextMeshProUGUI hint1;
    public TextMeshProUGUI hint2;
    public TextMeshProUGUI hint3;

    public TextMeshProUGUI tutorialIndicator;
    public TextMeshProUGUI tutorialBuildSpot;
    public TextMeshProUGUI tutorialBuildSelect;
    public TextMeshProUGUI tutorialBuildConfirm;

    private void Awake()
    {
        i = this;
    }

    private void Start() 
    {
        // Labels take the language that LocalizationManager holds when the scene starts.
        SetTexts();
        SetLanguageButton();
    }

    public void ShowFailed() 
    {
        failed.SetActive(true);
        // Both result screens dismiss the pause panel with its PauseAway animation.
        pause.GetComponent<Animator>().Play("PauseAway");
    }

    public void ShowWin() 
    {
        // Unlocks the next level id with value 1 before the stars are worked out.
        PlayerPrefsController.SetLevelUnlocked(PlayerPrefsController.levelId + 1, 1);
        win.SetActive(true);
        pause.GetComponent<Animator>().Play("PauseAway");

        // Stars come from the castle's remaining hp: 400 or more gives 3, 200 to 399 gives 2, and
        // less gives 1. Saved stars are only raised, so with 3 saved and hp 250 the record stays 3
        // while two stars are shown.
        if (CastleHP.i.hp >= 400) 
        {
            if (PlayerPrefsController.GetLevelStars(MapLoader.i.selectedMapName) < 3) 
            {
                PlayerPrefsController.SetLevelStars(MapLoader.i.selectedMapName, 3);
            }
            star1.SetActive(true);
            star2.SetActive(true);
            star3.SetActive(true);
        } 
        else if (CastleHP.i.hp >= 200) 
        {
            if (PlayerPrefsController.GetLevelStars(MapLoader.i.selectedMapName) < 2) 
            {
                PlayerPrefsController.SetLevelStars(MapLoader.i.selectedMapName, 2);
            }
            star1.SetActive(true);
            star2.SetActive(true);
        } 
        else 
        {
            // One star is written only when nothing is saved yet, so it never replaces a better
            // result.
            if (PlayerPrefsController.GetLevelStars(MapLoader.i.selectedMapName) == 0) 
            {
                PlayerPrefsController.SetLevelStars(MapLoader.i.selectedMapName, 1);
            }
            star1.SetActive(true);
        }
    }

    public void OnPauseButtonClick() 
    {
        pause.SetActive(true);
        // Stops game time. OnPlayButtonClick here only plays the close animation and does not set
        // timeScale.
        Time.timeScale = 0f;
    }

    public void OnPlayButtonClick() 
    {
        pause.GetComponent<Animator>().Play("PauseAway");
    }

    public void OnFastForwardClick() 
    {
        // Toggles between speed 1 and speed 2. The value is written directly, so it replaces the
        // current timeScale, including 0 from pause.
        isFastForward = !isFastForward;

        if (isFastForward == false) 
        {
            Time.timeScale = 1f;
            selectedFastForward.SetActive(false);
        }
        else 
        {
            Time.timeScale = 2f;
            selectedFastForward.SetActive(true);
        }
    }

    public void OnRestartButtonClick() 
    {
        reset.SetActive(true);
    }

    public void OnRestartEndGameClick() 
    {
        // Reloads scene index 1 to restart, the same as the confirm button below.
        SceneManager.LoadScene(1);
    }

    public void OnRestartYesButtonClick() 
    {
        SceneManager.LoadScene(1);
    }

    public void OnRestartNoButtonClick() 
    {
        reset.GetComponent<Animator>().Play("ResetAway");
    }

    public void OnNextLevelClick() 
    {
        PlayerPrefsController.i.SetNextLevel();
        // A levelId of 0 after SetNextLevel goes to level select instead of loading the gameplay
        // scene.
        if (PlayerPrefsController.levelId == 0) 
        {
            OnLevelSelectButtonClick();
        }
        else 
        {
            SceneManager.LoadScene(1);
        }
    }

    public void OnLevelSelectButtonClick() 
    {
        PlayerPrefsController.i.loadFromGame = true;
        SceneManager.LoadScene(0);
    }

    public void OnHintButtonClick() 
    {
        pausePopUps = true;
        hint.SetActive(true);
        pause.GetComponent<Animator>().Play("PauseAway");
    }

    public void OnHintBackButtonClick() 
    {
        pausePopUps = false;
        hint.SetActive(false);
        // Going back reopens the pause panel that OnHintButtonClick sent away.
        pause.SetActive(true);
    }

    public void OnLanguageButtonClick() 
    {
        pausePopUps = true;
        language.SetActive(true);
        pause.GetComponent<Animator>().Play("PauseAway");
    }

    public void OnLanguageFlagButtonClick(string lang) 
    {
        pausePopUps = false;
        language.SetActive(false);
        pause.SetActive(true);
        // Applies the language code now and also saves it under the lang key.
        LocalizationManager.i._currentLanguage = lang;
        PlayerPrefs.SetString("lang", lang);
        SetTexts();
        SetLanguageButton();
    }

    private void SetTexts() 
    {
        hint1.text = LocalizationManager.i.GetText(LString.INSTR_A);
        hint2.text = LocalizationManager.i.GetText(LString.INSTR_B);
        hint3.text = LocalizationManager.i.GetText(LString.INSTR_C);

        reset1.text = LocalizationManager.i.GetText(LString.CONFIRM_RESET1);
        reset2.text = LocalizationManager.i.GetText(LString.CONFIRM_RESET2);
        yes.text = LocalizationManager.i.GetText(LString.YES);
        no.text = LocalizationManager.i.GetText(LString.NO);

        levelCompleted.text = LocalizationManager.i.GetText(LString.LEVEL_COMPLETED);
        levelCompleted1.text = LocalizationManager.i.GetText(LString.GOOD_JOB1);
        levelCompleted2.text = LocalizationManager.i.GetText(LString.GOOD_JOB2);

        levelFailed.text = LocalizationManager.i.GetText(LString.LEVEL_FAILED);
        levelFailed1.text = LocalizationManager.i.GetText(LString.TRY_AGAIN1);
        levelFailed2.text = LocalizationManager.i.GetText(LString.TRY_AGAIN2);
    }

    private void SetLanguageButton() 
    {
        // Each code maps to a fixed sprite index from 0 to 6, so languageSprites needs seven
        // entries in this order. Any other code leaves the sprite unchanged.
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
        }
    }
}
