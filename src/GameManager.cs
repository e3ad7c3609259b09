/*
 * Runs a round-based donut game. Each frame it checks whether the main donut and every tracked
 * donut have stopped, redraws the combo display and replays the theme. Once everything rests after
 * a launch or during a combo, it increments the round counter and raises OnRoundReset, which banks
 * the combo into the score and respawns the main donut. ResetGame restarts the countdown, rebuilds
 * the donut rings and zeroes combo, score and round. When the clock hits zero and the combo has
 * been banked, the death menu shows, time stops and the high score is saved.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class GameManager : MonoBehaviour
{
    private static GameManager instance;
    public static GameManager Instance => instance;

    //Time logic
    [SerializeField]
    private float maxTime = 100;
    /// <summary>
    /// Seconds left: set to maxTime by ResetClock, lowered by one per second in ClockTick, and
    /// raised by AddTime.
    /// </summary>
    private float remainingTime;

    //Score logic
    private int score;

    //Combo logic
    private int combo;

    //Main donut
    [SerializeField]
    private DonutPush mainDonut;
    //Donut prefab
    [SerializeField]
    private DonutProperties bullyDonutPrefab;
    //List of spawned donuts
    [SerializeField]
    private List<DonutProperties> donuts = new List<DonutProperties>();
    [SerializeField]
    private Transform donutContainer;

    //Combo UI logic
    [SerializeField]
    private Image comboAlert;
    /// <summary>
    /// Read as ascending combo thresholds, with indices matching comboTextureList and
    /// comboAudioClipList.
    /// </summary>
    [SerializeField]
    private List<int> comboList = new List<int>();
    [SerializeField]
    private List<Sprite> comboTextureList = new List<Sprite>();
    [SerializeField]
    private List<AudioClip> comboAudioClipList = new List<AudioClip>();
    [SerializeField]
    private TMP_Text comboText;
    [SerializeField]
    private TMP_Text scoreText;
    [SerializeField]
    private TMP_Text timeText;
    /// <summary>
    /// Cleared when a pop starts and set again when ComboPop ends, so only one pop animation and
    /// sound runs at a time.
    /// </summary>
    private bool canPop = true;
    [SerializeField]
    private float popTime = 0.1f;

    //Death UI logic
    [SerializeField]
    private GameObject deathMenu;

    //Reset logic
    private int manche;
    public int Manche => manche;

    /// <summary>
    /// Raised by CheckDonutsVelocity once all donuts have stopped.
    /// </summary>
    public event EventHandler OnRoundReset;

    //Donut spawn logic
    [SerializeField]
    private int donutNumber = 12;

    //Main theme song logic
    [SerializeField]
    private AudioClip mainTheme;
    /// <summary>
    /// The Time.time after which the theme plays again; it starts at zero, so the theme plays as
    /// soon as Time.time passes zero.
    /// </summary>
    private float mainThemeAlert;

    //Camera shake logic
    private Transform cameraTransform;
    /// <summary>
    /// Captured in Start; ShakeScreen offsets the camera from this point and restores it
    /// afterwards.
    /// </summary>
    private Vector3 cameraInitialPosition;

    private void Awake()
    {
        if (instance != null)
            Destroy(gameObject);

        instance = this;
    }

    // Start is called before the first frame update
    private void Start()
    {
        cameraTransform = Camera.main.transform;
        cameraInitialPosition = cameraTransform.position;

        // The event passes sender and args, so the two-argument ResetCombo overload is the one
        // subscribed.
        OnRoundReset += ResetCombo;
        OnRoundReset += mainDonut.Respawn;
    }

    // Update is called once per frame
    private void Update()
    {
        // Velocity runs first, so a round reset in this frame clears the combo before CheckCombo
        // draws it.
        CheckDonutsVelocity();
        CheckCombo();
        LoopMainTheme();
    }

    private void CheckCombo()
    {
        //Show combo count
        if (combo > 0)
        {
            comboText.text = $"COMBO x{combo}";
        }

        //Start combo texture
        if (!comboAlert.gameObject.activeSelf && combo > comboList[0])
        {
            comboAlert.gameObject.SetActive(true);
        }

        //Change texture
        int alertIndex = 0;
        // Picks the last threshold not above combo. For example, with thresholds 3, 6, 10 and
        // combo 7, indices 0 and 1 pass and 10 breaks the loop, so the index is 1.
        for (int i = 0; i < comboList.Count; i++)
        {
            if (combo < comboList[i])
                break;

            alertIndex = i;
        }
        if (comboAlert.sprite != comboTextureList[alertIndex])
        {
            comboAlert.sprite = comboTextureList[alertIndex];

            // During a running pop, the sprite still changes, but the sound and the pop are
            // skipped.
            if (canPop)
            {
                // Index 0 is the base level that a reset combo falls back to, so it plays no
                // sound.
                if (alertIndex != 0)
                    AudioSource.PlayClipAtPoint(comboAudioClipList[alertIndex], Vector3.zero);

                StartCoroutine(ComboPop());
                canPop = false;
            }
        }
    }

    private void CheckDonutsVelocity()
    {
        // Idle time before a launch, with no combo running, must not count as everything having
        // stopped.
        if (mainDonut.CanLaunch && combo == 0) return;

        //Check all Donuts
        if (mainDonut.CheckVelocity()) return;

        foreach (var donut in donuts)
        {
            // Any donut that is still moving postpones the round end to a later frame.
            if (donut.CheckVelocity()) return;
        }

        //Restart new round if all Donuts stopped
        manche++;
        OnRoundReset?.Invoke(this, EventArgs.Empty);
    }

    #region Score/Combo
    public int GetScore() => score;
    public void SetScore(int score)
    {
        this.score = score;
        scoreText.text = score.ToString();
    }
    /// <summary>
    /// Every score change goes through SetScore, so the label stays in step.
    /// </summary>
    public void AddScore(int score) => SetScore(this.score + score);
    public void RemoveScore(int score) => SetScore(this.score - score);
    private void ResetScore() => SetScore(0);

    public int GetCombo() => combo;
    public void SetCombo(int combo) => this.combo = combo;
    public void AddCombo(int combo)
    {
        this.combo += combo;
    }
    private void ResetCombo()
    {
        // Banks the combo one to one. For example, a combo of 5 on a score of 20 gives 25.
        AddScore(combo);

        combo = 0;
        comboText.text = "";
        comboAlert.gameObject.SetActive(false);
    }
    private void ResetCombo(object sender, EventArgs e)
    {
        ResetCombo();
    }

    #endregion

    #region Donut spawn/destroy
    private void SpawnDonut()
    {
        DonutProperties donut = Instantiate(bullyDonutPrefab, donutContainer);
        donuts.Add(donut);
    }
    private void SpawnDonut(Vector3 offset)
    {
        // The position is in world space, offset from the container, and the new donut is parented
        // to it.
        DonutProperties donut = Instantiate(bullyDonutPrefab, donutContainer.position + offset, Quaternion.identity, donutContainer);
        donuts.Add(donut);
    }
    public void AddDonut(Transform donut)
    {
        DonutProperties properties = donut.GetComponent<DonutProperties>();
        AddDonut(properties);
    }
    public void AddDonut(DonutProperties donut)
    {
        // Reparenting and listing the donut means round resets and RemoveAllDonuts treat it like a
        // spawned one.
        donut.transform.SetParent(donutContainer);
        donuts.Add(donut);
    }
    public void RemoveDonut(Transform donut)
    {
        DonutProperties properties = donut.GetComponent<DonutProperties>();
        RemoveDonut(properties);
    }
    public void RemoveDonut(DonutProperties donut)
    {
        Destroy(donut.gameObject);
        // Destroy takes effect at the end of the frame, so removing the entry from the list
        // afterwards is fine.
        donuts.Remove(donut);
    }
    #endregion

    #region Clock
    private void ResetClock()
    {
        // The label is not updated here; ClockTick writes it on its first step.
        remainingTime = maxTime;
    }
    /// <summary>
    /// Each call starts a separate ClockTick chain, and every running chain takes one second off
    /// per second.
    /// </summary>
    public void StartClock()
    {
        StartCoroutine(ClockTick());
    }
    public void AddTime(int time)
    {
        remainingTime += time;
    }
    #endregion

    public void StopTimeScale()
    {
        // With a scale of 0, deltaTime is zero and WaitForSeconds stalls, which freezes the clock,
        // pops and shakes.
        Time.timeScale = 0;
    }
    public void RestartTimeScale()
    {
        Time.timeScale = 1;
    }

    #region Reset
    public void ResetDonuts()
    {
        RemoveAllDonuts();
        SpawnInitialDonuts();

        mainDonut.Respawn();
    }

    private void SpawnInitialDonuts()
    {
        for (int i = 0; i < donutNumber; i++)
        {
            // i / 4 is integer division, so donuts 0 to 3 form ring 0, donuts 4 to 7 form ring 1,
            // and so on.
            float nbLane = Mathf.Floor(i / 4);
            float nbDonut = nbLane + 1;
            // Each ring has four directions 90 degrees apart, and each ring is rotated 45 degrees
            // from the last. For example, i = 5 gives 0.75π and a radius of 1.1, which puts it at
            // about (-0.78, 0, 0.78).
            float theta = 0.5f * i * Mathf.PI + nbLane * 0.25f * Mathf.PI;
            Vector3 offset = nbDonut * 0.55f * new Vector3(Mathf.Cos(theta), 0, Mathf.Sin(theta));

            SpawnDonut(offset);
        }
    }

    private void RemoveAllDonuts()
    {
        // Returns without destroying anything when donutNumber is zero, whatever the list holds.
        if (donutNumber == 0 || donuts.Count == 0) return;

        foreach (var donut in donuts)
        {
            Destroy(donut.gameObject);
        }
        donuts.Clear();
    }
    #endregion

    private void SaveScore()
    {
        Debug.Log(score);
        Debug.Log(Data.Instance.highscore);
        // Writes and persists only a strictly higher score; a tie is not saved.
        if (score > Data.Instance.highscore)
        {

            Data.Instance.highscore = score;
            Data.Instance.Save();
        }
    }

    #region Override
    public void ResetGame()
    {
        ResetClock();
        StartClock();

        ResetDonuts();

        ResetCombo();
        ResetScore();

        manche = 0;
    }
    #endregion

    #region Coroutines
    private IEnumerator ComboPop()
    {
        canPop = false;
        float time = 0;
        Vector3 initialScale = comboAlert.transform.localScale;

        while (time < popTime)
        {
            time += Time.deltaTime;
            // The scale factor rises from 1 to 2 at half of popTime and falls back to 1.
            comboAlert.transform.localScale = initialScale * (1 + Mathf.Sin(time / popTime * Mathf.PI));
            yield return null;
        }

        // Restores the exact starting scale, because the last frame can overshoot popTime.
        comboAlert.transform.localScale = initialScale;
        canPop = true;
        yield return null;
    }

    /// <summary>
    /// Each step shows the time, waits one scaled second, takes one off and starts a fresh
    /// coroutine. From 100 the label counts down to 0 over 100 seconds.
    /// </summary>
    private IEnumerator ClockTick()
    {
        timeText.text = remainingTime.ToString();
        if (remainingTime > 0)
        {
            yield return new WaitForSeconds(1);
            remainingTime -= 1;
            StartCoroutine(ClockTick());
        }
        else
        {
            // Waits for a round reset to bank the combo, so the final score includes it.
            yield return new WaitUntil(() => combo == 0);
            deathMenu.SetActive(true);
            // The score label is expected as the third child of the death menu.
            deathMenu.transform.GetChild(2).GetComponent<TMP_Text>().text = score.ToString();
            StopTimeScale();
            SaveScore();
            yield return null;
        }
    }

    private void LoopMainTheme()
    {
        float currentTime = Time.time;

        if (currentTime <= mainThemeAlert) return;
        AudioSource.PlayClipAtPoint(mainTheme, Vector3.zero, 0.2f);
        // Time.time is scaled, so this repeat does not happen while timeScale is 0.
        mainThemeAlert = currentTime + 146;
    }

    public IEnumerator ShakeScreen()
    {
        // Runs for about 0.3 seconds. Callers start it with StartCoroutine.
        float initialTime = Time.time + 0.3f;
        float currentTime = Time.time;
        while (currentTime < initialTime)
        {
            currentTime += Time.deltaTime;
            // The offset is random on X and Z only, scaled by 0.3 × sin(20t), so it flickers and
            // never moves the camera vertically.
            cameraTransform.position = cameraInitialPosition + 0.3f * Mathf.Sin(20 * currentTime) * new Vector3(UnityEngine.Random.Range(-1f, 1f), 0, UnityEngine.Random.Range(-1f, 1f));
            yield return null;    
        }
        cameraTransform.position = cameraInitialPosition;
    }
    #endregion

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // Draws a 20-unit wire sphere around the origin in the editor scene view only.
        Gizmos.DrawWireSphere(Vector3.zero, 20f);
    }
}
