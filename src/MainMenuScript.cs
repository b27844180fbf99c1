/*
 * Main menu panel. Enabling it turns on the main camera's Animator, resets Time.timeScale to 1,
 * and calls AdsController.instance.ShowBannerTL and ToogleSwitch. Its buttons quit, open links,
 * clear all preferences, or load GamePlayRCC after a 2-second wait, and the sound toggle stores
 * PlayMusic as 1 or 2.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuScript : MonoBehaviour
{
    public GameObject menuPanel;
    public GameObject exitDialog;
    public Toggle soundButton;
    public Sprite soundOffImage;
    public Sprite soundOnImage;
    public GameObject loading;

    public void LinkClick(string link)
    {
        Application.OpenURL(link);
    }

    void OnEnable()
    {
        // Camera.main must have an Animator component.
        Camera.main.GetComponent<Animator>().enabled = true;
        Time.timeScale = 1f;
        AdsController.instance.ShowBannerTL();
        ToogleSwitch();
    }
    public void SHowAdmob()
    {
    }
    public void ExitDialogYesButton()
    {
        Application.Quit();
    }
    public void ExitDialogNoButton()
    {
        exitDialog.SetActive(false);
    }
    private void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // GetKey is true on every frame the back key is held, so the dialog is re-shown on
            // each of those frames; this check runs only on Android.
            if (Input.GetKey(KeyCode.Escape))
            {
                exitDialog.SetActive(true);
               
            }
        }
        // Runs every frame, so the sprite follows PlayMusic even when the value changes elsewhere.
        UpdateSoundButton();
    }
    public void ToogleSwitch()
    {
        
    }
    public void DeletaAllPrefs()
    {
        PlayerPrefs.DeleteAll();
    }

    public void SoundToggle()
    {
        // On stores PlayMusic 1 with the sound-off sprite, and off stores 2 with the sound-on
        // sprite; GameManager.PlayOneShot plays only for 2.
        if (soundButton.isOn)
        {
            
            PlayerPrefs.SetInt("PlayMusic", 1);
            soundButton.gameObject.GetComponent<Image>().sprite = soundOffImage;
        }
        else
        {
            PlayerPrefs.SetInt("PlayMusic", 2);
            soundButton.gameObject.GetComponent<Image>().sprite = soundOnImage;
        }

    }

    void UpdateSoundButton()
    {
        // 0 means the key was never set, and it shows the same sprite as 2.
        if (PlayerPrefs.GetInt("PlayMusic") == 0)
        {
            soundButton.gameObject.GetComponent<Image>().sprite = soundOnImage;
        }
        if (PlayerPrefs.GetInt("PlayMusic") == 1)
        {
            soundButton.gameObject.GetComponent<Image>().sprite = soundOffImage;
        }
        else if(PlayerPrefs.GetInt("PlayMusic") == 2)
        {
            soundButton.gameObject.GetComponent<Image>().sprite = soundOnImage;
        }
    }
    public void PlayButtonClick()
    {
        loading.SetActive(true);
        StartCoroutine(LoadGame());
    }
    public void BackButtonClick()
    {
        this.gameObject.SetActive(false);
    }
    IEnumerator LoadGame()
    {
        yield return new WaitForSeconds(2f);
        SceneManager.LoadSceneAsync("GamePlayRCC");
    }
}
