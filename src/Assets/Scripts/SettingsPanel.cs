/*
 * Settings dialog that keeps two sliders and their on/off icons in step with AudioManager's music
 * and sound volumes. ShowPanel copies the current volumes in and pushes the panel onto the given
 * MenuBase stack. The toggle buttons switch a volume between 0 and 1, and the slider handlers pass
 * the slider value straight through. A volume of zero always shows the off icon, and HidePanel
 * pops the dialog before notifying OnClosed.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsPanel : MonoBehaviour
{
    private MenuBase parent;
    // Singleton for this class
    private static SettingsPanel _instance;

    public Sprite musicOn;
    public Sprite musicOff;
    public Sprite soundOn;
    public Sprite soundOff;

    public Slider musicSlider;
    public Slider soundSlider;

    public Image musicButton;
    public Image soundButton;

    public UIEventHandler OnClosed;

    public SettingsPanel()
    {
        _instance = this;
    }

    // Use this for initialization
    void Start()
    {
        _instance = this;
    }

    public static SettingsPanel Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Show panel setting.
    /// </summary>
    public void ShowPanel(MenuBase parent)
    {
        this.parent = parent;
        // Any volume above zero counts as on, and the slider shows the exact value.
        if (AudioManager.Instance.GetMusicVolume() > 0)
        {
            musicSlider.value = AudioManager.Instance.GetMusicVolume();
            musicButton.sprite = musicOn;
        }
        else
        {
            musicSlider.value = 0;
            musicButton.sprite = musicOff;
        }

        if (AudioManager.Instance.GetSoundVolume() > 0)
        {
            soundSlider.value = AudioManager.Instance.GetSoundVolume();
            soundButton.sprite = soundOn;
        }
        else {
            soundSlider.value = 0;
            soundButton.sprite = soundOff;
        }
        parent.ShowDialog(gameObject, false, "ShowPanel", "HidePanel", false);
    }

    public void HidePanel()
    {
        AudioManager.Instance.Play("click1", 1);
        parent.HideDialog();
        // The callback runs after the dialog is popped; in the main menu it hides the mask.
        if (OnClosed != null)
        {
            OnClosed(gameObject);
        }
    }

    public void OnSoundOnOff()
    {
        if (AudioManager.Instance.GetSoundVolume() > 0)
        {
            soundSlider.value = 0;
            AudioManager.Instance.SetSoundVolume(0);
            soundButton.sprite = soundOff;
        }
        else
        {
            // Turning sound on restores full volume 1, not the earlier slider value. The click
            // plays afterwards, so it is heard at the new volume.
            soundSlider.value = 1;
            AudioManager.Instance.SetSoundVolume(1);
            soundButton.sprite = soundOn;
            AudioManager.Instance.Play("click1", 1);
        }
    }

    public void OnMusicOnOff()
    {
        if (AudioManager.Instance.GetMusicVolume() > 0)
        {
            musicSlider.value = 0;
            AudioManager.Instance.SetMusicVolume(0);
            musicButton.sprite = musicOff;
        }
        else
        {
            musicSlider.value = 1;
            AudioManager.Instance.SetMusicVolume(1);
            musicButton.sprite = musicOn;
            AudioManager.Instance.Play("click1", 1);
        }
    }

    /// <summary>
    /// Event when musicslider is changed.
    /// </summary>
    public void OnMusicChanged()
    {
        // Dragging the slider to exactly 0 is treated like the toggle turning off, so the icon
        // follows the slider.
        if (musicSlider.value == 0)
        {
            AudioManager.Instance.SetMusicVolume(0);
            musicButton.sprite = musicOff;
        }
        else
        {
            AudioManager.Instance.SetMusicVolume(musicSlider.value);
            musicButton.sprite = musicOn;
        }
    }

    public void OnSoundChanged()
    {
        if (soundSlider.value == 0)
        {
            AudioManager.Instance.SetSoundVolume(0);
            soundButton.sprite = soundOff;
        }
        else
        {
            AudioManager.Instance.SetSoundVolume(soundSlider.value);
            soundButton.sprite = soundOn;
        }
    }
}
