/*
 * Shows a radial countdown before a wave, keeps it next to a path root on screen, and lets the
 * player end it early for coins. Start or OnEnable launches RunTimer, which drains the image fill
 * and writes the shared value field. When time runs out, RunTimer switches GameController to Spawn
 * and hides every wave timer; OnSkullButtonClick does the same early and pays coins based on
 * value. OnEnable sorts the timer into a screen quadrant from its anchored position, and Update
 * uses that quadrant to pin the timer to the path root within edge margins. On the map named
 * mapWood1, the first run pauses the game with a hint until the first click.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour {
    public Image radiusImage;
    public float duration;
    /// <summary>
    /// Handle of the running countdown, kept so OnSkullButtonClick can stop it early; reassigned on
    /// every restart.
    /// </summary>
    Coroutine runTimerCoroutine;
    /// <summary>
    /// Remaining fraction of the countdown, from 1 down toward 0; RunTimer writes it each frame and
    /// OnSkullButtonClick reads it to size the reward.
    /// </summary>
    float value;
    public Transform pathRootTransform;

    RectTransform rect;

    bool isDown;

    /// <summary>
    /// Last anchored position recorded for each quadrant; Update reapplies its y when the timer
    /// would move past that quadrant's margin. OnEnable resets them to defaults.
    /// </summary>
    Vector2 downPosLeft;
    Vector2 downPosRight;
    Vector2 upPosRight;
    Vector2 upPosLeft;

    /// <summary>
    /// Unity calls OnEnable before Start on the first activation, so this flag lets Start alone
    /// launch the first countdown and OnEnable restart it on later activations.
    /// </summary>
    bool firstTime = true;
    /// <summary>
    /// OnEnable sets exactly one of these, and it picks the branch Update follows.
    /// </summary>
    bool upRight;
    bool downRight;
    bool upLeft;
    bool downLeft;

    /// <summary>
    /// Size of the grandparent RectTransform, refreshed in OnEnable; used for the quadrant split
    /// and the top margins.
    /// </summary>
    public float width;
    public float height;
    /// <summary>
    /// Per-instance flag, cleared by the first skull click on mapWood1 so the pause and hint appear
    /// only once for this timer.
    /// </summary>
    bool onboardingFirstTime = true;

    void Start() {
        radiusImage.fillAmount = 1;
        runTimerCoroutine = StartCoroutine(RunTimer(radiusImage, duration));

        if (MapLoader.i.selectedMapName == "mapWood1") {
            if (onboardingFirstTime) {
                transform.GetChild(2).GetChild(0).gameObject.GetComponent<TMPro.TextMeshProUGUI>().text = LocalizationManager.i.GetText(LString.TUTORIAL_INDICATOR);
                transform.GetChild(2).gameObject.SetActive(true);

                // At timeScale 0, Time.time and Time.deltaTime stop advancing, so the countdown
                // also freezes until OnSkullButtonClick restores the scale.
                Time.timeScale = 0;
            }
        }
    }

    void OnEnable() {
        if (!firstTime) {
            radiusImage.fillAmount = 1;
            runTimerCoroutine = StartCoroutine(RunTimer(radiusImage, duration));
        }
        else {
            firstTime = false;
        }

        // Clear every quadrant flag before choosing a new one, so a timer shown in a new place
        // doesn't keep a stale branch.
        upRight = false;
        downRight = false;
        upLeft = false;
        downLeft = false;

        width = transform.parent.parent.gameObject.GetComponent<RectTransform>().rect.width;
        height = transform.parent.parent.gameObject.GetComponent<RectTransform>().rect.height;

        // Default margin positions in anchored units; Update only reads back their y values, and
        // it overwrites them as the timer moves.
        downPosLeft = new Vector2(100, 210);
        downPosRight = new Vector2(width - 100, 100);
        upPosRight = new Vector2(width - 100, height - 200);
        upPosLeft = new Vector2(100, height - 100);

        rect = GetComponent<RectTransform>();

        // Split at half width and height; a point exactly on either midline falls through to
        // upLeft. Example: width 1920, height 1080, anchored (300, 200) is downLeft.
        if (rect.anchoredPosition.x < width / 2 && rect.anchoredPosition.y < height / 2) {
            downLeft = true;
        }
        else if (rect.anchoredPosition.x > width / 2 && rect.anchoredPosition.y < height / 2) {
            downRight = true;
        }
        else if (rect.anchoredPosition.x > width / 2 && rect.anchoredPosition.y > height / 2) {
            upRight = true;
        }
        else {
            upLeft = true;
        }

        GameController.i.SetWaveText();
    }

    /// <summary>
    /// Each frame moves the timer's world position onto the path root's y, and for the left
    /// quadrants onto its x too, then records the resulting anchored position. When the root lies
    /// toward the quadrant's screen edge and the timer has already reached that quadrant's margin,
    /// Update holds the saved y instead. The timer therefore follows the root freely inward but
    /// stops at the margin outward.
    /// </summary>
    void Update() {
        if (pathRootTransform != null) {
            // Bottom-right margin is anchored y 100. Example: at anchored y 150 with the root
            // below, the timer snaps down to the root, possibly past 100; from then on, further
            // downward root movement is ignored.
            if (downRight) {
                if (transform.position.y >= pathRootTransform.position.y) {
                    if (rect.anchoredPosition.y > 100) {
                        transform.position = new Vector3(transform.position.x, pathRootTransform.position.y, transform.position.z);
                        downPosRight = new Vector2(rect.anchoredPosition.x, rect.anchoredPosition.y);
                    }
                    else {
                        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, downPosRight.y);
                    }
                }
                else {
                    transform.position = new Vector3(transform.position.x, pathRootTransform.position.y, transform.position.z);
                    downPosRight = new Vector2(rect.anchoredPosition.x, rect.anchoredPosition.y);
                }
            }
            else if (upRight) {
                // Top-right mirrors bottom-right, with the margin at height - 200.
                if (transform.position.y <= pathRootTransform.position.y) {
                    if (rect.anchoredPosition.y < height - 200) {
                        transform.position = new Vector3(transform.position.x, pathRootTransform.position.y, transform.position.z);
                        upPosRight = new Vector2(rect.anchoredPosition.x, rect.anchoredPosition.y);
                    }
                    else {
                        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, upPosRight.y);
                    }
                }
                else {
                    transform.position = new Vector3(transform.position.x, pathRootTransform.position.y, transform.position.z);
                    upPosRight = new Vector2(rect.anchoredPosition.x, rect.anchoredPosition.y);
                }
            }
            else if (downLeft) {
                if (transform.position.y >= pathRootTransform.position.y) {
                    if (rect.anchoredPosition.y > 210) {
                        transform.position = new Vector3(transform.position.x, pathRootTransform.position.y, transform.position.z);
                        downPosLeft = new Vector2(rect.anchoredPosition.x, rect.anchoredPosition.y);
                    }
                    else {
                        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, downPosLeft.y);
                    }
                }
                else {
                    transform.position = new Vector3(transform.position.x, pathRootTransform.position.y, transform.position.z);
                    downPosLeft = new Vector2(rect.anchoredPosition.x, rect.anchoredPosition.y);
                }
                // The left quadrants also track the root horizontally: x snaps to the root while
                // anchored x is above 100, but the hold case reapplies only the saved y.
                if (transform.position.x >= pathRootTransform.position.x) {
                    if (rect.anchoredPosition.x > 100) {
                        transform.position = new Vector3(pathRootTransform.position.x, transform.position.y, transform.position.z);
                        downPosLeft = new Vector2(rect.anchoredPosition.x, rect.anchoredPosition.y);
                    }
                    else {
                        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, downPosLeft.y);
                    }
                }
                else {
                    transform.position = new Vector3(pathRootTransform.position.x, transform.position.y, transform.position.z);
                    downPosLeft = new Vector2(rect.anchoredPosition.x, rect.anchoredPosition.y);
                }
            }
            else {
                // Top-left uses the same scheme with the top margin at height - 100, plus the same
                // horizontal tracking as bottom-left.
                if (transform.position.y <= pathRootTransform.position.y) {
                    if (rect.anchoredPosition.y < height - 100) {
                        transform.position = new Vector3(transform.position.x, pathRootTransform.position.y, transform.position.z);
                        upPosLeft = new Vector2(rect.anchoredPosition.x, rect.anchoredPosition.y);
                    }
                    else {
                        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, upPosLeft.y);
                    }
                }
                else {
                    transform.position = new Vector3(transform.position.x, pathRootTransform.position.y, transform.position.z);
                    upPosLeft = new Vector2(rect.anchoredPosition.x, rect.anchoredPosition.y);
                }
                if (transform.position.x >= pathRootTransform.position.x) {
                    if (rect.anchoredPosition.x > 100) {
                        transform.position = new Vector3(pathRootTransform.position.x, transform.position.y, transform.position.z);
                        upPosLeft = new Vector2(rect.anchoredPosition.x, rect.anchoredPosition.y);
                    }
                    else {
                        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, upPosLeft.y);
                    }
                }
                else {
                    transform.position = new Vector3(pathRootTransform.position.x, transform.position.y, transform.position.z);
                    upPosLeft = new Vector2(rect.anchoredPosition.x, rect.anchoredPosition.y);
                }
            }
        }
    }

    /// <summary>
    /// Counts down by subtracting scaled frame time from duration and shows the remainder as the
    /// image fill. Example: duration 10 after 4 seconds gives value 0.6. The first pass runs inside
    /// StartCoroutine, before the first yield. A duration of zero or less skips the loop and leaves
    /// value at 0.
    /// </summary>
    IEnumerator RunTimer(Image radiusImage, float duration) {
        SoundManager.i.PlayLoopSound("casovac");

        var startTime = Time.time;
        var time = duration;
        value = 0;

        while (Time.time - startTime < duration) {
            time -= Time.deltaTime;
            value = time / duration;
            radiusImage.fillAmount = value;

            yield return null;
        }

        SoundManager.i.PlayOneShot("zaciatok_bitky");
        SoundManager.i.StopLoopSound();

        // On natural expiry, start the wave and hide all wave timers; because this object is
        // deactivated, OnEnable restarts the countdown when it is shown again.
        GameController.i.gameState = GameController.GameState.Spawn;

        foreach (var item in GameController.i.waweTimers) {
            item.SetActive(false);
        }
    }

    /// <summary>
    /// Ends the countdown early: runs the one-time tutorial step, stops the coroutine, starts the
    /// wave as RunTimer's end does, and pays a reward.
    /// </summary>
    public void OnSkullButtonClick() {
        SoundManager.i.PlayOneShot("zaciatok_bitky");
        SoundManager.i.StopLoopSound();
        if (MapLoader.i.selectedMapName == "mapWood1") {
            if (onboardingFirstTime) {
                transform.GetChild(2).gameObject.SetActive(false);
                GameData.i.hintBuild.transform.GetChild(0).gameObject.GetComponent<TMPro.TextMeshProUGUI>().text = LocalizationManager.i.GetText(LString.TUTORIAL_BUILDSPOT);
                GameData.i.hintBuild.SetActive(true);

                // Unpauses the game that Start paused.
                Time.timeScale = 1;
                onboardingFirstTime = false;
            }
        }
        StopCoroutine(runTimerCoroutine);
        GameController.i.gameState = GameController.GameState.Spawn;

        // Floating "+coins" label, spawned under the enemy spawn parent at the timer's position.
        GameObject textObject = Instantiate(AssetsContainer.i.coinPrefab, SpawnEnemies.i.spawnParent);
        textObject.transform.position = transform.position;
        // Reward grows with time left: round((value + 0.1) * 10) * 5, with halves rounded away
        // from zero. Example: value 0.6 gives 7 * 5 = 35 coins, a value just under 1 gives 55, and
        // 0 gives 5.
        int coins = System.Convert.ToInt32(System.Math.Round((value + 0.1f) * 10, System.MidpointRounding.AwayFromZero)) * 5;
        textObject.transform.GetChild(0).GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text = "+" + coins;
        GameController.i.AddCoins(coins);
        SoundManager.i.PlayOneShot("minca");
        foreach (var item in GameController.i.waweTimers) {
            item.SetActive(false);
        }
    }
}
