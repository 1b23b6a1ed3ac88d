/*
 * Turns a whole-number slider into a channel number, shows it as two digits and plays a tuning
 * sound while the channel is being changed. Each slider change updates CurrentChannel. The sound
 * starts on the first real channel change and stops when the left mouse button is released or the
 * component is disabled.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FrequencySliderUI : MonoBehaviour
{
    public Slider frequencySlider;
    public TextMeshProUGUI channelText;

    public int CurrentChannel { get; private set; }

    private bool initialized = false;
    private bool tuningSoundActive = false;
    private int lastChannel = -1;

    void Start()
    {
        if (frequencySlider != null)
        {
            frequencySlider.wholeNumbers = true;
            frequencySlider.onValueChanged.AddListener(OnSliderChanged);

            // Syncs the display with the slider's starting value. initialized is still false here,
            // so this call does not start the tuning sound.
            OnSliderChanged(frequencySlider.value);
            initialized = true;
        }
    }

    void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            StopTuneSound();
        }
    }

    void OnDisable()
    {
        StopTuneSound();
    }

    void OnSliderChanged(float value)
    {
        CurrentChannel = Mathf.RoundToInt(value);

        if (channelText != null)
        {
            // Pads to two digits, so channel 7 shows as 07.
            channelText.text = CurrentChannel.ToString("00");
        }

        if (!initialized)
        {
            lastChannel = CurrentChannel;
            return;
        }

        if (CurrentChannel == lastChannel)
        {
            return;
        }

        lastChannel = CurrentChannel;
        StartTuneSound();
    }

    void StartTuneSound()
    {
        // The flag pairs each StartChannelTune with one StopChannelTune, however many change
        // events the slider fires in between.
        if (tuningSoundActive)
        {
            return;
        }

        tuningSoundActive = true;

        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.StartChannelTune();
        }
    }

    void StopTuneSound()
    {
        if (!tuningSoundActive)
        {
            return;
        }

        tuningSoundActive = false;

        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.StopChannelTune();
        }
    }
}
