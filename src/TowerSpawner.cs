/*
 * Builds, upgrades and sells towers on tower slots through a two-call flow. A call while the
 * passed select object is hidden only previews: it shows select, a range circle sized by SetRadius
 * and stats from SetDescription. A call while select is shown confirms, charges or refunds
 * GameController.i.coins and hides the popup. Placed towers live in towersList, keyed by the
 * slot's TowerButton id, which is how upgrade and sell find them. Every action works on the slot
 * TowerTouchController.i currently holds, so actualTowerButton and currentTowerParent must be set
 * first, and Awake must have published TowerSpawner.i.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class TowerSpawner : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awakened spawner; other scripts reach this instance
    /// through it.
    /// </summary>
    public static TowerSpawner i;
    public GameObject towerPopUp;
    /// <summary>
    /// Level-1 prefabs, one per tower type, each instantiated by the matching Spawn method:
    /// archerStoneLvl1 serves STONE, archerIceLvl1 serves ICE, and so on.
    /// </summary>
    public GameObject archerTowerLvl1, archerStoneLvl1, archerIceLvl1, archerFireLvl1, archerLightningLvl1;
    
    //Popup data
    public TextMeshProUGUI towerNameText, towerDescText, towerDamageText,towerTimeText;
    /// <summary>
    /// The radius object is both the range indicator that SetRadius resizes and the point where new
    /// towers are placed. Child 1 of sellButton and of updateButton is hidden when the other button
    /// is armed.
    /// </summary>
    public GameObject radius, sellButton, updateButton;

    /// <summary>
    /// Maps a slot's TowerButton id to the tower built there. Dictionary.Add throws on a repeated
    /// key, so each slot holds one tower until OnSellButtonClick removes its entry.
    /// </summary>
    public Dictionary<int, TowerBehaviour> towersList = new Dictionary<int, TowerBehaviour>();

    /// <summary>
    /// Cleared after the first SetDescription call on mapWood1, so the tutorial hint switch happens
    /// once per spawner instance.
    /// </summary>
    private bool firstTime = true;


    public void Awake()
    {
        i = this;
    }

    /// <summary>
    /// The first call, with select hidden, previews the archer tower: it deactivates child 1 of
    /// every slot button, shows select, sizes the range circle from level-1 data and fills the
    /// popup. The second call, with select still shown, hides select and places the tower on the
    /// current slot if coins reach the level-1 price. In either outcome the popup is then hidden.
    /// </summary>
    public void SpawnArcherTower(GameObject select)
    {
        if (select.activeInHierarchy)
        {
            select.SetActive(false);

            // The level-1 price is checked here and deducted below, after the tower's level has
            // just been set to 1, so both reads give the same amount.
            if (GameController.i.coins >= Tower.GetTowerPrice(1, TowerBehaviour.TowerType.ARCHER))
            {
                // Passing false positions the copy relative to spawnParent; its world position is
                // overwritten just below.
                var tower = Instantiate(archerTowerLvl1, SpawnEnemies.i.spawnParent, false);
                // TowerBehaviour is added and configured in the same frame, so towerType and level
                // are set before its Start runs.
                tower.AddComponent(typeof(TowerBehaviour));
                var towerBehaviour = tower.GetComponent<TowerBehaviour>();
                towerBehaviour.towerType = TowerBehaviour.TowerType.ARCHER;
                towerBehaviour.level = 1;
                // Uses the range circle's world x and y as the build point, with z set to zero.
                tower.transform.position = new Vector3(radius.transform.position.x, radius.transform.position.y, 0);
                // Then copies local y into local z, so depth within spawnParent follows height: a
                // local y of -2.5 gives a z of -2.5.
                tower.transform.localPosition = new Vector3(tower.transform.localPosition.x, tower.transform.localPosition.y, tower.transform.localPosition.y);
                // Hides the empty slot's sprite and its first child's sprite; OnSellButtonClick
                // turns both back on.
                TowerTouchController.i.currentTowerParent.gameObject.GetComponent<SpriteRenderer>().enabled = false;
                TowerTouchController.i.currentTowerParent.GetChild(0).gameObject.GetComponent<SpriteRenderer>().enabled = false;
                // Registers the tower under the slot id so that upgrade and sell can find it.
                towersList.Add(TowerTouchController.i.actualTowerButton.id, towerBehaviour);
                GameController.i.coins -= Tower.GetTowerPrice(towerBehaviour.level, towerBehaviour.towerType);
                SoundManager.i.PlayOneShot("polozenie_defense");
            }
            else
            {
                SoundManager.i.PlayOneShot("not_enough_money");
            }
            // Runs for both outcomes, closing the popup after a purchase or after a refusal.
            TowerTouchController.i.HideTowerPopUp();
        }
        else
        {
            // Deactivates child 1 of every slot button so no other option stays armed. Select is
            // activated after this loop, so it ends up shown even if it is one of those children.
            foreach (var tb in TowerTouchController.i.towerButtons)
            {
                tb.button.transform.GetChild(1).gameObject.SetActive(false);
            }
            
            select.SetActive(true);
            // Entry 0 holds the level-1 stats. Doubling turns the radius into the circle's width
            // and height: a radius of 150 gives a 300 by 300 indicator.
            SetRadius(TowersData.i.towerArchers[0].radius * 2);
            SetDescription(TowerBehaviour.TowerType.ARCHER,1);
            TowerTouchController.i.decription.SetActive(true);
        }
    }

    /// <summary>
    /// Same two-call flow as SpawnArcherTower, using archerStoneLvl1, TowerType.STONE and
    /// towerStone[0]. Here the range circle is sized before select is shown.
    /// </summary>
    public void SpawnStoneTower(GameObject select)
    {
        if (select.activeInHierarchy)
        {
            select.SetActive(false);

            if (GameController.i.coins >= Tower.GetTowerPrice(1, TowerBehaviour.TowerType.STONE))
            {
                var tower = Instantiate(archerStoneLvl1, SpawnEnemies.i.spawnParent, false);
                tower.AddComponent(typeof(TowerBehaviour));
                var towerBehaviour = tower.GetComponent<TowerBehaviour>();
                towerBehaviour.towerType = TowerBehaviour.TowerType.STONE;
                towerBehaviour.level = 1;
                tower.transform.position = new Vector3(radius.transform.position.x, radius.transform.position.y, 0);
                tower.transform.localPosition = new Vector3(tower.transform.localPosition.x, tower.transform.localPosition.y, tower.transform.localPosition.y);
                TowerTouchController.i.currentTowerParent.gameObject.GetComponent<SpriteRenderer>().enabled = false;
                TowerTouchController.i.currentTowerParent.GetChild(0).gameObject.GetComponent<SpriteRenderer>().enabled = false;
                towersList.Add(TowerTouchController.i.actualTowerButton.id, towerBehaviour);
                GameController.i.coins -= Tower.GetTowerPrice(towerBehaviour.level, towerBehaviour.towerType);
                SoundManager.i.PlayOneShot("polozenie_defense");
            }
            else
            {
                SoundManager.i.PlayOneShot("not_enough_money");
            }
            TowerTouchController.i.HideTowerPopUp();
        }
        else
        {
            foreach (var tb in TowerTouchController.i.towerButtons)
            {
                tb.button.transform.GetChild(1).gameObject.SetActive(false);
            }
            SetRadius(TowersData.i.towerStone[0].radius * 2);
            select.SetActive(true);
            SetDescription(TowerBehaviour.TowerType.STONE,1);
            TowerTouchController.i.decription.SetActive(true);
        }
    }

    /// <summary>
    /// Same two-call flow for ICE, with archerIceLvl1 and towerIce[0]. The popup is hidden once
    /// inside the purchase branch and again after it.
    /// </summary>
    public void SpawnIceTower(GameObject select)
    {
        if (select.activeInHierarchy)
        {
            select.SetActive(false);
            if (GameController.i.coins >= Tower.GetTowerPrice(1, TowerBehaviour.TowerType.ICE))
            {
                var tower = Instantiate(archerIceLvl1, SpawnEnemies.i.spawnParent, false);
                tower.AddComponent(typeof(TowerBehaviour));
                var towerBehaviour = tower.GetComponent<TowerBehaviour>();
                towerBehaviour.towerType = TowerBehaviour.TowerType.ICE;
                towerBehaviour.level = 1;
                tower.transform.position = new Vector3(radius.transform.position.x, radius.transform.position.y, 0);
                tower.transform.localPosition = new Vector3(tower.transform.localPosition.x, tower.transform.localPosition.y, tower.transform.localPosition.y);
                TowerTouchController.i.currentTowerParent.gameObject.GetComponent<SpriteRenderer>().enabled = false;
                TowerTouchController.i.currentTowerParent.GetChild(0).gameObject.GetComponent<SpriteRenderer>().enabled = false;
                TowerTouchController.i.HideTowerPopUp();
                towersList.Add(TowerTouchController.i.actualTowerButton.id, towerBehaviour);
                GameController.i.coins -= Tower.GetTowerPrice(towerBehaviour.level, towerBehaviour.towerType);
                SoundManager.i.PlayOneShot("polozenie_defense");
            }
            else
            {
                SoundManager.i.PlayOneShot("not_enough_money");
            }
            TowerTouchController.i.HideTowerPopUp();
        }
        else
        {
            foreach (var tb in TowerTouchController.i.towerButtons)
            {
                tb.button.transform.GetChild(1).gameObject.SetActive(false);
            }
            SetRadius(TowersData.i.towerIce[0].radius * 2);
            select.SetActive(true);
            SetDescription(TowerBehaviour.TowerType.ICE,1);
            TowerTouchController.i.decription.SetActive(true);
        }
    }

    /// <summary>
    /// Same two-call flow for FIRE, with archerFireLvl1 and towerFire[0].
    /// </summary>
    public void SpawnFireTower(GameObject select)
    {
        if (select.activeInHierarchy)
        {
            select.SetActive(false);
            if (GameController.i.coins >= Tower.GetTowerPrice(1, TowerBehaviour.TowerType.FIRE))
            {
                var tower = Instantiate(archerFireLvl1, SpawnEnemies.i.spawnParent, false);
                tower.AddComponent(typeof(TowerBehaviour));
                var towerBehaviour = tower.GetComponent<TowerBehaviour>();
                towerBehaviour.towerType = TowerBehaviour.TowerType.FIRE;
                towerBehaviour.level = 1;
                tower.transform.position = new Vector3(radius.transform.position.x, radius.transform.position.y, 0);
                tower.transform.localPosition = new Vector3(tower.transform.localPosition.x, tower.transform.localPosition.y, tower.transform.localPosition.y);
                TowerTouchController.i.currentTowerParent.gameObject.GetComponent<SpriteRenderer>().enabled = false;
                TowerTouchController.i.currentTowerParent.GetChild(0).gameObject.GetComponent<SpriteRenderer>().enabled = false;
                towersList.Add(TowerTouchController.i.actualTowerButton.id, towerBehaviour);
                GameController.i.coins -= Tower.GetTowerPrice(towerBehaviour.level, towerBehaviour.towerType);
                SoundManager.i.PlayOneShot("polozenie_defense");
            }
            else
            {
                SoundManager.i.PlayOneShot("not_enough_money");
            }
            TowerTouchController.i.HideTowerPopUp();
        }
        else
        {
            foreach (var tb in TowerTouchController.i.towerButtons)
            {
                tb.button.transform.GetChild(1).gameObject.SetActive(false);
            }
            SetRadius(TowersData.i.towerFire[0].radius * 2);
            select.SetActive(true);
            SetDescription(TowerBehaviour.TowerType.FIRE,1);
            TowerTouchController.i.decription.SetActive(true);
        }
    }

    /// <summary>
    /// Same two-call flow for LIGHTNING, with archerLightningLvl1 and towerLightning[0].
    /// </summary>
    public void SpawnLightningTower(GameObject select)
    {
        if (select.activeInHierarchy)
        {
            select.SetActive(false);
            if (GameController.i.coins >= Tower.GetTowerPrice(1, TowerBehaviour.TowerType.LIGHTNING))
            {
                var tower = Instantiate(archerLightningLvl1, SpawnEnemies.i.spawnParent, false);
                tower.AddComponent(typeof(TowerBehaviour));
                var towerBehaviour = tower.GetComponent<TowerBehaviour>();
                towerBehaviour.towerType = TowerBehaviour.TowerType.LIGHTNING;
                towerBehaviour.level = 1;
                tower.transform.position = new Vector3(radius.transform.position.x, radius.transform.position.y, 0);
                tower.transform.localPosition = new Vector3(tower.transform.localPosition.x, tower.transform.localPosition.y, tower.transform.localPosition.y);
                TowerTouchController.i.currentTowerParent.gameObject.GetComponent<SpriteRenderer>().enabled = false;
                TowerTouchController.i.currentTowerParent.GetChild(0).gameObject.GetComponent<SpriteRenderer>().enabled = false;
                towersList.Add(TowerTouchController.i.actualTowerButton.id, towerBehaviour);
                GameController.i.coins -= Tower.GetTowerPrice(towerBehaviour.level, towerBehaviour.towerType);
                SoundManager.i.PlayOneShot("polozenie_defense");
            }
            else
            {
                SoundManager.i.PlayOneShot("not_enough_money");
            }
            TowerTouchController.i.HideTowerPopUp();
        }
        else
        {
            foreach (var tb in TowerTouchController.i.towerButtons)
            {
                tb.button.transform.GetChild(1).gameObject.SetActive(false);
            }
            SetRadius(TowersData.i.towerLightning[0].radius * 2);
            select.SetActive(true);
            SetDescription(TowerBehaviour.TowerType.LIGHTNING,1);
            TowerTouchController.i.decription.SetActive(true);
        }
    }

    /// <summary>
    /// Previews or buys the next level of the tower on the current slot, using the same two-call
    /// pattern as the Spawn methods. The slot must already hold a tower: FirstOrDefault on a
    /// missing key yields a default pair whose Value is null, and the first access to its level
    /// then throws.
    /// </summary>
    public void OnUpgradeButtonClick(GameObject select)
    {
        var towerBehaviour = towersList.FirstOrDefault(x => x.Key == TowerTouchController.i.actualTowerButton.id).Value;
        if (select.activeInHierarchy)
        {
            select.SetActive(false);
            // The price is for the next level: a level-1 tower checks and pays the level-2 price.
            if (GameController.i.coins >= Tower.GetTowerPrice(towerBehaviour.level + 1, towerBehaviour.towerType))
            {
                // Reaching level 2 plays upgrade1; any higher target level plays upgrade2.
                if (towerBehaviour.level + 1 == 2)
                {
                    SoundManager.i.PlayOneShot("upgrade1");
                }
                else
                {
                    SoundManager.i.PlayOneShot("upgrade2");
                }
                // Deducted before UpdateTower is called, using the same level + 1 price that was
                // checked.
                GameController.i.coins -= Tower.GetTowerPrice(towerBehaviour.level + 1, towerBehaviour.towerType);
                towerBehaviour.UpdateTower();
            }
            else
            {
                SoundManager.i.PlayOneShot("not_enough_money");
            }
            TowerTouchController.i.HideTowerPopUp();
        }
        else
        {
            foreach (var tb in TowerTouchController.i.towerButtons)
            {
                tb.button.transform.GetChild(1).gameObject.SetActive(false);
            }
            // Stats arrays are zero-based with index 0 as level 1, so indexing by the current
            // level reads the next level. A level-1 tower shows the range from entry 1, which
            // holds the level-2 stats.
            switch (towerBehaviour.towerType)
            {
                case TowerBehaviour.TowerType.ARCHER:
                    SetRadius(TowersData.i.towerArchers[towerBehaviour.level].radius * 2);
                    // Each typed case sizes the circle and then jumps to the shared MAGIC tail. A
                    // MAGIC tower skips the range circle and goes straight to that tail.
                    goto case TowerBehaviour.TowerType.MAGIC;
                case TowerBehaviour.TowerType.STONE:
                    SetRadius(TowersData.i.towerStone[towerBehaviour.level].radius * 2);
                    goto case TowerBehaviour.TowerType.MAGIC;
                case TowerBehaviour.TowerType.ICE:
                    SetRadius(TowersData.i.towerIce[towerBehaviour.level].radius * 2);
                    goto case TowerBehaviour.TowerType.MAGIC;
                case TowerBehaviour.TowerType.LIGHTNING:
                    SetRadius(TowersData.i.towerLightning[towerBehaviour.level].radius * 2);
                    goto case TowerBehaviour.TowerType.MAGIC;
                case TowerBehaviour.TowerType.FIRE:
                    SetRadius(TowersData.i.towerFire[towerBehaviour.level].radius * 2);
                    goto case TowerBehaviour.TowerType.MAGIC;
                case TowerBehaviour.TowerType.MAGIC:
                    select.SetActive(true);
                    // Hides child 1 of the sell button so that selling is not armed alongside the
                    // upgrade.
                    sellButton.transform.GetChild(1).gameObject.SetActive(false);
                    // Passes level + 1 so the popup shows what the upgrade gains rather than the
                    // current stats.
                    SetDescription(towerBehaviour.towerType, towerBehaviour.level + 1);
                    TowerTouchController.i.decription.SetActive(true);
                    break;
                default:
                    // Any value outside the six listed types throws.
                    throw new System.ArgumentOutOfRangeException();
            }
        }
    }

    /// <summary>
    /// Sells the tower on the current slot on the second call; the first call, with select hidden,
    /// only arms the button. The last two statements run on both calls, so after a sale select is
    /// also shown and the update button's child 1 is hidden.
    /// </summary>
    public void OnSellButtonClick(GameObject select)
    {
        if (select.activeInHierarchy)
        {
            // Looked up only once selling is confirmed; as in OnUpgradeButtonClick, the slot must
            // hold a tower.
            var towerBehaviour = towersList.FirstOrDefault(x => x.Key == TowerTouchController.i.actualTowerButton.id).Value;

            // STONE towers hold a separate stone object, which is destroyed here along with the
            // tower.
            if (towerBehaviour.towerType == TowerBehaviour.TowerType.STONE)
            {
                Destroy(towerBehaviour.stone);
            }
            // Removing the key lets a later Spawn call Add a new tower under the same slot id.
            towersList.Remove(TowerTouchController.i.actualTowerButton.id);
            Destroy(towerBehaviour.gameObject);
            // sellPrice comes from TowerTouchController, and the cast truncates toward zero: 37.9
            // becomes 37 coins.
            GameController.i.coins += (int) TowerTouchController.i.sellPrice;
            SoundManager.i.PlayOneShot("minca");
            // Restores the slot sprites that the Spawn methods hid on placement.
            TowerTouchController.i.currentTowerParent.gameObject.GetComponent<SpriteRenderer>().enabled = true;
            TowerTouchController.i.currentTowerParent.GetChild(0).gameObject.GetComponent<SpriteRenderer>().enabled = true;
            TowerTouchController.i.HideTowerPopUp();
        }
        select.SetActive(true);
        updateButton.transform.GetChild(1).gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills the popup for a tower type and level. Level 1 shows absolute damage and a localized
    /// speed word; levels 2 and 3 show the change from the level before. Levels outside 1 to 3, and
    /// the MAGIC type, set no name, description or stat text, so earlier text stays while the
    /// colours are reset to white.
    /// </summary>
    public void SetDescription(TowerBehaviour.TowerType towerType, int towerLevel)
    {
        // Tutorial step on mapWood1 only: the first call per spawner hides the select hint and
        // shows the build hint with its localized confirm text.
        if (MapLoader.i.selectedMapName == "mapWood1" && firstTime)
        {
            TowerTouchController.i.hintSelect.SetActive(false);
            TowerTouchController.i.hintBuild.SetActive(true);
            TowerTouchController.i.hintBuild.transform.GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = LocalizationManager.i.GetText(LString.TUTORIAL_BUILD_CONFIRM);
            firstTime = false;
        }

        // Reset first, so a level-1 view shown after an upgrade view does not keep the yellow or
        // red highlight.
        towerTimeText.color = Color.white;
        towerDamageText.color = Color.white;
        switch (towerType)
        {
            case TowerBehaviour.TowerType.ARCHER:
                towerNameText.text = LocalizationManager.i.GetText(LString.TOWER_NAME_ARCHER);
                towerDescText.text = LocalizationManager.i.GetText(LString.TOWER_DESC_ARCHER);
                // Each level maps to the array entry one below it: level 2 shows entry 1 minus
                // entry 0, so damage going from 10 to 14 displays +4.
                switch (towerLevel)
                {
                    case 1:
                        towerDamageText.text = TowersData.i.towerArchers[0].damage.ToString();
                        towerTimeText.text = LocalizationManager.i.GetText(LString.NORMAL);
                        break;
                    case 2:
                        towerDamageText.text = "+" + (TowersData.i.towerArchers[1].damage - TowersData.i.towerArchers[0].damage).ToString();
                        // Archer and stone speed changes get a hand-added plus sign and a yellow
                        // colour.
                        towerTimeText.text = "+" + (TowersData.i.towerArchers[1].speed - TowersData.i.towerArchers[0].speed).ToString();
                        towerTimeText.color = Color.yellow;
                        towerDamageText.color = Color.yellow;
                        break;
                    case 3:
                        towerDamageText.text = "+" + (TowersData.i.towerArchers[2].damage - TowersData.i.towerArchers[1].damage).ToString();
                        towerTimeText.text = "+" + (TowersData.i.towerArchers[2].speed - TowersData.i.towerArchers[1].speed).ToString();
                        towerTimeText.color = Color.yellow;
                        towerDamageText.color = Color.yellow;
                        break;
                }
                break;
            case TowerBehaviour.TowerType.STONE:
                towerNameText.text = LocalizationManager.i.GetText(LString.TOWER_NAME_STONE);
                towerDescText.text = LocalizationManager.i.GetText(LString.TOWER_DESC_STONE);
                switch (towerLevel)
                {
                    case 1:
                        towerDamageText.text = TowersData.i.towerStone[0].damage.ToString();
                        towerTimeText.text = LocalizationManager.i.GetText(LString.SLOW);
                        break;
                    case 2:
                        towerDamageText.text = "+" + (TowersData.i.towerStone[1].damage - TowersData.i.towerStone[0].damage).ToString();
                        towerTimeText.text = "+" + (TowersData.i.towerStone[1].speed - TowersData.i.towerStone[0].speed).ToString();
                        towerTimeText.color = Color.yellow;
                        towerDamageText.color = Color.yellow;
                        break;
                    case 3:
                        towerDamageText.text = "+" + (TowersData.i.towerStone[2].damage - TowersData.i.towerStone[1].damage).ToString();
                        towerTimeText.text = "+" + (TowersData.i.towerStone[2].speed - TowersData.i.towerStone[1].speed).ToString();
                        towerTimeText.color = Color.yellow;
                        towerDamageText.color = Color.yellow;
                        break;
                }
                break;
            case TowerBehaviour.TowerType.ICE:
                towerNameText.text = LocalizationManager.i.GetText(LString.TOWER_NAME_ICE);
                towerDescText.text = LocalizationManager.i.GetText(LString.TOWER_DESC_ICE);
                switch (towerLevel)
                {
                    case 1:
                        towerDamageText.text = TowersData.i.towerIce[0].damage.ToString();
                        towerTimeText.text = LocalizationManager.i.GetText(LString.FAST);
                        break;
                    case 2:
                        towerDamageText.text = "+" + (TowersData.i.towerIce[1].damage - TowersData.i.towerIce[0].damage).ToString();
                        // ICE, LIGHTNING and FIRE show the speed change without a plus sign and in
                        // red, so a difference such as 6 minus 8 prints as -2.
                        towerTimeText.text = (TowersData.i.towerIce[1].speed - TowersData.i.towerIce[0].speed).ToString();
                        towerTimeText.color = Color.red;
                        towerDamageText.color = Color.yellow;
                        break;
                    case 3:
                        towerDamageText.text = "+" + (TowersData.i.towerIce[2].damage - TowersData.i.towerIce[1].damage).ToString();
                        towerTimeText.text = (TowersData.i.towerIce[2].speed - TowersData.i.towerIce[1].speed).ToString();
                        towerTimeText.color = Color.red;
                        towerDamageText.color = Color.yellow;
                        break;
                }
                break;
            case TowerBehaviour.TowerType.LIGHTNING:
                towerNameText.text = LocalizationManager.i.GetText(LString.TOWER_NAME_LIGHTNING);
                towerDescText.text = LocalizationManager.i.GetText(LString.TOWER_DESC_LIGHTNING);
                switch (towerLevel)
                {
                    case 1:
                        towerDamageText.text = TowersData.i.towerLightning[0].damage.ToString();
                        towerTimeText.text = LocalizationManager.i.GetText(LString.SLOW);
                        break;
                    case 2:
                        towerDamageText.text = "+" + (TowersData.i.towerLightning[1].damage - TowersData.i.towerLightning[0].damage).ToString();
                        towerTimeText.text = (TowersData.i.towerLightning[1].speed - TowersData.i.towerLightning[0].speed).ToString();
                        towerTimeText.color = Color.red;
                        towerDamageText.color = Color.yellow;
                        break;
                    case 3:
                        towerDamageText.text = "+" + (TowersData.i.towerLightning[2].damage - TowersData.i.towerLightning[1].damage).ToString();
                        towerTimeText.text = (TowersData.i.towerLightning[2].speed - TowersData.i.towerLightning[1].speed).ToString();
                        towerTimeText.color = Color.red;
                        towerDamageText.color = Color.yellow;
                        break;
                }
                break;
            case TowerBehaviour.TowerType.FIRE:
                towerNameText.text = LocalizationManager.i.GetText(LString.TOWER_NAME_FIRE);
                towerDescText.text = LocalizationManager.i.GetText(LString.TOWER_DESC_FIRE);
                switch (towerLevel)
                {
                    case 1:
                        towerDamageText.text = TowersData.i.towerFire[0].damage.ToString();
                        towerTimeText.text = LocalizationManager.i.GetText(LString.FAST);
                        break;
                    case 2:
                        towerDamageText.text = "+" + (TowersData.i.towerFire[1].damage - TowersData.i.towerFire[0].damage).ToString();
                        towerTimeText.text = (TowersData.i.towerFire[1].speed - TowersData.i.towerFire[0].speed).ToString();
                        towerTimeText.color = Color.red;
                        towerDamageText.color = Color.yellow;
                        break;
                    case 3:
                        towerDamageText.text = "+" + (TowersData.i.towerFire[2].damage - TowersData.i.towerFire[1].damage).ToString();
                        towerTimeText.text = (TowersData.i.towerFire[2].speed - TowersData.i.towerFire[1].speed).ToString();
                        towerTimeText.color = Color.red;
                        towerDamageText.color = Color.yellow;
                        break;
                }
                break;
            case TowerBehaviour.TowerType.MAGIC:
                // No MAGIC stats are shown; this case only keeps the default branch from throwing.
                break;
            default:
                // Unknown type values throw, naming the parameter and the value.
                throw new System.ArgumentOutOfRangeException(nameof(towerType), towerType, null);
        }
    }

    /// <summary>
    /// Shows the range circle and sets its RectTransform width and height to the given diameter.
    /// The parameter shadows the radius field, so the field is reached through this.radius.
    /// </summary>
    public void SetRadius(int radius)
    {
        this.radius.SetActive(true);
        this.radius.GetComponent<RectTransform>().sizeDelta = new Vector2(radius,radius);
    }
}
