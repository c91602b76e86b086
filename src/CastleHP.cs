/*
 * Tracks the castle's hit points, shows them in the game controller's text and picks the castle
 * sprite by damage tier every frame. RemoveHp lowers hp without going below zero, refreshes the
 * text and starts a short red flash. The first time hp falls into the middle tier, a smoke effect
 * is spawned as a child of the castle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CastleHP : MonoBehaviour
{
    /// <summary>
    /// Stays true until the smoke is spawned, so each instance spawns it at most once.
    /// </summary>
    private bool firstTime = true;

    /// <summary>
    /// Assigned in Awake, so it points to the most recently awakened instance.
    /// </summary>
    public static CastleHP i;

    public int hp;

    private SpriteRenderer castleSpriteRenderer;

    void Awake()
    {
        i = this;
    }

    void Start()
    {
        hp = 500;
        GameController.i.castleHpText.text = "" + hp;
        castleSpriteRenderer = GetComponent<SpriteRenderer>();

        castleSpriteRenderer.sortingLayerName = "Enemies";
        castleSpriteRenderer.sortingOrder = 0;
    }

    void Update()
    {
        // Tiers: 400 and above shows fullHp, 200 to 399 shows midHp, below 200 shows lowHp; 250 hp
        // gives midHp.
        if (hp >= 400)
        {
            castleSpriteRenderer.sprite = AssetsContainer.i.fullHp;
        }
        else if (hp >= 200)
        {
            castleSpriteRenderer.sprite = AssetsContainer.i.midHp;
            if (firstTime)
            {
                firstTime = false;
                var go = Instantiate(AssetsContainer.i.castleSmoke, transform);
                go.transform.localPosition = new Vector3(1.3f, 2.38f, 0.001f);
            }
        }
        else
        {
            castleSpriteRenderer.sprite = AssetsContainer.i.lowHp;
        }
    }

    public void RemoveHp(int amount)
    {
        // Clamps at zero: 30 damage at 20 hp leaves 0.
        if (amount > hp)
        {
            hp = 0;
        }
        else
        {
            hp -= amount;
        }
        StartCoroutine(RedBlink());
        GameController.i.castleHpText.text = "" + hp;
    }

    IEnumerator RedBlink()
    {
        castleSpriteRenderer.color = Color.red;
        yield return new WaitForSeconds(0.2f);
        castleSpriteRenderer.color = Color.white;
    }

    public void SetLocalZPosition()
    {
        // Sets z to y plus one, so objects lower on screen get a smaller z.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.y + 1f);
    }
}
