/*
 * Runs the gameplay scene. Awake gathers prisoners and destination points from two parent objects,
 * publishes itself through the static instance and shows the start UI, and Start launches
 * GameLoop. GameLoop waits 3 seconds, polls the static PickDropManager.LevelComplete every frame,
 * then waits another 3 seconds and calls LevelComplete, which freezes time, adds 150 to
 * TotalEarning, may raise UnlockedLevel and shows a result dialog. Separately, LoadLevel puts a
 * level's time into myTime, the OK buttons set canCalculateTime, and Update counts down until
 * TimeUp. Pause, resume, restart, menu and next buttons change Time.timeScale and load scenes
 * after a 2-second wait.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class GameManager : MonoBehaviour
{

    private RCC_Camera rccCam;
    private int m_RoundNumber;
    private WaitForSeconds m_StartWait;    
	private WaitForSeconds m_EndWait;      


    public GameObject playercar;
    public GameObject howToStartMissions;
    public GameObject prisonerParent;
    public GameObject prisonerDestinationParent;
    public GameObject playerCarSpawnPointParent;
    public GameObject pasuePanel;
    public GameObject pauseButton;
    public GameObject loading;
    public GameObject levelCompleteDialog;
    public GameObject allLevelsCompleteDialog;
    public GameObject levelFialedDialog;
    public GameObject wastedDialog;
    public GameObject levelTimeUp;
    public GameObject levelObjective;
    public Text objectIveText;
    public GameObject fadeImage;
    public GameObject missionPassedPanel;
    public float[] levelTime;
    public Text timeText;


    private string timeString;
    /// <summary>
    /// Seconds left in the level, loaded from LevelInfo.levelTime in UpdateMissionObjects and
    /// decreased by TimeCalculation.
    /// </summary>
    private float myTime;


    /// <summary>
    /// Assigned in Awake. PickDropManager reads the bus, prisoners, destination points, fade image
    /// and prisoner parent through it in its Start, which Unity runs after the Awake of objects
    /// active at scene load.
    /// </summary>
    public static GameManager instance;
    private Transform arrow;
    private bool isGameOver;
    /// <summary>
    /// Gates the countdown in Update. OKbuttonClick and FinishbjectiveOk turn it on, and
    /// TimeCalculation turns it off when time runs out.
    /// </summary>
    private bool canCalculateTime;
    private bool ObjectiveOkClick;
    private bool finishObjectiveOkClick;
    private bool canStartLevel;
    [HideInInspector]
    private int enemyRand;
    private int hitCount;
    private int levelPrefs;
    private GameObject[] pendulums;
    private LevelInfo levelInfo;
    private GameObject activeLevel;
    private List<GameObject> prisoners;
    private List<GameObject> prisonerDestinationPoints;
    private List<GameObject> missionDataPointsList;
    private float m_StartDelay = 3f;            
	private float m_EndDelay = 3f;              

    private void Awake()
    {
        isGameOver = false;
        ObjectiveOkClick = false;
        canCalculateTime = false;
        canStartLevel = false;
        timeText.enabled = false;
        prisoners = new List<GameObject>();
        prisonerDestinationPoints = new List<GameObject>();
        // Filled here, before PickDropManager reads both lists in its Start. Prisoner i walks to
        // seat i, later to destination point i.
        for (int i = 0; i < prisonerParent.transform.childCount; i++)
        {
            prisoners.Add(prisonerParent.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < prisonerDestinationParent.transform.childCount; i++)
        {
            prisonerDestinationPoints.Add(prisonerDestinationParent.transform.GetChild(i).gameObject);
        }
        instance = this;
        Initialize();
        AudioListener.volume = 1;
        levelPrefs = LevelSelcectionScript.selectedLevelNumber;
        // Time.timeScale is static and outlives scene loads, and LevelComplete, LevelFailed,
        // Wasted and TimeUp leave it at 0, so it is put back to 1 here.
        Time.timeScale = 1f;
        

    }
    public void SHowAdmob()
    {
        AdmobScript.instance.ShowInterstital();
    }
    public void ShowUnityAd()
    {
        UnityAdsHelper.ShowAd();
    }
    private void Start()
    {
        m_StartWait = new WaitForSeconds(m_StartDelay);
		m_EndWait = new WaitForSeconds(m_EndDelay);
        StartCoroutine(GameLoop());
    }
    private void Update()
    {
        if (canCalculateTime)
            TimeCalculation();
    }

    private void Initialize()
    {
        loading.SetActive(false);
        pauseButton.SetActive(true);
        playercar.SetActive(true);
        howToStartMissions.SetActive(true);
    }
    private void DisableControls()
    {
    }
    /// <summary>
    /// Hides the objective panel and starts the countdown; a level's timer does not run until this
    /// or FinishbjectiveOk is clicked.
    /// </summary>
    public void OKbuttonClick()
    {
        Time.timeScale = 1;
        ObjectiveOkClick = true;
        levelObjective.SetActive(false);
        canCalculateTime = true;
    }
    public void Restart()
    {
        Time.timeScale = 1;
        SHowAdmob();
        loading.SetActive(true);
        StartCoroutine(LoadGame("GamePlayRCC"));

    }
    public void PasueButtonClick()
    {
        ShowUnityAd();
        pasuePanel.SetActive(true);
        // A near-zero scale rather than 0; Resume, Menu and Restart each set it back to 1.
        Time.timeScale = 0.00001f;
    }
    public void Menu()
    {
        Time.timeScale = 1;
        ShowUnityAd();
        loading.SetActive(true);
        StartCoroutine(LoadGame("Menu"));
    }
    private void TimeCalculation()
    {
        // Counts down while time is left and the game is not over. Once myTime drops below 0 the
        // else branch times the level out once and stops the countdown.
        if (myTime >= 0.0f && !isGameOver)
        {

            myTime -= Time.deltaTime;
            // Below one minute it shows whole seconds with a Sec suffix, otherwise minutes and
            // seconds: 45.3 gives 45Sec, while 125.7 truncates to 125, giving 125 / 60 = 2 and 125
            // % 60 = 5, so 2:05.
            if (myTime < 60)
            {
                timeText.text = ((int)myTime).ToString() + "Sec";
            }
            else
            {
                timeString = string.Format("{0}:{1:00}", (int)myTime / 60, (int)myTime % 60);
                timeText.text = timeString;
            }
        }

        else
        {
            TimeUp();
            isGameOver = true;
            canCalculateTime = false;
        }
    }
    public void Resume()
    {
        Time.timeScale = 1;
        SHowAdmob();
        pasuePanel.SetActive(false);
    }
    public void NextButtonClick()
    {
        Time.timeScale = 1;
        SHowAdmob();
        // Advances only while the current level is 8 or below, so the highest level it can load is
        // 9; from 9 it only logs.
        if (LevelSelcectionScript.selectedLevelNumber <= 8)
        {
            LevelSelcectionScript.selectedLevelNumber = LevelSelcectionScript.selectedLevelNumber + 1;
            StartCoroutine(LoadGame("GamePlayRCC"));
        }
        else
        {
            print("All Levels COmpleted!");
        }
    }
    public void LevelComplete()
    {
        Time.timeScale = 0;
        AudioListener.volume = 0;
        print("selectedLevel: "+LevelSelcectionScript.selectedLevelNumber + "UnlockedPref: " + PlayerPrefs.GetInt("UnlockedLevel"));
        PlayerPrefs.SetInt("TotalEarning", PlayerPrefs.GetInt("TotalEarning") + 150);
        if (LevelSelcectionScript.selectedLevelNumber <= 8)
        {
            // Unlocks one more level only when the finished level equals UnlockedLevel - 1: with
            // UnlockedLevel 4, finishing level 3 raises it to 5, while replaying level 2 leaves it
            // at 4.
            if (LevelSelcectionScript.selectedLevelNumber == PlayerPrefs.GetInt("UnlockedLevel") - 1)
            {
                PlayerPrefs.SetInt("UnlockedLevel", PlayerPrefs.GetInt("UnlockedLevel") + 1);
            }
        }
      
        UpdateTimeAndEarning(levelCompleteDialog);
        // Level 9 shows the all-levels dialog instead of the ordinary one, and both get the
        // earnings text written.
        if (LevelSelcectionScript.selectedLevelNumber == 9)
        {
            UpdateTimeAndEarning(allLevelsCompleteDialog);
            allLevelsCompleteDialog.SetActive(true);
        }
        else
        {
            levelCompleteDialog.SetActive(true);
        }
        

        // getActivePrisoners and getPrisonerDestinationPoints hand out these same list objects, so
        // clearing them also empties the lists PickDropManager iterates.
        prisoners.Clear();
        prisonerDestinationPoints.Clear();
    }
    private void UpdateTimeAndEarning(GameObject dialogue)
    {
        // Needs the dialog's child 1, then its child 0, then that one's child 0 to carry a Text; a
        // total of 450 is written as $ 450.
        dialogue.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().text = "$ " + PlayerPrefs.GetInt("TotalEarning").ToString();
    }
    public void LevelFailed()
    {
        SHowAdmob();
        pauseButton.SetActive(false);
        // Freezes and mutes the game; volume is set back to 1 by this class's Awake when a
        // gameplay scene loads.
        Time.timeScale = 0;
        AudioListener.volume = 0;
        UpdateTimeAndEarning(levelFialedDialog);
        levelFialedDialog.SetActive(true);

    }
    public void Wasted()
    {
        SHowAdmob();
        pauseButton.SetActive(false);
        Time.timeScale = 0;
        AudioListener.volume = 0;
        print("Wasted");
        wastedDialog.SetActive(true);
    }
    /// <summary>
    /// Waits 3 s, then waits until PickDropManager.LevelComplete is true, then runs the ending and
    /// repeats.
    /// </summary>
    private IEnumerator GameLoop()
    {
        yield return StartCoroutine(RoundStarting());

        yield return StartCoroutine(RoundPlaying());
       
        yield return StartCoroutine(RoundEnding());
       
        StartCoroutine(GameLoop());
    }
    private void SpawnCars()
    {
        
    }

    private IEnumerator RoundStarting()
    {
        SpawnCars();
        DisableControls();       
        yield return m_StartWait;
    }
    private IEnumerator RoundPlaying()
    {
        EnableControls();  
        // Polls the static flag once per frame. PickDropManager sets it in CompleteLevel and
        // clears it in its Initialize.
        while (!PickDropManager.LevelComplete)
        {
            yield return null;
        }
    }
    private void EnableControls()
    {
    }
    private IEnumerator RoundEnding()
    {
        yield return m_EndWait;
        DisableControls();
        LevelComplete();        
        // LevelComplete has just set Time.timeScale to 0, and WaitForSeconds counts scaled time,
        // so this wait and the loop that follows stay held until time resumes or a scene loads.
        yield return m_EndWait;
    }

    public void ObjectiveOk()
    {
        // Unlike OKbuttonClick, this leaves canCalculateTime untouched, so the countdown does not
        // start here.
        Time.timeScale = 1f;
        levelObjective.SetActive(false);
        pauseButton.SetActive(true);
    }

    /// <summary>
    /// Starts and shows the countdown and sets the flag EnableFinishObjectiv checks, so clicking
    /// before its 3-second wait ends keeps time running.
    /// </summary>
    public void FinishbjectiveOk()
    {
        finishObjectiveOkClick = true;
        canCalculateTime = true;
        timeText.enabled = true;
        Time.timeScale = 1f;
    }
    public void PlayOneShot()
    {
        // Plays only when PlayMusic is 2, the value SoundToggle stores with the sound-on sprite;
        // the unset value 0 stays silent here.
        if (PlayerPrefs.GetInt("PlayMusic") == 2)
            this.gameObject.GetComponent<AudioSource>().Play();
    }
    /// <summary>
    /// WaitForSeconds uses scaled time, which is why every caller in this class sets Time.timeScale
    /// to 1 first: at 0 the 2-second wait would never end.
    /// </summary>
    private IEnumerator LoadGame(string levelName)
    {
        yield return new WaitForSeconds(2f);
        SceneManager.LoadSceneAsync(levelName);
    }
    public GameObject getActivePlayer()
    {
        if (playercar != null)
            return playercar;
        else
            return null;
    }
    public List<GameObject> getActivePrisoners()
    {
        if (prisoners != null)
            return prisoners;
        else
            return null;
    }
    public List<GameObject> getPrisonerDestinationPoints()
    {
        if (prisonerDestinationPoints != null)
            return prisonerDestinationPoints;
        else
            return null;
    }
    public GameObject getFadeImage()
    {
        return fadeImage;
    }
    public GameObject getPrisonerParent()
    {
        return prisonerParent;
    }
    public Transform getArrow()
    {
        return arrow;
    }

    /// <summary>
    /// Started by name from PickDropManager.ShowFinishObjective. After 3 seconds of scaled time it
    /// freezes the game unless FinishbjectiveOk has already been clicked.
    /// </summary>
    public IEnumerator EnableFinishObjectiv()
    {
        yield return new WaitForSeconds(3.0f);
        if (!finishObjectiveOkClick)
        {
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = 1f;
        }
    }
    public void TimeUp()
    {
        Time.timeScale = 0f;
        AudioListener.volume = 0;
        levelTimeUp.SetActive(true);
    }

    public void LoadLevel(LevelInfo info)
    {
        levelInfo = info;
        objectIveText.text = levelInfo.objectiveText;
        // All five listed level types run the same setup; any other type only gets its objective
        // text.
        if (info.levelType == LevelType.Survival)
        {
            UpdateMissionObjects(info);
        }
        if (info.levelType==LevelType.Escort)
        {
            UpdateMissionObjects(info);
        }
        if (info.levelType == LevelType.Collectable)
        {
            UpdateMissionObjects(info);
        }
        if (info.levelType == LevelType.Parking)
        {
            UpdateMissionObjects(info);
        }
        if (info.levelType == LevelType.KillTarget)
        {
            UpdateMissionObjects(info);
        }
    }
    /// <summary>
    /// Loads the level's time and shows the timer, turns on the objective point if set, removes the
    /// minimap item, and disables the LevelInfo's BoxCollider and first child before showing the
    /// objective panel. The LevelInfo object must carry bl_MiniMapItem and BoxCollider components.
    /// </summary>
    private void UpdateMissionObjects(LevelInfo info)
    {
        myTime = info.levelTime;
        timeText.enabled = true;
        timeText.gameObject.SetActive(true);
        if (info.objectivePoint != null)
        {
            info.objectivePoint.SetActive(true);
        }
        info.GetComponent<bl_MiniMapItem>().DestroyItem(true);
        info.gameObject.GetComponent<BoxCollider>().enabled = false;
        info.transform.GetChild(0).gameObject.SetActive(false);
        levelObjective.SetActive(true);
        info.enemiesParent.SetActive(true);
    }

    public bool getCanCalculateTime()
    {
        return canCalculateTime;
    }
}
