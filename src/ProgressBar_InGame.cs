/*
 * Drives the in-level progress bar and the wave-complete messages. Init, called through the
 * enemies-ready event, stores the per-wave enemy counts, sums them and places star markers along
 * the bar by cumulative count. Each enemy death then sets the slider to dead enemies over that
 * total. A wave-cleared event starts a coroutine that shows the wave-complete message and, in
 * normal levels, flies a star to its slot, ending the game as a win after the third wave. Endless
 * levels hide the bar and show a wave counter instead.
 */
using System.Collections;
using System.Collections.Generic;
using AdvancedInspector;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar_InGame : MonoBehaviour
{
    [SerializeField] int totalEnemyCountInLevel;
    [SerializeField] int[] totalEnemyCountOnEachWave;
    [Expandable(false)] public EnemySpawner enemySpawner;
    public Slider slider;
    RectTransform rectTransform;
    public List<RectTransform> starRects = new List<RectTransform>();

    float realTimeOnStart;

    [Space]
    [Header("WAVE MESSAGE ASSETS")]
    public SkeletonGraphic waveMessageStar;
    Vector3 originalWaveStarPos;
    Vector3 originalWaveStarScale;

    public List<Transform> starAnims = new List<Transform>();

    public Animator waveCompleteAnimator;
    public Text waveCompleteText;
    public Text waveNoOnEndlessText;

    bool waitForStarAnim = false;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        originalWaveStarPos = waveMessageStar.transform.localPosition;
        originalWaveStarScale = waveMessageStar.transform.localScale;
        waveMessageStar.gameObject.SetActive(false);
        realTimeOnStart = Time.realtimeSinceStartup;
    }

    void OnEnable()
    {
        EventManager.OnEnemyDied += EventManager_OnEnemyDied;
        EventManager.OnWaveCleared += EventManager_OnWaveCleared;
        EventManager.OnEnemiesReady += Init;

        // The wave counter is enabled after all children are hidden, so it stays visible even if
        // it is one of them.
        if (LevelManager.instance.selectedLevel.isLevelEndless)
        {
            HideTopProgressUI();
            waveNoOnEndlessText.gameObject.SetActive(true);
            SetEndlessWaveText(1);
        }
        else
        {
            waveNoOnEndlessText.gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        EventManager.OnEnemyDied -= EventManager_OnEnemyDied;
        EventManager.OnWaveCleared -= EventManager_OnWaveCleared;
        EventManager.OnEnemiesReady -= Init;
    }

    public void StarAnimEndOnMessage()
    {
        waitForStarAnim = true;
    }

    IEnumerator DealWithWaveMessageStar(int index)
    {
        waveCompleteAnimator.gameObject.SetActive(true);
        waveCompleteText.text = "WAVE " + (index + 1).ToString() + "\nCOMPLETE";

        // WaitForSeconds uses scaled time, so a slowed time scale lengthens these pauses.
        yield return new WaitForSeconds(1);

        waveCompleteAnimator.SetTrigger("WaveComplete");

        if (!LevelManager.instance.selectedLevel.isLevelEndless)
        {
            waveMessageStar.transform.localPosition = originalWaveStarPos;
            waveMessageStar.transform.localScale = originalWaveStarScale;
            waveMessageStar.gameObject.SetActive(true);
            waveMessageStar.Initialize(true);
        }
        else
        {
            waveMessageStar.gameObject.SetActive(false);
            // index is the zero-based wave just finished, so index + 2 is the next wave's number;
            // finishing index 0 shows Wave 2.
            SetEndlessWaveText(index + 2);
        }

        AudioManager.instance.PlayStar();

        yield return new WaitForSeconds(2);

        if (!LevelManager.instance.selectedLevel.isLevelEndless)
        {
            // Each frame covers 5 * deltaTime of the remaining distance, an easing that slows near
            // the end, and the loop stops once the vertical gap is under 0.05.
            while (Mathf.Abs(waveMessageStar.transform.position.y - starAnims[index].position.y) >= 0.05f)
            {
                Vector3 newPos = Vector3.Lerp(waveMessageStar.transform.position, starAnims[index].position, Time.deltaTime * 5);
                Vector3 newScale = Vector3.Lerp(waveMessageStar.transform.localScale, starAnims[index].localScale, Time.deltaTime * 5);

                waveMessageStar.transform.position = newPos;
                waveMessageStar.transform.localScale = newScale;
                yield return null;
            }

            starAnims[index].gameObject.SetActive(true);
            AudioManager.instance.PlayStar();
        }
        waveMessageStar.gameObject.SetActive(false);

        waitForStarAnim = false;

        // !!! Karakterin üç bölümü de geçerse GameOverWin'e girsin.
        if (!LevelManager.instance.selectedLevel.isLevelEndless && index == 2)
        {
            EventManager.GameOver(true);
        }
    }

    void Init(int[] _totalEnemyCountOnEachWave)
    {
        // Each wave's count is added onto totalEnemyCountInLevel, which serves as the slider
        // denominator and for marker placement.
        totalEnemyCountOnEachWave = _totalEnemyCountOnEachWave;

        foreach (int count in _totalEnemyCountOnEachWave)
        {
            totalEnemyCountInLevel += count;
        }

        slider.value = 0;
        DealWithBossUI();
    }

    void DealWithBossUI()
    {
        int accumulated = 0;
        RectTransform fillRect = transform.Find("Level Slider/Fill Area").GetComponent<RectTransform>();

        float totalWidth = rectTransform.rect.width;
        float fillWidth = fillRect.rect.width;

        for (int i = 0; i < totalEnemyCountOnEachWave.Length; i++)
        {
            accumulated += totalEnemyCountOnEachWave[i];
            if (i > 0)
            {
                // Marker i-1 sits at the fraction of enemies up to the end of zero-based wave i,
                // offset by half the gap between the bar and its fill area. Example: waves 10, 20,
                // 30 (total 60), fill width 500, bar width 540: i=1 gives 500*30/60 + 20 = 270,
                // and i=2 gives 500 + 20 = 520.
                float xPosOnSlider = (fillWidth * accumulated) / totalEnemyCountInLevel + (totalWidth - fillWidth) / 2;
                starRects[i - 1].anchoredPosition = new Vector2(xPosOnSlider, starRects[i - 1].anchoredPosition.y);
            }
        }
    }

    void EventManager_OnEnemyDied(EnemyController enemyWhoDied)
    {
        // The float cast avoids integer division; e.g. 15 dead out of 60 gives 0.25.
        slider.value = (float) enemySpawner.RealTotalDeadEnemies / totalEnemyCountInLevel;
    }

    void EventManager_OnWaveCleared(int _waveIndex)
    {
        // Event index 0 is skipped, and index n shows the message for zero-based wave n-1,
        // labelled WAVE n.
        if (_waveIndex > 0)
        {
            StartCoroutine(DealWithWaveMessageStar(_waveIndex - 1));
        }
    }

    void SetEndlessWaveText(int index)
    {
        waveNoOnEndlessText.text = "Wave " + index;
    }

    void HideTopProgressUI()
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
    }
}
