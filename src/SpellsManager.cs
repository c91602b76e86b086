/*
 * Drives the spell bar. It shows and lays out buttons for the spells the level allows, runs a
 * cooldown per spell that drains a fill mask and then marks the spell ready, and casts a selected,
 * ready spell where the player clicks. The button handlers keep at most one spell selected and
 * show its description panel. A click on a tile layer near a path creates that spell's prefab
 * under the enemy parent, plays its sound, clears selection and readiness, and restarts its
 * cooldown. DistancePointToLineSegment provides the test for nearness to a path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SpellsManager : MonoBehaviour
{
    /// <summary>
    /// Used only to choose which texts SetSpellDesc shows.
    /// </summary>
    private enum SpellType
    {
        ICE,
        FIRE,
        POISON,
    }
    
    public GameObject iceSpell;
    public GameObject fireSpell;
    public GameObject toxicSpell;

    public Image iceSpellMask;
    public Image fireSpellMask;
    public Image toxicSpellMask;

    /// <summary>
    /// Filled in Start in the order ice, fire, poison, and that order sets each button's slot in
    /// the layout.
    /// </summary>
    public List<GameObject> activeSpells;
    
    private List<string> spells;

    /// <summary>
    /// Set by the click handlers and cleared again after a cast.
    /// </summary>
    private bool isIceSelected = false;
    private bool isFireSelected = false;
    private bool isToxicSelected = false;
    
    /// <summary>
    /// All three start false and become true only when their loader coroutine finishes.
    /// </summary>
    private bool isIceReady = false;
    private bool isFireReady = false;
    private bool isToxicReady = false;

    public TextMeshProUGUI spellName;
    public TextMeshProUGUI spellDesc;
    public TextMeshProUGUI spellDamage;
    public TextMeshProUGUI spellTime;
    public GameObject description;

    // Start is called before the first frame update
    void Start()
    {
        // Spell names are matched as "ice", "fire" and "poison"; the poison entry maps to the
        // toxic button.
        spells = GameData.i.activeLevelsData.spells;
        
        if (spells.Contains("ice"))
        {
            activeSpells.Add(iceSpell);
        }

        if (spells.Contains("fire"))
        {
            activeSpells.Add(fireSpell);
        }
        
        if (spells.Contains("poison"))
        {
            activeSpells.Add(toxicSpell);
        }

        foreach (var spell in activeSpells)
        {
            spell.SetActive(true);
        }

        // Buttons are centred at y 65 and spaced 100 apart: one sits at 0, two at -50 and 50,
        // three at -100, 0 and 100. With no spells, nothing is moved.
        if (activeSpells.Count == 1)
        {
            activeSpells[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 65);
        }else if (activeSpells.Count == 2)
        {
            activeSpells[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(-50, 65);
            activeSpells[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(50, 65);
        }else if (activeSpells.Count == 3)
        {
            activeSpells[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(-100, 65);
            activeSpells[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 65);
            activeSpells[2].GetComponent<RectTransform>().anchoredPosition = new Vector2(100, 65);
        }

        // All three cooldowns start here, even for spells the level doesn't include.
        StartCoroutine(IceLoader(iceSpellMask, 12.5f));
        StartCoroutine(FireLoader(fireSpellMask, 15));
        StartCoroutine(PoisonLoader(toxicSpellMask, 10));
    }
    
    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            var mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            // A zero direction makes RaycastAll return every collider under the clicked point.
            var raycastHit2Ds = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(mousePos), Vector2.zero);
            var worldPoint = Camera.main.ScreenToWorldPoint(mousePos);
            // A click that touches a tower button is ignored, so spells can't be cast through it.
            if (raycastHit2Ds.Any(x => x.collider.tag == "UITowerButton"))
                return;
            for (var i = 0; i < raycastHit2Ds.Length; i++)
            {
                // Only hits on a tiled map layer lead to a cast.
                if (raycastHit2Ds[i] && raycastHit2Ds[i].transform.gameObject.GetComponent<SuperTiled2Unity.SuperTileLayer>() != null)
                {
                    // Distance is measured in world units from the path.
                    var lineSegDetectionOffset = 1.5f;
                    bool isWorldPointOk = false;
                    // The point is accepted if it is within 1.5 of any segment of any path.
                    for (int j = 0; j < GameData.i.paths.Count; j++)
                    {
                        for (int k = 0; k < GameData.i.paths[j].points.Count; k++)
                        {
                            Transform p1 = GameData.i.paths[j].points[k].Transform;
                            float distance;
                            // The last point has no following segment, so plain distance to that
                            // point is used.
                            if (k == GameData.i.paths[j].points.Count - 1)
                            {
                                distance = Vector2.Distance(new Vector2(p1.transform.position.x, p1.transform.position.y), worldPoint);
                            }
                            else
                            {
                                Transform p2 = GameData.i.paths[j].points[k + 1].Transform;
                                distance = DistancePointToLineSegment(worldPoint, new Vector2(p1.transform.position.x, p1.transform.position.y), new Vector2(p2.transform.position.x, p2.transform.position.y));
                            }

                            if (distance <= lineSegDetectionOffset)
                            {
                                isWorldPointOk = true;
                            }
                        }
                    }

                    // Casting clears the selected and ready flags, so a second tile-layer hit in
                    // the same click doesn't cast again.
                    if (isWorldPointOk)
                    {
                        // A spell needs both a selection and a finished cooldown, otherwise the
                        // click does nothing.
                        if (isIceSelected && isIceReady)
                        {
                            // The effect is parented to the enemy parent at the clicked x and y,
                            // with the parent's z.
                            Instantiate(AssetsContainer.i.freezeSpellPrefab, SpawnEnemies.i.spawnParent).transform.position = new Vector3(worldPoint.x, worldPoint.y, SpawnEnemies.i.spawnParent.position.z);
                            SoundManager.i.PlayOneShot("lad_spell");
                            isIceSelected = false;
                            isIceReady = false;
                            description.SetActive(false);
                            // Child 1 of the button is shown only while that spell is selected.
                            iceSpell.transform.GetChild(1).gameObject.SetActive(false);
                            StartCoroutine(IceLoader(iceSpellMask, 12.5f));
                        }
                        if (isFireSelected && isFireReady)
                        {
                            Instantiate(AssetsContainer.i.fireSpellPrefab, SpawnEnemies.i.spawnParent).transform.position = new Vector3(worldPoint.x, worldPoint.y, SpawnEnemies.i.spawnParent.position.z);
                            SoundManager.i.PlayOneShot("ohen_magic");
                            isFireSelected = false;
                            isFireReady = false;
                            description.SetActive(false);
                            fireSpell.transform.GetChild(1).gameObject.SetActive(false);
                            StartCoroutine(FireLoader(fireSpellMask, 15));
                        }
                        if (isToxicSelected && isToxicReady)
                        {
                            Instantiate(AssetsContainer.i.poisonSpellPrefab, SpawnEnemies.i.spawnParent).transform.position = new Vector3(worldPoint.x, worldPoint.y, SpawnEnemies.i.spawnParent.position.z);
                            SoundManager.i.PlayOneShot("poison");
                            isToxicSelected = false;
                            isToxicReady = false;
                            description.SetActive(false);
                            toxicSpell.transform.GetChild(1).gameObject.SetActive(false);
                            StartCoroutine(PoisonLoader(toxicSpellMask, 10));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Selecting ice deselects the other two spells; clicking ice again clears it and hides the
    /// panel.
    /// </summary>
    public void OnIceClick()
    {
        if (!isIceSelected)
        {
            iceSpell.transform.GetChild(1).gameObject.SetActive(true);
            isIceSelected = true;
            fireSpell.transform.GetChild(1).gameObject.SetActive(false);
            isFireSelected = false;
            toxicSpell.transform.GetChild(1).gameObject.SetActive(false);
            isToxicSelected = false;
            
            SetSpellDesc(SpellType.ICE);
            description.SetActive(true);
            
        }
        else
        {
            iceSpell.transform.GetChild(1).gameObject.SetActive(false);
            isIceSelected = false;
            description.SetActive(false);
        }
    }
    
    /// <summary>
    /// Works like OnIceClick, with fire as the selected spell.
    /// </summary>
    public void OnFireClick()
    {
        if (!isFireSelected)
        {
            fireSpell.transform.GetChild(1).gameObject.SetActive(true);
            isFireSelected = true;
            iceSpell.transform.GetChild(1).gameObject.SetActive(false);
            isIceSelected = false;
            toxicSpell.transform.GetChild(1).gameObject.SetActive(false);
            isToxicSelected = false;
            
            SetSpellDesc(SpellType.FIRE);
            description.SetActive(true);
        }
        else
        {
            fireSpell.transform.GetChild(1).gameObject.SetActive(false);
            isFireSelected = false;
            description.SetActive(false);
        }
    }
    
    /// <summary>
    /// Works like OnIceClick, with poison as the selected spell.
    /// </summary>
    public void OnPoisonClick()
    {
        if (!isToxicSelected)
        {
            toxicSpell.transform.GetChild(1).gameObject.SetActive(true);
            isToxicSelected = true;
            iceSpell.transform.GetChild(1).gameObject.SetActive(false);
            isIceSelected = false;
            fireSpell.transform.GetChild(1).gameObject.SetActive(false);
            isFireSelected = false;
            SetSpellDesc(SpellType.POISON);
            description.SetActive(true);
        }
        else
        {
            toxicSpell.transform.GetChild(1).gameObject.SetActive(false);
            isToxicSelected = false;
            description.SetActive(false);
        }
    }

    /// <summary>
    /// The fill starts at 1 and falls as time passes, e.g. for 10 seconds it is about 0.75 after
    /// 2.5 seconds.
    /// </summary>
    private IEnumerator IceLoader(Image mask, float duration)
    {
        float startTime = Time.time;
        float time = duration;
        float value = 0;
        
        // Elapsed time, not the countdown in time, ends the loop, so the last fill may be a little
        // above 0.
        while (Time.time - startTime < duration)
        {
            time -= Time.deltaTime;
            value = time / duration;
            mask.fillAmount = value;
            yield return null;
        }

        // Readiness is set only after the full duration.
        isIceReady = true;
    }
    
    /// <summary>
    /// Same as IceLoader but sets fire ready.
    /// </summary>
    private IEnumerator FireLoader(Image mask, float duration)
    {
        float startTime = Time.time;
        float time = duration;
        float value = 0;
        
        while (Time.time - startTime < duration)
        {
            time -= Time.deltaTime;
            value = time / duration;
            mask.fillAmount = value;
            yield return null;
        }

        isFireReady = true;
    }
    
    /// <summary>
    /// Same as IceLoader but sets poison ready.
    /// </summary>
    private IEnumerator PoisonLoader(Image mask, float duration)
    {
        float startTime = Time.time;
        float time = duration;
        float value = 0;
        
        while (Time.time - startTime < duration)
        {
            time -= Time.deltaTime;
            value = time / duration;
            mask.fillAmount = value;
            yield return null;
        }

        isToxicReady = true;
    }

    /// <summary>
    /// Fills the panel with localized name and description plus fixed damage and cooldown texts,
    /// matching the durations passed to the loaders.
    /// </summary>
    private void SetSpellDesc(SpellType spellType)
    {
        switch (spellType)
        {
            case SpellType.ICE:
                spellName.text = LocalizationManager.i.GetText(LString.SPELL_NAME_ICE);
                spellDesc.text = LocalizationManager.i.GetText(LString.SPELL_DESC_ICE);
                spellDamage.text = "1";
                spellTime.text = "12.5s";
                // The panel sits 180 units left of the spell's button.
                description.transform.localPosition = new Vector3(iceSpell.transform.localPosition.x - 180, iceSpell.transform.localPosition.y, 0);
                break;
            case SpellType.FIRE:
                spellName.text = LocalizationManager.i.GetText(LString.SPELL_NAME_FIRE);
                spellDesc.text = LocalizationManager.i.GetText(LString.SPELL_DESC_FIRE);
                spellDamage.text = "25";
                spellTime.text = "15s";
                // The vertical position is taken from the ice button in every case.
                description.transform.localPosition = new Vector3(fireSpell.transform.localPosition.x - 180, iceSpell.transform.localPosition.y, 0);
                break;
            case SpellType.POISON:
                spellName.text = LocalizationManager.i.GetText(LString.SPELL_NAME_POISON);
                spellDesc.text = LocalizationManager.i.GetText(LString.SPELL_DESC_POISON);
                spellDamage.text = "2";
                spellTime.text = "10s";
                description.transform.localPosition = new Vector3(toxicSpell.transform.localPosition.x - 180, iceSpell.transform.localPosition.y, 0);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(spellType), spellType, null);
        }
    }
    
    /// <summary>
    /// Example: a=(0,0), b=(4,0), p=(2,3) gives lengthAB 16, t 0.5, projection (2,0) and distance
    /// 3. With p=(6,1), t is 1.5, so the distance to b is about 2.24.
    /// </summary>
    public static float DistancePointToLineSegment(Vector2 p, Vector2 a, Vector2 b)
    {
        // Return minimum distance between line segment AB and point P
        float lengthAB = (b - a).sqrMagnitude;
        // Returning here avoids dividing by zero when a and b are the same point.
        if (lengthAB == 0.0)
            return (p - a).magnitude; // a == b case

        // Consider the line extending the segment, parameterized as a + t (b - a)
        // We find projection of point P onto the line. 
        // It falls where t = [(P-A) . (B-A)] / |B-A|^2

        float t = Vector2.Dot(p - a, b - a) / lengthAB;
        // Values of t outside 0 to 1 clamp to the nearer endpoint.
        if (t < 0.0)
            return (p - a).magnitude; // Before A
        else if (t > 1.0)
            return (p - b).magnitude; // After B
        else
        {
            Vector2 projection = a + t * (b - a);  // Projection falls on the segment
            return (p - projection).magnitude;
        }
    }
}
