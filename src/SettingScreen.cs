/*
 * Shows and changes the sound and vibration preferences stored in PlayerPrefs, displaying for each
 * setting the button that matches its current state. Each click writes the new value and applies
 * it at once, by muting or unmuting two audio sources or by setting MyInfo.IsVibrationOn.
 */
using UnityEngine;

public class SettingScreen : MonoBehaviour
{
    public AudioSource audiosource;
    public AudioSource audiosource1;
    public GameObject SoundOnBtn;
    public GameObject SoundOffBtn;
    public GameObject VibrationOnBtn;
    public GameObject VibrationOffBtn;

    private void OnEnable()
    {
        // A missing key reads as 1, so both settings start on.
        if (PlayerPrefs.GetInt("IsSoundOn", 1) == 1)
        {
            SoundOffBtn.SetActive(false);
            SoundOnBtn.SetActive(true);
        }
        else
        {
            SoundOffBtn.SetActive(true);
            SoundOnBtn.SetActive(false);
        }
        if (PlayerPrefs.GetInt("IsVibrationOn", 1) == 1)
        {
            VibrationOffBtn.SetActive(false);
            VibrationOnBtn.SetActive(true);
        }
        else
        {
            VibrationOffBtn.SetActive(true);
            VibrationOnBtn.SetActive(false);
        }
    }

    public void OnClickSoundOnBtn()
    {
        // The on button is the one visible while sound is on, so clicking it turns sound off; the
        // off button does the opposite.
        PlayerPrefs.SetInt("IsSoundOn", 0);
        audiosource.GetComponent<AudioSource>().mute=true;
        audiosource1.GetComponent<AudioSource>().mute=true;
    }

    public void OnClickSoundOffBtn()
    {
        PlayerPrefs.SetInt("IsSoundOn", 1);
        audiosource.GetComponent<AudioSource>().mute=false;
        audiosource1.GetComponent<AudioSource>().mute=false;
    }

    public void OnClickVibrationOnBtn()
    {
        PlayerPrefs.SetInt("IsVibrationOn", 0);
        MyInfo.IsVibrationOn=false;
    }

    public void OnClickVibrationOffBtn()
    {
        PlayerPrefs.SetInt("IsVibrationOn", 1);
        MyInfo.IsVibrationOn=true;
    }
}
