/*
 * Handles taps on tower spots and drives a pop-up menu for building, upgrading and selling towers.
 * Update raycasts on each left click and, unless a tower menu button was hit, starts
 * WaitForAnimationEnd for every TowerButton spot under the pointer, first hiding an open pop-up.
 * The coroutine moves and clamps the pop-up over the spot, plays its show animation, then fills
 * it. Spots whose id is a key in TowerSpawner.i.towersList get upgrade and sell buttons; other
 * spots get build buttons with level-1 prices. On mapWood1 the first opening pauses time with a
 * hint, which HideTowerPopUp clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TowerTouchController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the instance that awoke last; other code reaches the controller through it.
    /// </summary>
    public static TowerTouchController i;
    public GameObject towerPopUp;
    public GameObject towerHideButton;
    public ScrollRect scrollRect;

    private Animator towerPopUpAnim;
    /// <summary>
    /// Set to the tapped spot's transform each time the pop-up opens.
    /// </summary>
    public Transform currentTowerParent;

    [Serializable]
    public class TowerButtons
    {
        public TowerBehaviour.TowerType towerType;
        public GameObject button;
    }
    public List<TowerButtons> towerButtons;
    public GameObject upgradeButton;
    public GameObject sellButton;
    public float sellPrice;
    /// <summary>
    /// Incremented before it is assigned, so the first spot gets id 1; an id of 0 marks a spot that
    /// has not yet been numbered.
    /// </summary>
    public int towerId = 0;

    /// <summary>
    /// The spot the open menu refers to; SetUpdateButtons reads its id.
    /// </summary>
    public TowerButton actualTowerButton;

    /// <summary>
    /// Size of the pop-up's parent rect, read once in Start and used as the bounds for clamping the
    /// pop-up.
    /// </summary>
    private float width, height;

    public GameObject decription;
    public GameObject hintSelect, hintBuild;
    /// <summary>
    /// Stays true until HideTowerPopUp closes the tutorial hint on mapWood1.
    /// </summary>
    public bool firstTime = true;

    void Awake()
    {
        i = this;
    }

    void Start()
    {
        towerPopUpAnim = towerPopUp.GetComponent<Animator>();
        width = towerPopUp.transform.parent.gameObject.GetComponent<RectTransform>().rect.width;
        height = towerPopUp.transform.parent.gameObject.GetComponent<RectTransform>().rect.height;
    }
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            // A zero direction makes RaycastAll return the colliders that overlap the tapped world
            // point.
            RaycastHit2D[] hitInfo = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(mousePos), Vector2.zero);
            // A hit tagged UITowerButton means the tap landed on a menu button, so the spot
            // underneath is not handled.
            if (hitInfo.Any(x => x.collider.tag == "UITowerButton"))
                return;
            // The loop variable i shadows the static field i inside this loop.
            for (int i = 0; i < hitInfo.Length; i++)
            {
                // RaycastHit2D converts to true only when it has a collider.
                if(hitInfo[i])
                {
                    TowerButton towerButton = hitInfo[i].transform.gameObject.GetComponent<TowerButton>();
                    if(towerButton != null) // clicked on tower spot
                    {
                        bool wait = false;
                        // A positive x scale is taken to mean the pop-up is showing, so it is
                        // hidden and the coroutine waits for the hide clip.
                        if(towerPopUp.transform.localScale.x > 0)
                        {
                            HideTowerPopUp();
                            wait = true;
                        }
                        StartCoroutine(WaitForAnimationEnd(wait, hitInfo[i], towerButton));
                    }
                }
            }
        }
    }

    public void HideTowerPopUp()
    {
        // The tutorial resume, hide animation, scroll re-enable and child-1 resets run only while
        // layer 0 is in the show state; the loop and TowerSpawner resets below run on every call.
        AnimatorStateInfo state = towerPopUpAnim.GetCurrentAnimatorStateInfo(0);
        if (state.IsName("towerPopUpShow"))
        {
            if (MapLoader.i.selectedMapName == "mapWood1" && firstTime)
            {
                hintSelect.SetActive(false);
                hintBuild.SetActive(false);
                Time.timeScale = 1;
                firstTime = false;
            }
            towerPopUpAnim.Play("towerPopUpHide");
            towerHideButton.SetActive(false);
            scrollRect.enabled = true;
            foreach (TowerButtons tb in i.towerButtons)
            {
                tb.button.transform.GetChild(1).gameObject.SetActive(false);
            }
            upgradeButton.transform.GetChild(1).gameObject.SetActive(false);
            sellButton.transform.GetChild(1).gameObject.SetActive(false);
        }
        foreach (TowerButtons tb in this.towerButtons)
        {
            tb.button.SetActive(false);
            tb.button.transform.GetChild(1).gameObject.SetActive(false);
        }
        TowerSpawner.i.radius.SetActive(false);
        TowerSpawner.i.sellButton.transform.GetChild(1).gameObject.SetActive(false);
        TowerSpawner.i.updateButton.transform.GetChild(1).gameObject.SetActive(false);
    }

    IEnumerator WaitForAnimationEnd(bool wait, RaycastHit2D hitInfo, TowerButton towerButton)
    {
        if (wait)
        {
            // The first clip of the controller supplies the wait length; WaitForSeconds uses
            // scaled time.
            float animationLength = towerPopUpAnim.runtimeAnimatorController.animationClips[0].length;
            yield return new WaitForSeconds(animationLength);
        }

        scrollRect.enabled = false;

        // The hit object's name must match an entry in GameData.i.towerButtons, since
        // FirstOrDefault gives null when none matches; the pop-up goes to the centre of that
        // entry's renderer bounds.
        Vector3 pos = GameData.i.towerButtons.FirstOrDefault(x => x.name == hitInfo.transform.gameObject.name).gameObject.GetComponent<Renderer>().bounds.center;
        // Only x and y follow the spot; the pop-up keeps its own z.
        towerPopUp.transform.position = new Vector3(pos.x, pos.y, towerPopUp.transform.position.z);

        RectTransform towerPopUpRect = towerPopUp.GetComponent<RectTransform>();
        // The unclamped position is kept so the radius can be offset back onto the spot when the
        // pop-up is shifted.
        Vector2 oldPos = towerPopUpRect.anchoredPosition;
        RectTransform tsRadius = TowerSpawner.i.radius.GetComponent<RectTransform>();
        // Lower clamp: with oldPos.y = 200 the pop-up moves to 256 and the radius to y = -56, so
        // 256 - 56 = 200 puts it on the spot; the description moves above the pop-up.
        if (towerPopUpRect.anchoredPosition.y < 256)
        {
            towerPopUpRect.anchoredPosition = new Vector2(towerPopUpRect.anchoredPosition.x, 256);
            tsRadius.anchoredPosition = new Vector2(0, oldPos.y - 256);
            decription.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 200);
        }
        else if (towerPopUpRect.anchoredPosition.y > height-251)
        {
            // Upper clamp: with height 1080 and oldPos.y = 900 the pop-up goes to 829 and the
            // radius to 251 - 180 = 71, and 829 + 71 = 900.
            towerPopUpRect.anchoredPosition = new Vector2(towerPopUpRect.anchoredPosition.x, height-251);
            tsRadius.anchoredPosition = new Vector2(0, 251 - (height - oldPos.y));
            decription.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -186.6f);
        }
        else
        {
            // No vertical clamp is needed, so the radius stays centred on the pop-up.
            tsRadius.anchoredPosition = Vector2.zero;
            decription.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -186.6f);
        }

        if (towerPopUpRect.anchoredPosition.x < 144)
        {
            // Horizontal clamp keeps the radius y set above: oldPos.x = 100 gives pop-up x 144 and
            // radius x -44.
            towerPopUpRect.anchoredPosition = new Vector2(144, towerPopUpRect.anchoredPosition.y);
            tsRadius.anchoredPosition = new Vector2(oldPos.x - 144, tsRadius.anchoredPosition.y);
        }
        else if (towerPopUpRect.anchoredPosition.x > width-144)
        {
            // With width 1920 and oldPos.x = 1850 the pop-up goes to 1776 and the radius to 144 -
            // 70 = 74.
            towerPopUpRect.anchoredPosition = new Vector2(width - 144, towerPopUpRect.anchoredPosition.y);
            tsRadius.anchoredPosition = new Vector2(144 - (width - oldPos.x), tsRadius.anchoredPosition.y);
        }

        currentTowerParent = hitInfo.transform;

        towerHideButton.SetActive(true);
        towerPopUpAnim.Play("towerPopUpShow");

        // Ids are handed out lazily the first time a spot is opened.
        if (towerButton.id == 0)
            towerButton.id = ++towerId;
        actualTowerButton = towerButton;
        decription.SetActive(false);
        // A key in towersList means a tower already stands on this spot.
        if (TowerSpawner.i.towersList.ContainsKey(towerButton.id))
        {
            SetUpdateButtons();
        }
        else
        {
            SetTowerButtons();
            SetTowerPrices();
        }
        // Waits the length of the first clip again, after the show animation starts, before
        // showing the hint.
        float animationLength2 = towerPopUpAnim.runtimeAnimatorController.animationClips[0].length;
        yield return new WaitForSeconds(animationLength2);
        if(MapLoader.i.selectedMapName == "mapWood1" && firstTime)
        {
            hintSelect.transform.GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = LocalizationManager.i.GetText(LString.TUTORIAL_BUILD_SELECT);
            GameData.i.hintBuild.SetActive(false);
            hintSelect.SetActive(true);
            // Pauses the game until HideTowerPopUp sets timeScale back to 1.
            Time.timeScale = 0;
        }
    }
    void SetUpdateButtons()
    {
        foreach (TowerButtons tb in this.towerButtons)
        {
            tb.button.SetActive(false);
            tb.button.transform.GetChild(1).gameObject.SetActive(false);
        }
        upgradeButton.SetActive(false);
        // The caller has already checked that the id is a key in towersList.
        TowerBehaviour t = TowerSpawner.i.towersList.FirstOrDefault(x => x.Key == actualTowerButton.id).Value;
        // Upgrades are offered only below level 3, priced at the next level.
        if(t.level < 3)
        {
            upgradeButton.SetActive(true);
            upgradeButton.transform.GetChild(0).GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = "$" + Tower.GetTowerPrice(t.level + 1, t.towerType).ToString();
        }
        // The radius display takes a diameter, so the tower's radius is doubled.
        TowerSpawner.i.SetRadius(t.radius * 2);

        sellButton.SetActive(true);
        sellPrice = 0;
        // Refund is 80% of the prices of every level up to the current one: a level 2 tower with
        // level prices 100 and 150 sells for 250 × 0.8 = 200. The last branch covers level 3 and
        // any other level.
        if (t.level == 1)
        {
            sellPrice = Tower.GetTowerPrice(t.level, t.towerType) * 0.8f;
        }
        else if (t.level == 2)
        {
            sellPrice = Tower.GetTowerPrice(t.level, t.towerType) + Tower.GetTowerPrice(t.level - 1, t.towerType);
            sellPrice = sellPrice * 0.8f;
        }
        else
        {
            sellPrice = Tower.GetTowerPrice(t.level, t.towerType) + Tower.GetTowerPrice(t.level - 1, t.towerType) + Tower.GetTowerPrice(t.level - 2, t.towerType);
            sellPrice = sellPrice * 0.8f;
        }
        // The float is printed with ToString, so fractional refunds show their decimals.
        sellButton.transform.GetChild(0).GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = "$" + sellPrice.ToString();
    }
    void SetTowerButtons()
    {
        upgradeButton.SetActive(false);
        sellButton.SetActive(false);
        // Only counts of 2 to 5 are laid out; any other count activates no build buttons here.
        int towerCount = GameData.i.activeLevelsData.towers.Count;
        if(towerCount == 2)
        {
            // Each level entry is uppercased and matched to a TowerType name; an entry with no
            // match leaves FirstOrDefault with null.
            GameObject t1 = towerButtons.FirstOrDefault(x => x.towerType.ToString() == GameData.i.activeLevelsData.towers[0].ToUpper()).button;
            GameObject t2 = towerButtons.FirstOrDefault(x => x.towerType.ToString() == GameData.i.activeLevelsData.towers[1].ToUpper()).button;

            t1.SetActive(true);
            t2.SetActive(true);

            // Positions are offsets from the pop-up centre, placing the buttons side by side.
            t1.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-100,0);
            t2.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(100, 0);
        }
        else if (towerCount == 3)
        {
            // Three towers: two buttons on top, one below.
            GameObject t1 = towerButtons.FirstOrDefault(x => x.towerType.ToString() == GameData.i.activeLevelsData.towers[0].ToUpper()).button;
            GameObject t2 = towerButtons.FirstOrDefault(x => x.towerType.ToString() == GameData.i.activeLevelsData.towers[1].ToUpper()).button;
            GameObject t3 = towerButtons.FirstOrDefault(x => x.towerType.ToString() == GameData.i.activeLevelsData.towers[2].ToUpper()).button;

            t1.SetActive(true);
            t2.SetActive(true);
            t3.SetActive(true);

            t1.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-80, 70);
            t2.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(80, 70);
            t3.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -100);
        }
        else if (towerCount == 4)
        {
            // Four towers: a two-by-two grid.
            GameObject t1 = towerButtons.FirstOrDefault(x => x.towerType.ToString() == GameData.i.activeLevelsData.towers[0].ToUpper()).button;
            GameObject t2 = towerButtons.FirstOrDefault(x => x.towerType.ToString() == GameData.i.activeLevelsData.towers[1].ToUpper()).button;
            GameObject t3 = towerButtons.FirstOrDefault(x => x.towerType.ToString() == GameData.i.activeLevelsData.towers[2].ToUpper()).button;
            GameObject t4 = towerButtons.FirstOrDefault(x => x.towerType.ToString() == GameData.i.activeLevelsData.towers[3].ToUpper()).button;

            t1.SetActive(true);
            t2.SetActive(true);
            t3.SetActive(true);
            t4.SetActive(true);

            t1.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-80, 70);
            t2.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(80, 70);
            t3.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-80, -70);
            t4.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(80, -70);
        }
        else if (towerCount == 5)
        {
            // Five towers: a pentagon-like ring with one button at the top.
            GameObject t1 = towerButtons.FirstOrDefault(x => x.towerType.ToString() == GameData.i.activeLevelsData.towers[0].ToUpper()).button;
            GameObject t2 = towerButtons.FirstOrDefault(x => x.towerType.ToString() == GameData.i.activeLevelsData.towers[1].ToUpper()).button;
            GameObject t3 = towerButtons.FirstOrDefault(x => x.towerType.ToString() == GameData.i.activeLevelsData.towers[2].ToUpper()).button;
            GameObject t4 = towerButtons.FirstOrDefault(x => x.towerType.ToString() == GameData.i.activeLevelsData.towers[3].ToUpper()).button;
            GameObject t5 = towerButtons.FirstOrDefault(x => x.towerType.ToString() == GameData.i.activeLevelsData.towers[4].ToUpper()).button;

            t1.SetActive(true);
            t2.SetActive(true);
            t3.SetActive(true);
            t4.SetActive(true);
            t5.SetActive(true);

            t1.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-100, 25);
            t2.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 100);
            t3.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(100, 25);
            t4.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-65, -80);
            t5.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(65, -80);
        }
    }

    void SetTowerPrices()
    {
        foreach (TowerButtons tb in this.towerButtons)
        {
            // Prices are written for every configured button, including ones SetTowerButtons left
            // inactive.
            tb.button.transform.GetChild(0).GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = "$" + Tower.GetTowerPrice(1, tb.towerType).ToString();
        }
    }
}
