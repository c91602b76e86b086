using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelFlag : MonoBehaviour
{
    private Image flagImage;

    private Button flagButton;

    private TextMeshProUGUI levelText;

    //Locked or available
    private bool locked;

    public string levelName;

    //will be put in text on flag, for example 1 or 2 (first flag in first world, first flag in second world) 
    public int levelId;

    //stars represent earned stars in this level count,
    //represented by disabled gameobjects - and the activated one is activated.  
    public List<GameObject> stars;

    void Start()
    {
        flagImage = GetComponent<Image>();
        flagButton = GetComponent<Button>();
        //first child in hierarchy is Text gameobject
        levelText = gameObject.transform.GetChild(0).gameObject.GetComponent<TextMeshProUGUI>();

        levelText.text = levelId.ToString();

        SetLockState();

        SetStars();
    }

    //Gets state of flag and sets images respectively
    void SetLockState()
    {
        int state = PlayerPrefsController.GetLevelUnlocked(levelId);

        // Level 1 is always unlocked whatever is saved, so its stars are always shown.
        if (levelId == 1)
        {
            locked = false;
        }
        else if (state == 0)
        {
            locked = true;
            flagImage.sprite = MenuAssetHolder.i.flagClosedSprite;
            flagButton.enabled = false;
        }
    }

    void SetStars()
    {
        if (!locked)
        {
            int stars = PlayerPrefsController.GetLevelStars(levelName);
            
            // Star objects are activated in the order 0, 2, 1, so the second star earned is
            // element 2; stars must hold three entries, and counts other than 1 to 3 show none.
            if (stars == 1){
                this.stars[0].SetActive(true);
            }
            else if (stars == 2)
            {
                this.stars[0].SetActive(true);
                this.stars[2].SetActive(true);
            }
            else if (stars == 3)
            {
                this.stars[0].SetActive(true);
                this.stars[2].SetActive(true);
                this.stars[1].SetActive(true);
            }
        }
        
    }


    public void OnFlagClick()
    {
        // Level name and id are saved before loading scene index 1, which reads them to know what
        // to play.
        PlayerPrefsController.SetMapName(levelName);
        PlayerPrefsController.SetLevelId(levelId);
        SceneManager.LoadSceneAsync(1);
    }
}
