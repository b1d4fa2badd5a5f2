/*
 * Wraps one clip's AudioSource and its row of UI: a toggle and a button whose events are
 * forwarded, tagged with this track's index, to callbacks given to Initialize. Initialize must run
 * before playback, because it finds or adds the AudioSource and loads the clip into it. A pause
 * flag lets PlayTrack resume where the clip stopped, while StopTrack clears the flag so the next
 * play starts over. A preview object is shown on play and hidden on pause or stop.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

[System.Serializable]
public class AudioTrack : MonoBehaviour
{
    [Header("Track Settings")]
    public AudioClip audioClip;
    [SerializeField] private string trackName;
    [SerializeField] private Button trackButton;
    [SerializeField] private Toggle trackToggle;
    [SerializeField] private TMP_Text trackText;
    [SerializeField] private GameObject previewImage;

    [Header("Audio Source")]
    [SerializeField] private AudioSource audioSource;

    private int trackIndex;
    private Action<int, bool> onToggleChanged;
    private Action<int> onTrackClicked;
    private bool isPaused = false;

    public void Initialize(int index, Action<int, bool> toggleCallback, Action<int> clickCallback)
    {
        trackIndex = index;
        onToggleChanged = toggleCallback;
        onTrackClicked = clickCallback;

        if (trackToggle != null)
        {
            // Removes listeners added by earlier calls, so calling Initialize again does not stack
            // handlers.
            trackToggle.onValueChanged.RemoveAllListeners();
            trackToggle.onValueChanged.AddListener(OnToggleValueChanged);
        }

        if (trackButton != null)
        {
            trackButton.onClick.RemoveAllListeners();
            trackButton.onClick.AddListener(OnButtonClicked);
        }

        if (trackText != null)
        {
            trackText.text = trackName;
        }

        // Создаем AudioSource если не назначен
        if (audioSource == null)
        {
            // Reuses an AudioSource already on the object before adding a new one.
            audioSource = gameObject.GetComponent<AudioSource>();
            if (audioSource == null)
            {
                audioSource = gameObject.AddComponent<AudioSource>();
            }
        }

        // Настраиваем AudioSource
        audioSource.clip = audioClip;
        // Looping is off, so the clip ends on its own.
        audioSource.loop = false;
        audioSource.playOnAwake = false;
    }

    public void SetToggle(bool isOn)
    {
        if (trackToggle != null)
        {
            trackToggle.isOn = isOn;
        }
    }

    public void PlayTrack()
    {
        if (audioSource != null && audioClip != null)
        {
            // Resumes from the paused position instead of restarting.
            if (isPaused)
            {
                audioSource.UnPause();
                isPaused = false;
            }
            else
            {
                // Stop and then Play restarts from the beginning, even while the clip is playing.
                audioSource.Stop();
                audioSource.Play();
            }
        }
        // The preview is shown even when there is no source or clip.
        ShowPreview();
    }

    public void PauseTrack()
    {
        // Only a track that is audible becomes paused. Pausing a stopped track leaves the flag
        // false, so the next play starts over.
        if (audioSource != null && audioSource.isPlaying)
        {
            audioSource.Pause();
            isPaused = true;
        }
        HidePreview();
    }

    public void StopTrack()
    {
        if (audioSource != null)
        {
            audioSource.Stop();
            isPaused = false;
        }
        HidePreview();
    }

    public void PlayOrShow()
    {
        if (IsActuallyPlaying())
        {
            PauseTrack();
        }
        else
        {
            PlayTrack();
        }
    }

    public void ShowPreview()
    {
        if (previewImage != null)
        {
            previewImage.SetActive(true);
        }
    }

    public void HidePreview()
    {
        if (previewImage != null)
        {
            previewImage.SetActive(false);
        }
    }

    public void SetPitch(float pitch)
    {
        // Clamps to 0.5–2. For example, 3 becomes 2.
        if (audioSource != null)
        {
            // Ограничиваем pitch в разумных пределах
            audioSource.pitch = Mathf.Clamp(pitch, 0.5f, 2f);
        }
    }

    public bool IsPlaying()
    {
        // A paused track counts as playing here; IsActuallyPlaying excludes it.
        return audioSource != null && (audioSource.isPlaying || isPaused);
    }

    public bool IsActuallyPlaying()
    {
        return audioSource != null && audioSource.isPlaying;
    }

    private void OnToggleValueChanged(bool isOn)
    {
        onToggleChanged?.Invoke(trackIndex, isOn);
    }

    private void OnButtonClicked()
    {
        onTrackClicked?.Invoke(trackIndex);
    }

    public float GetCurrentPitch()
    {
        return audioSource != null ? audioSource.pitch : 1f;
    }

    /// <summary>
    /// Получить текущее время воспроизведения
    /// </summary>
    public float GetCurrentTime()
    {
        // The clip position in seconds, or 0 without a source.
        return audioSource != null ? audioSource.time : 0f;
    }

    /// <summary>
    /// Получить длительность клипа
    /// </summary>
    public float GetDuration()
    {
        // The clip length in seconds, or 0 when no clip is assigned.
        return audioClip != null ? audioClip.length : 0f;
    }
}
