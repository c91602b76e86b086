/*
 * Scene-wide registry of sprites, prefabs and animator controllers assigned in the Inspector,
 * reached through the static field i. EnemyBehaviour takes its health bar and coin popup prefabs
 * from here. Tower sprites are grouped by tower kind and level, and some groups add extra parts or
 * an animator controller.
 */
using UnityEngine;

public class AssetsContainer : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to this instance. If the scene holds several, the last to wake wins, and reads
    /// made before any Awake see null.
    /// </summary>
    public static AssetsContainer i;

    public Sprite fullHp;
    public Sprite midHp;
    public Sprite lowHp;

    public GameObject healthBar;
    public GameObject arrowPrefab;
    public GameObject stonePrefab;
    public GameObject icePrefab;
    public GameObject firePrefab;
    public GameObject coinPrefab;

    public GameObject freezeSpellPrefab;
    public GameObject fireSpellPrefab;
    public GameObject poisonSpellPrefab;

    public Sprite towerIcelvl1;
    public Sprite towerIcelvl2;
    public Sprite towerIcelvl3;

    public Sprite towerFirelvl1;
    public Sprite towerFirelvl2;
    public Sprite towerFirelvl3;
    public Sprite towerBallFirelvl3;

    public Sprite towerLightninglvl1;
    public Sprite towerLightninglvl2;
    public Sprite towerLightninglvl3;
    public Sprite towerConeLightninglvl3;

    public Sprite towerArcherlvl1;
    public Sprite towerUpArcherlvl1;
    public RuntimeAnimatorController towerArcherControllerlvl1;

    public Sprite towerArcherlvl2;
    public Sprite towerSpriteArcherlvl2;
    public RuntimeAnimatorController towerArcherControllerlvl2;

    public Sprite towerArcherlvl3;
    public Sprite towerSpriteArcherlvl3;
    public RuntimeAnimatorController towerArcherControllerlvl3;

    public Sprite towerStonelvl1;
    public Sprite towerUpStonelvl1;
    public Sprite towerBottomStonelvl1;

    public Sprite towerStonelvl2;
    public Sprite towerUpStonelvl2;
    public Sprite towerBottomStonelvl2;

    public Sprite towerStonelvl3;
    public Sprite towerUpStonelvl3;
    public Sprite towerBottomStonelvl3;

    public GameObject hintPrefab;

    public GameObject castleSmoke;

    private void Awake()
    {
        // Awake runs before any Start, so Start methods such as EnemyBehaviour.Start find i
        // already set, given this object is active when the scene loads.
        i = this;
    }

}
