/*
 * Runs a settings panel backed by PlayerPrefs. open shows the panel and copies the stored auto
 * flag and two speeds into the toggle, the sliders and their labels. The UI callbacks write
 * changes back right away. Escape hides the panel once half a second has passed.
 */
using System;
using UnityEngine;
using TMPro;

public class Settings : MonoBehaviour
{
    [SerializeField] private UnityEngine.UI.Toggle autodefault;
    [SerializeField] private UnityEngine.UI.Slider autospeed;
    [SerializeField] private UnityEngine.UI.Slider shiftspeed;
    [SerializeField] private TMP_Text autospeedt;
    [SerializeField] private TMP_Text shiftspeedt;
    /// <summary>
    /// Counts time since the panel last closed. Update only runs while the panel is active.
    /// </summary>
    private float time = 0f;
   
    private void Update()
    {
        time += Time.deltaTime;
        // The 0.5 s wait keeps one held Escape press from closing the panel on the frame it
        // appears.
        if (Input.GetKey(KeyCode.Escape) && time > 0.5)
        {
            time = 0f;
            gameObject.SetActive(false);
        }
    }

    public void open() 
    {
        gameObject.SetActive(true);
        // Missing keys read as 0, so the toggle is off and both sliders start at 0 on first use.
        autodefault.isOn = PlayerPrefs.GetInt("autodefault") == 1;
        autospeed.value = PlayerPrefs.GetFloat("autospeed");
        shiftspeed.value = PlayerPrefs.GetFloat("shiftspeed");
        // Rounds to two places, so 1.2345 becomes 1.23, followed by the unit suffix.
        autospeedt.text = Math.Round(autospeed.value, 2).ToString() + "симв/сек";
        shiftspeedt.text = Math.Round(shiftspeed.value, 2).ToString() + "X";
    }

    public void autodef() 
    { 
        // Flips the stored flag between 0 and 1 without reading the toggle. Any stored value other
        // than 0 becomes 0.
        if (PlayerPrefs.GetInt("autodefault") == 0)
        {
            PlayerPrefs.SetInt("autodefault", 1);
        }
        else 
        {
            PlayerPrefs.SetInt("autodefault", 0);
        }
    }
    public void setautospeed()
    {
        PlayerPrefs.SetFloat("autospeed", autospeed.value);
        autospeedt.text = Math.Round(autospeed.value, 2).ToString() + "симв/сек";
    }

    public void setshiftspeed() 
    {
        PlayerPrefs.SetFloat("shiftspeed", shiftspeed.value);
        shiftspeedt.text = Math.Round(shiftspeed.value, 2).ToString() + "X";
    }

    public void toMenu() 
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
    }

}
