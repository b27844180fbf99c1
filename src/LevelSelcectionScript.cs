/*
 * Level-select panel. On enable it reads the UnlockedLevel preference and makes that many level
 * buttons interactable. A button click stores the level in the static selectedLevelNumber, which
 * GameManager later reads and advances, and loads GamePlayRCC after 2 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelSelcectionScript : MonoBehaviour
{
    public GameObject[] levelButton;
    public GameObject vehcileSelectionpanel;
    public GameObject loading;
    private int unLockedLevels;
    private bool loadingComplete;
    public static int selectedLevelNumber;



    private void OnEnable()
    {
        // GetInt returns 0 for a missing key, so the first run starts with one level unlocked.
        if (PlayerPrefs.GetInt("UnlockedLevel") == 0)
        {
            PlayerPrefs.SetInt("UnlockedLevel", 1);
        }

        unLockedLevels = PlayerPrefs.GetInt("UnlockedLevel");
       
        if (selectedLevelNumber > 9)
        {
            selectedLevelNumber = 0;
            
        }
     
        SetLock();
     
    }

    public void SHowAdmob()
    {
    }
    public void SetLock()
    {
        // Only enables buttons: with UnlockedLevel 3, levelButton[0] to [2] become interactable,
        // and the array must hold at least that many entries.
        for (int i = 0; i < unLockedLevels; i++)
        {
            levelButton[i].GetComponent<Button>().interactable = true;
        }
    }
    public void LevelButton(int levelNumber)
    {
        // Ignores levels above UnlockedLevel; the number passed in is stored as given in
        // selectedLevelNumber.
        if (levelNumber <= PlayerPrefs.GetInt("UnlockedLevel"))
        {
            loading.SetActive(true);
            selectedLevelNumber = levelNumber;
            StartCoroutine(LoadGame());
            Debug.Log("Selected Level: " + selectedLevelNumber);
        }
    }
    public void BackButtonClick()
    {
        vehcileSelectionpanel.SetActive(true);
        this.gameObject.SetActive(false);
    }
    IEnumerator LoadGame()
    {
        yield return new WaitForSeconds(2f);
        SceneManager.LoadSceneAsync("GamePlayRCC");
    }
}
