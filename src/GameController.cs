/*
 * Runs one level's wave loop as a per-frame state machine over GameState, and other scripts reach
 * it through the static i. Start builds one hidden timer marker per map path, then loads the waves
 * and starting coins from GameData's active level. In Timer, ShowTimer places markers at the start
 * of every path the current wave uses and moves to Waiting. Spawn hands the wave to SpawnEnemies,
 * Running watches for a cleared wave or a fallen castle, and EndGame shows the result once and
 * then rests in Idle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    public GameObject waweTimerPrefab;
    /// <summary>
    /// Start fills this pool with one inactive marker per entry in GameData.i.paths, and
    /// GetInactiveTimer draws from it.
    /// </summary>
    public List<GameObject> waweTimers;
    public Transform waweTimerParent;

    public List<Wave> waves;
    /// <summary>
    /// Zero-based index into waves. The wave text shows it plus one, and CheckIfWaveIsAlive treats
    /// reaching waves.Count as all waves done.
    /// </summary>
    public int currentWaveIndex;
    public int coins;

    public TextMeshProUGUI wavesText;
    public TextMeshProUGUI coinsText;
    public TextMeshProUGUI castleHpText;

    public GameState gameState;

    /// <summary>
    /// ShowGameResult reads this. It is set true only when every wave is cleared and set false when
    /// the castle falls.
    /// </summary>
    public bool win;

    /// <summary>
    /// Awake assigns this, so a second instance would replace it.
    /// </summary>
    public static GameController i;

    public Sprite soundOn;
    public Sprite soundOff;
    public Image soundButton;

    public void Awake() 
    {
        i = this;
    }

    private void Start() 
    {
        gameState = GameState.Timer;

        // One marker per path is enough, because ShowTimer uses at most one for each distinct path
        // in a wave.
        foreach (Path path in GameData.i.paths) 
        {
            GameObject waweTimerObject = Instantiate(waweTimerPrefab, waweTimerParent, false);
            waweTimerObject.SetActive(false);
            waweTimers.Add(waweTimerObject);
        }
        
        waves = GameData.i.activeLevelsData.waves;
        currentWaveIndex = 0;
        coins = GameData.i.activeLevelsData.money;

        coinsText.text = coins.ToString();
        wavesText.text = "1/" + waves.Count;

        // The Sounds preference defaults to 1, so a missing key shows the on sprite.
        if (PlayerPrefs.GetInt("Sounds", 1) == 1) 
        {
            soundButton.sprite = soundOn;
        } 
        else 
        {
            soundButton.sprite = soundOff;
        }

        SoundManager.i.PlayLoop(GameData.i.activeLevelsData.music);
    }

    private void Update() 
    {
        // The state machine waits until SpawnEnemies has a spawn parent, but the coin text and the
        // Escape check still run every frame.
        if (SpawnEnemies.i.spawnParent != null) 
        {
            switch (gameState) 
            {
                case GameState.Timer:
                    ShowTimer();
                    break;
                case GameState.Waiting:
                    
                    break;
                case GameState.Spawn:
                    // The state moves to Spawning before the call, so the wave is requested once
                    // and not every frame.
                    gameState = GameState.Spawning;
                    SpawnEnemies.i.SpawnEnemiesPerWave(currentWaveIndex);
                    break;
                case GameState.Spawning:

                    break;
                case GameState.Running:
                    // The wave check runs before the castle check. If the last wave clears in the
                    // same frame the castle reaches 0 hp, CheckCastleHP overwrites win with false
                    // and the level is lost.
                    CheckIfWaveIsAlive();
                    CheckCastleHP();
                    break;
                case GameState.EndGame:
                    ShowGameResult();
                    break;
                case GameState.Idle:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        coinsText.text = coins.ToString();

        // GetKey is true on every frame the key is held, so the pause call repeats while Escape
        // stays down.
        if (Input.GetKey(KeyCode.Escape)) 
        {
            GameUI.i.OnPauseButtonClick();
        }
    }

    public void ShowTimer()
    {
        // Collects the distinct path numbers used by the current wave's enemies, e.g. enemies on
        // paths 1, 1, 2 give [1, 2].
        List<int> paths = new List<int>();
        foreach (Enemy enemy in waves[currentWaveIndex].enemies) 
        {
            if (paths.Contains(enemy.path) == false) 
            {
                paths.Add(enemy.path);
            }
        }
        
        List<Transform> enemyPath = new List<Transform>();

        foreach (int pathPerWave in paths) 
        {
            // Each path's point with id 0 is taken as the start, and the marker is placed there.
            List<PathPoint> points = GameData.i.paths.FirstOrDefault(x => x.path == pathPerWave).points;
            enemyPath.Add(points.FirstOrDefault(x => x.id.Equals(0)).Transform);
        }        
        
        foreach (Transform pointData in enemyPath) 
        {
            // The pool holds one marker per path, and GetInactiveTimer returns null when all of
            // them are active.
            GameObject wt = GetInactiveTimer();
            wt.transform.position = pointData.position;

            RectTransform timerRect = wt.GetComponent<RectTransform>();
            RectTransform parentRect = waweTimerParent.gameObject.GetComponent<RectTransform>();

            // Pulls the marker 100 units in from an edge of the parent rect that it crosses. Only
            // the first matching edge is corrected, e.g. x = -20, y = -5 becomes x = 100 with y
            // left at -5.
            if (timerRect.anchoredPosition.x < 0f)
            {
                timerRect.anchoredPosition = new Vector2(100f, timerRect.anchoredPosition.y);
            }
            else if (timerRect.anchoredPosition.x > parentRect.rect.width)
            {
                timerRect.anchoredPosition = new Vector2(parentRect.rect.width - 100f, timerRect.anchoredPosition.y);
            }
            else if (timerRect.anchoredPosition.y < 0f)
            {
                timerRect.anchoredPosition = new Vector2(timerRect.anchoredPosition.x, 100f);
            }
            else if (timerRect.anchoredPosition.y > parentRect.rect.height)
            {
                timerRect.anchoredPosition = new Vector2(timerRect.anchoredPosition.x, parentRect.rect.height - 100f);
            }

            Timer t = wt.GetComponent<Timer>();
            // The wave delay is divided by 1000 before it is passed on, e.g. 5000 gives 5.
            t.duration = waves[currentWaveIndex].delay / 1000f;
            t.pathRootTransform = pointData.transform;
            wt.SetActive(true);
        }

        // Leaving Timer at once keeps the markers from being placed again on the next frame.
        gameState = GameState.Waiting;
    }

    public void ShowGameResult() 
    {
        // Freezes game time before showing the panel, and the switch to Idle makes this run only
        // once.
        Time.timeScale = 0f;
        if (win) 
        {
            GameUI.i.ShowWin();
        } 
        else 
        {
            GameUI.i.ShowFailed();
        }
        gameState = GameState.Idle;
    }

    public void CheckIfWaveIsAlive() 
    {
        bool hasEnemiesAlive = false;

        // Destroyed Unity objects compare equal to null, so only live enemies count, and an empty
        // list counts as cleared.
        foreach (GameObject go in SpawnEnemies.i.spawnedEnemies) 
        {
            if (go != null) 
            {
                hasEnemiesAlive = true;
            }
        }

        if (hasEnemiesAlive == false) 
        {
            // With 3 waves, for example, the level is won only when currentWaveIndex has reached
            // 3. Any lower index returns to Timer for the next countdown.
            if (currentWaveIndex == waves.Count) 
            {
                win = true;
                gameState = GameState.EndGame;
            }
            else 
            {
                gameState = GameState.Timer;
            }
        }
    }

    public void CheckCastleHP() 
    {
        if (CastleHP.i.hp <= 0) 
        {
            win = false;
            gameState = GameState.EndGame;
        }
    }

    /// <summary>
    /// Scans in order for the first marker not active in the hierarchy and returns null when every
    /// marker is in use.
    /// </summary>
    public GameObject GetInactiveTimer() 
    {
        for (int i = 0; i < waweTimers.Count; i++) 
        {
            if (waweTimers[i].activeInHierarchy == false) 
            {
                return waweTimers[i];
            }
        }
        return null;
    }

    public void SetWaveText() 
    {
        // Shows the index as 1-based, e.g. index 2 of 5 waves reads 3/5.
        wavesText.text = (currentWaveIndex + 1).ToString() + "/" + waves.Count;
    }

    public void AddCoins(int value) 
    {
        coins += value;
        coinsText.text = coins.ToString();
    }

    /// <summary>
    /// The sprite follows SoundManager's musicOn after the toggle, not the Sounds preference read
    /// in Start.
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

    public void PlayButtonSound() 
    {
        SoundManager.i.PlayOneShot("button");
    }

    /// <summary>
    /// Unity calls this with true when the application is paused, and then the pause menu opens.
    /// Nothing happens on resume.
    /// </summary>
    public void OnApplicationPause(bool pauseStatus) 
    {
        if (pauseStatus)
            GameUI.i.OnPauseButtonClick();
    }
    
    /// <summary>
    /// This class makes these transitions: Timer to Waiting in ShowTimer, Spawn to Spawning,
    /// Running to Timer or EndGame, and EndGame to Idle. It never leaves Waiting, Spawning or Idle
    /// by itself.
    /// </summary>
    public enum GameState
    {
        Timer,
        Waiting,
        Spawn,
        Spawning,
        Running,
        EndGame,
        Idle,
    }
}
