/*
 * Lets the player pick a language: a click stores the code in the localization manager and the
 * "lang" player preference, then refreshes the three hint texts and the menu's language button.
 */
using TMPro;
using UnityEngine;

public class LanguageSelection : MonoBehaviour
{

    public TextMeshProUGUI hint1;

    public TextMeshProUGUI hint2;

    public TextMeshProUGUI hint3;

    void Start()
    {
        SetTexts();
    }

    public void OnLanguageButtonClick(string lang)
    {
        LocalizationManager.i._currentLanguage = lang;
        PlayerPrefs.SetString("lang", lang);
        SetTexts();
        MenuController.i.SetLanguageButton();
    }

    public void SetTexts()
    {
        hint1.text = LocalizationManager.i.GetText(LString.INSTR_A);
        hint2.text = LocalizationManager.i.GetText(LString.INSTR_B);
        hint3.text = LocalizationManager.i.GetText(LString.INSTR_C);
    }
}
