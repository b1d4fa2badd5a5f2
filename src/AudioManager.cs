/*
 * Lets the user pick up to three audio tracks with per-track toggles, then play them together at
 * original pitch, replay that group, or play one at a time through three slot buttons whose pitch
 * follows three sliders. Slot i of the buttons, speed texts, indicators and sliders stands for the
 * i-th entry of selectedTrackIndices, and SetupIndividualControls binds them once the third track
 * is picked. While a group plays, Update advances a timer that moves the progress scrollbar and
 * stops all tracks after audioDuration seconds. Starting a group compares the selection with the
 * list given to SetRandomTracks and shows one star per shared index. Toggle changes and individual
 * plays hide the stars again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

[System.Serializable]
public class TrackSettings
{
    public bool isPlaying = false;
    public float pitch = 1f;
    public int associatedButtonIndex = -1;
    public int associatedSliderIndex = -1;
}

public class AudioManager : MonoBehaviour
{
    [Header("Track Settings")]
    [SerializeField] private AudioTrack[] audioTracks;

    [Header("References")]
    [SerializeField] private TrackPlayer trackPlayer;
    [SerializeField] private SliderMovement[] sliderMovements;
    /// <summary>
    /// Length in seconds of group playback. Update stops every track once it is reached, and the
    /// scrollbar shows the fraction elapsed: 10 s of 20 gives 0.5.
    /// </summary>
    [SerializeField] private float audioDuration = 20f;

    [Header("UI Elements")]
    [SerializeField] private TMP_Text selectionCountText;
    [SerializeField] private Button playSelectedButton;
    [SerializeField] private Button stopAllButton;
    [SerializeField] private Button replayLastButton;
    [SerializeField] private Scrollbar progressScrollbar;

    [SerializeField] private GameObject starsContainer;
    [SerializeField] private Image[] stars;
    [SerializeField] private TMP_Text starsCountText;

    [Header("Individual Track Controls")]
    [SerializeField] private Button[] individualPlayButtons;
    [SerializeField] private TMP_Text[] speedDisplayTexts;
    [SerializeField] private Image[] speedIndicators;

    [Header("Track UI Bindings")]
    [SerializeField] private Button[] trackButtons;
    [SerializeField] private Toggle[] trackToggles;
    [SerializeField] private AudioSource[] trackAudioSources;

    /// <summary>
    /// Kept in pick order and capped at three. Position i is the UI slot i, so removing an entry
    /// shifts the slots of later picks.
    /// </summary>
    private List<int> selectedTrackIndices = new List<int>();
    /// <summary>
    /// Copy of the selection taken when a group starts. ReplayLastTracks needs exactly three
    /// entries, and StopAllCurrentPlaybacks stops these tracks.
    /// </summary>
    private List<int> lastPlayedTracks = new List<int>();
    private List<int> randomTracks = new List<int>();
    /// <summary>
    /// True only while a group is playing. Update reads it to run the progress timer.
    /// </summary>
    private bool isPlayingGroup = false;
    private float currentTime = 0f;

    /// <summary>
    /// Index of the track started by an individual play, or -1 when there is none.
    /// </summary>
    private int currentPlayingIndividualTrack = -1;
    private Dictionary<int, int> trackToButtonIndex = new Dictionary<int, int>();
    /// <summary>
    /// Keyed by slider index with the track index as value. For example, picks 4, 9, 2 give
    /// {0:4, 1:9, 2:2}.
    /// </summary>
    private Dictionary<int, int> sliderToTrackIndex = new Dictionary<int, int>();

    /// <summary>
    /// Match count from the last comparison. HideStars resets it to 0.
    /// </summary>
    private int currentStars = 0;
    private bool starsShown = false;

    void Start()
    {
        // Each track gets its own index, so its toggle and button callbacks report which track
        // changed.
        for (int i = 0; i < audioTracks.Length; i++)
        {
            audioTracks[i].Initialize(i,
                (trackIndex, isSelected) => OnTrackToggleChanged(trackIndex, isSelected),
                (trackIndex) => OnIndividualTrackClicked(trackIndex));
        }

        playSelectedButton.onClick.AddListener(PlaySelectedTracksOriginal);
        stopAllButton.onClick.AddListener(StopAllTracks);
        replayLastButton.onClick.AddListener(ReplayLastTracks);

        for (int i = 0; i < individualPlayButtons.Length; i++)
        {
            // Copies the loop variable so each listener captures its own slot instead of the final
            // value of i.
            int buttonIndex = i;
            individualPlayButtons[i].onClick.AddListener(() => OnIndividualControlButtonClicked(buttonIndex));
            // Slot buttons stay hidden until a third track is selected.
            individualPlayButtons[i].gameObject.SetActive(false);
        }

        // Speed events are subscribed only when exactly three sliders are assigned. Otherwise
        // moving a slider changes no pitch here.
        if (sliderMovements != null && sliderMovements.Length == 3)
        {
            for (int i = 0; i < sliderMovements.Length; i++)
            {
                int sliderIndex = i;
                sliderMovements[i].OnSpeedChanged += (speed) => OnSliderSpeedChanged(sliderIndex, speed);
            }
        }

        for (int i = 0; i < speedIndicators.Length; i++)
        {
            if (speedIndicators[i] != null)
            {
                speedIndicators[i].gameObject.SetActive(false);
            }
        }

        // Starts the counter at "0/3" in white, with the stars hidden.
        UpdateSelectionText();
        HideStars();
    }

    /// <summary>
    /// Воспроизводит выбранные треки БЕЗ применения скорости слайдеров - ВСЕ ВМЕСТЕ ОДНОВРЕМЕННО
    /// </summary>
    public void PlaySelectedTracksOriginal()
    {
        // A group needs exactly three selected tracks. Fewer or more only logs a message.
        if (selectedTrackIndices.Count != 3)
        {
            Debug.Log("Пожалуйста, выберите ровно 3 дорожки через Toggle");
            return;
        }

        Debug.Log($"Воспроизведение выбранных треков с оригинальной скоростью: {string.Join(", ", selectedTrackIndices)}");

        // Останавливаем все текущие воспроизведения
        StopAllTracks();

        // Устанавливаем оригинальную скорость (pitch = 1) и воспроизводим ВСЕ треки
        foreach (int index in selectedTrackIndices)
        {
            audioTracks[index].SetPitch(1f); // Оригинальная скорость
            audioTracks[index].PlayTrack(); // Запускаем трек

            // Обновляем кнопки воспроизведения
            if (sliderToTrackIndex.ContainsValue(index))
            {
                // The check above guarantees a bound slot. sliderToTrackIndex is rebuilt whenever
                // the third track is picked, so with three selected it holds all of them.
                int sliderIndex = GetSliderIndex(index);
                UpdatePlayButtonText(sliderIndex, true);
            }
        }

        // Обновляем індикацию скоростей на слайдерах до стандартного значения
        for (int i = 0; i < selectedTrackIndices.Count; i++)
        {
            int trackIndex = selectedTrackIndices[i];
            if (sliderToTrackIndex.ContainsValue(trackIndex))
            {
                int sliderIndex = GetSliderIndex(trackIndex);
                // A value of 7 is what ConvertSpeedToPitch maps to pitch 1 (7 / 7). Only the text
                // and indicator are reset; the sliders themselves keep their position.
                UpdateSpeedDisplay(sliderIndex, 7f); // Стандартное значение слайдера
                UpdateSpeedIndicator(sliderIndex, 7f); // Стандартная индикация
            }
        }

        // Запоминаем текущие треки
        lastPlayedTracks = new List<int>(selectedTrackIndices);
        // Starts the group timer that Update advances from zero.
        isPlayingGroup = true;
        currentTime = 0f;
        progressScrollbar.value = 0f;

        // Сравниваем треки и показываем звездочки
        CompareTracksAndShowStars();

        Debug.Log("Все 3 выбранных трека воспроизводятся одновременно с оригинальной скоростью!");
    }

    /// <summary>
    /// Проверяет совпадение выбранных треков со случайными и показывает звездочки
    /// </summary>
    public void CheckAndShowStars()
    {
        // CompareTracksAndShowStars repeats this same gate, so both paths hide the stars when
        // either list does not have three entries.
        if (selectedTrackIndices.Count == 3 && randomTracks.Count == 3)
        {
            CompareTracksAndShowStars();
        }
        else
        {
            HideStars();
        }
    }

    void Update()
    {
        // Only group playback moves the bar. Individual playback leaves it at zero.
        if (isPlayingGroup && lastPlayedTracks.Count > 0)
        {
            currentTime += Time.deltaTime;
            // With audioDuration 20 and currentTime 5 this gives 0.25. Clamp01 holds the bar at 1
            // if the last frame overshoots.
            float progress = Mathf.Clamp01(currentTime / audioDuration);
            progressScrollbar.value = progress;

            // StopAllTracks clears isPlayingGroup and currentTime, which ends the timer.
            if (currentTime >= audioDuration)
            {
                StopAllTracks();
            }
        }
    }

    public void SetRandomTracks(List<int> tracks)
    {
        // Stores a copy, so later changes to the caller's list do not affect the comparison. A
        // star comparison needs three entries.
        randomTracks = new List<int>(tracks);
        Debug.Log($"AudioManager получил случайные дорожки от TrackPlayer: {string.Join(", ", randomTracks)}");
    }

    public List<int> GetSelectedTracks()
    {
        // Returns a copy, so callers cannot alter the selection.
        return new List<int>(selectedTrackIndices);
    }

    public float GetTrackPitch(int trackIndex)
    {
        // An index outside audioTracks reports 1, the original pitch.
        if (trackIndex >= 0 && trackIndex < audioTracks.Length)
        {
            return audioTracks[trackIndex].GetCurrentPitch();
        }
        return 1f;
    }

    public bool IsTrackPlaying(int trackIndex)
    {
        // A paused track also counts as playing here. The index must be valid for audioTracks.
        return audioTracks[trackIndex].IsPlaying();
    }

    private void OnTrackToggleChanged(int trackIndex, bool isSelected)
    {
        // Toggles of tracks with index 12 or higher are ignored, so those tracks never enter the
        // selection.
        if (trackIndex >= 12) return;

        Debug.Log($"Toggle изменен: трек {trackIndex}, выбрано: {isSelected}");

        if (isSelected)
        {
            if (selectedTrackIndices.Count >= 3)
            {
                // Turning the toggle off fires this handler again with false. Its Remove finds
                // nothing, so the count stays at three.
                audioTracks[trackIndex].SetToggle(false);
                Debug.Log("Можно выбрать только 3 трека");
                return;
            }

            selectedTrackIndices.Add(trackIndex);

            // Reaching three picks binds the slots and sliders in pick order.
            if (selectedTrackIndices.Count == 3)
            {
                SetupIndividualControls();
            }
        }
        else
        {
            // The order of the remaining picks is kept. For example, [4, 9, 2] minus 9 gives [4,
            // 2], and the next pick becomes slot 2.
            selectedTrackIndices.Remove(trackIndex);

            if (selectedTrackIndices.Count < 3)
            {
                DisableIndividualControls();
            }
        }

        UpdateSelectionText();
        Debug.Log($"Текущие выбранные треки: [{string.Join(", ", selectedTrackIndices)}]");

        // Any change to the selection drops the previous star result.
        HideStars();
    }

    private void OnIndividualTrackClicked(int trackIndex)
    {
        // A second click on the current track pauses it. The pause sets
        // currentPlayingIndividualTrack to -1, so a third click goes to the else branch.
        if (currentPlayingIndividualTrack == trackIndex && audioTracks[trackIndex].IsPlaying())
        {
            audioTracks[trackIndex].PauseTrack();
            currentPlayingIndividualTrack = -1;

            if (sliderToTrackIndex.ContainsValue(trackIndex))
            {
                int sliderIndex = GetSliderIndex(trackIndex);
                UpdatePlayButtonText(sliderIndex, false);
            }
        }
        else
        {
            // Stops every track so that only this one sounds. StopTrack also clears each pause
            // flag, so a paused track restarts from the beginning.
            StopAllTracks();
            audioTracks[trackIndex].PlayTrack();
            currentPlayingIndividualTrack = trackIndex;

            if (sliderToTrackIndex.ContainsValue(trackIndex))
            {
                int sliderIndex = GetSliderIndex(trackIndex);
                UpdatePlayButtonText(sliderIndex, true);
            }

            isPlayingGroup = false;
            currentTime = 0f;
            progressScrollbar.value = 0f;
        }

        HideStars();
    }

    private void OnIndividualControlButtonClicked(int buttonIndex)
    {
        // buttonIndex is a slot. It plays selectedTrackIndices[buttonIndex] and needs a full
        // selection of three.
        if (selectedTrackIndices.Count != 3 || buttonIndex >= selectedTrackIndices.Count)
            return;

        int trackIndex = selectedTrackIndices[buttonIndex];

        // IsActuallyPlaying treats a paused track as not playing. Such a track takes the else
        // branch and, after StopAllTracks, starts over.
        if (audioTracks[trackIndex].IsActuallyPlaying())
        {
            audioTracks[trackIndex].PauseTrack();
            currentPlayingIndividualTrack = -1;
            UpdatePlayButtonText(buttonIndex, false);
        }
        else
        {
            // Tracked as the individual track, so StopAllCurrentPlaybacks stops it too.
            StopAllTracks();
            audioTracks[trackIndex].PlayTrack();
            currentPlayingIndividualTrack = trackIndex;
            UpdatePlayButtonText(buttonIndex, true);
        }

        HideStars();
    }

    private void OnSliderSpeedChanged(int sliderIndex, float speed)
    {
        // Events that arrive before a selection of three has been bound find no key and are
        // dropped.
        if (sliderToTrackIndex.ContainsKey(sliderIndex))
        {
            // Pitch is speed / 7, clamped to 0.5–2. For example, 10.5 gives 1.5, 2 gives 0.29
            // which clamps to 0.5, and 20 clamps to 2.
            int trackIndex = sliderToTrackIndex[sliderIndex];

            // Конвертируем скорость слайдера в pitch (0.5-2.0)
            // Слайдер 7 = pitch 1.0 (оригинальная скорость)
            float pitch = Mathf.Clamp(speed / 7f, 0.5f, 2f);

            // Применяем скорость только если трек не в групповом воспроизведении с оригинальной скоростью
            if (!isPlayingGroup || !lastPlayedTracks.Contains(trackIndex))
            {
                // A track from the running group keeps its pitch. Other tracks take the new pitch
                // right away.
                audioTracks[trackIndex].SetPitch(pitch);
            }

            // Обновляем индикацию скорости
            UpdateSpeedDisplay(sliderIndex, speed);
            // The display follows the slider even when the pitch was not applied above.
            UpdateSpeedIndicator(sliderIndex, speed);

            Debug.Log($"Слайдер {sliderIndex} (Трек {trackIndex}): скорость = {speed:F2}, pitch = {pitch:F2}");
        }
    }

    private void SetupIndividualControls()
    {
        // The bindings are rebuilt from scratch in pick order. This method is called only when the
        // selection reaches three, which the loop below relies on.
        sliderToTrackIndex.Clear();

        for (int uiIndex = 0; uiIndex < 3; uiIndex++)
        {
            int actualTrackIndex = selectedTrackIndices[uiIndex];

            sliderToTrackIndex[uiIndex] = actualTrackIndex;

            if (uiIndex < individualPlayButtons.Length)
            {
                individualPlayButtons[uiIndex].gameObject.SetActive(true);
                UpdatePlayButtonText(uiIndex, false);
                TMP_Text buttonText = individualPlayButtons[uiIndex].GetComponentInChildren<TMP_Text>();
                if (buttonText != null)
                {
                    buttonText.text = $"Track {actualTrackIndex + 1}\n▶️ Play";
                }
            }

            if (uiIndex < speedDisplayTexts.Length)
            {
                speedDisplayTexts[uiIndex].gameObject.SetActive(true);
                // A slot without a slider reads 7, which means neutral speed.
                float currentSpeed = GetCurrentSliderSpeed(uiIndex);
                UpdateSpeedDisplay(uiIndex, currentSpeed);
            }

            if (uiIndex < speedIndicators.Length && speedIndicators[uiIndex] != null)
            {
                speedIndicators[uiIndex].gameObject.SetActive(true);
                float currentSpeed = GetCurrentSliderSpeed(uiIndex);
                UpdateSpeedIndicator(uiIndex, currentSpeed);
            }

            float speed = GetCurrentSliderSpeed(uiIndex);
            float pitch = ConvertSpeedToPitch(speed);
            // Applies the slider's current position to the newly bound track. For example, a
            // slider at 3.5 gives pitch 0.5.
            audioTracks[actualTrackIndex].SetPitch(pitch);

            Debug.Log($"Настроен трек {actualTrackIndex} -> Слайдер {uiIndex}");
        }
    }

    private void DisableIndividualControls()
    {
        // Only hides the slot controls. Playback and pitch are left as they are.
        for (int i = 0; i < 3; i++)
        {
            if (i < individualPlayButtons.Length)
            {
                individualPlayButtons[i].gameObject.SetActive(false);
            }

            if (i < speedDisplayTexts.Length)
            {
                speedDisplayTexts[i].gameObject.SetActive(false);
            }

            if (i < speedIndicators.Length && speedIndicators[i] != null)
            {
                speedIndicators[i].gameObject.SetActive(false);
            }
        }

        Debug.Log("Индивидуальное управление отключено");
    }

    /// <summary>
    /// Сравнивает выбранные треки со случайными и показывает звездочки
    /// </summary>
    private void CompareTracksAndShowStars()
    {
        Debug.Log("=== Начало сравнения после нажатия кнопки ===");
        Debug.Log($"Выбрано треков: {selectedTrackIndices.Count}, случайных треков: {randomTracks.Count}");

        if (selectedTrackIndices.Count != 3 || randomTracks.Count != 3)
        {
            Debug.Log("Не выполнены условия: нужно 3 выбранных и 3 случайных трека");
            HideStars();
            return;
        }

        Debug.Log($"Случайные треки от TrackPlayer: [{string.Join(", ", randomTracks)}]");
        Debug.Log($"Выбранные треки через Toggle: [{string.Join(", ", selectedTrackIndices)}]");

        // Counts selected indices found anywhere in randomTracks, ignoring position and pitch. For
        // example, selected [4, 9, 2] against random [2, 7, 4] gives 2.
        int matchCount = 0;
        List<int> matchedTracks = new List<int>();

        // Сравниваем только индексы треков (без скорости)
        foreach (int selectedIndex in selectedTrackIndices)
        {
            if (randomTracks.Contains(selectedIndex))
            {
                matchCount++;
                matchedTracks.Add(selectedIndex);
            }
        }

        currentStars = matchCount;

        // No matches hides the stars instead of showing an empty row.
        if (matchCount > 0)
        {
            ShowStars(matchCount);
        }
        else
        {
            HideStars();
        }

        Debug.Log($"Найдено совпадений: {matchCount}/3");
        if (matchCount > 0)
        {
            Debug.Log($"Совпавшие треки: [{string.Join(", ", matchedTracks)}]");
            Debug.Log($"Показываем {matchCount} звездочек!");
        }
        else
        {
            Debug.Log("Нет совпадений - звездочки скрыты");
        }
        Debug.Log("=== Конец сравнения ===");
    }

    private float GetCurrentSliderSpeed(int sliderIndex)
    {
        // A missing slider reads 7, which converts to pitch 1.
        if (sliderIndex < sliderMovements.Length && sliderMovements[sliderIndex] != null)
        {
            return sliderMovements[sliderIndex].GetCurrentSpeed();
        }
        return 7f;
    }

    private float ConvertSpeedToPitch(float speed)
    {
        // Maps slider speed to pitch with 7 as the neutral point. For example, 14 gives 2 and 3.5
        // gives 0.5.
        return Mathf.Clamp(speed / 7f, 0.5f, 2f);
    }

    private void UpdateSpeedDisplay(int index, float speed)
    {
        if (index < speedDisplayTexts.Length && speedDisplayTexts[index] != null)
        {
            speedDisplayTexts[index].text = $"Speed: {speed:F2}";

            // Speeds within 0.1 of 7 count as neutral. For example, 7.05 shows green, 7.2 red and
            // 6.5 blue.
            if (Mathf.Abs(speed - 7f) < 0.1f)
            {
                speedDisplayTexts[index].color = Color.green;
            }
            else if (speed > 7f)
            {
                speedDisplayTexts[index].color = Color.red;
            }
            else
            {
                speedDisplayTexts[index].color = Color.blue;
            }
        }
    }

    private void UpdateSpeedIndicator(int index, float speed)
    {
        if (index < speedIndicators.Length && speedIndicators[index] != null)
        {
            float pitch = ConvertSpeedToPitch(speed);

            Color indicatorColor;
            if (Mathf.Abs(speed - 7f) < 0.1f)
            {
                indicatorColor = Color.green;
            }
            else if (speed > 7f)
            {
                // Blends from green to red as speed rises above 7. For example, 10.5 gives
                // intensity 0.5, halfway between the two, and 14 or more is full red.
                float intensity = Mathf.Clamp01((speed - 7f) / 7f);
                indicatorColor = Color.Lerp(Color.green, Color.red, intensity);
            }
            else
            {
                // Blends from green to blue as speed falls below 7. The divisor makes speed 0.5
                // full blue, and 3.75 gives intensity 0.5.
                float intensity = Mathf.Clamp01((7f - speed) / 6.5f);
                indicatorColor = Color.Lerp(Color.green, Color.blue, intensity);
            }

            speedIndicators[index].color = indicatorColor;

            // Looks up the Image component on the indicator's own object. Fill is set only when
            // that image uses the Filled type.
            Image indicatorImage = speedIndicators[index].GetComponent<Image>();
            if (indicatorImage != null && indicatorImage.type == Image.Type.Filled)
            {
                // Maps pitch 0.5–2 to a fill of 0–1. For example, pitch 1 fills 0.33 and pitch
                // 1.25 fills 0.5.
                indicatorImage.fillAmount = (pitch - 0.5f) / 1.5f;
            }
        }
    }

    private void UpdatePlayButtonText(int buttonIndex, bool isPlaying)
    {
        if (buttonIndex < individualPlayButtons.Length)
        {
            TMP_Text buttonText = individualPlayButtons[buttonIndex].GetComponentInChildren<TMP_Text>();
            // A slot with no selected track behind it is left unchanged.
            if (buttonText != null && buttonIndex < selectedTrackIndices.Count)
            {
                int actualTrackIndex = selectedTrackIndices[buttonIndex];

                if (isPlaying)
                {
                    buttonText.text = $"Track {actualTrackIndex + 1}\n⏸️ Pause";
                }
                else
                {
                    buttonText.text = $"Track {actualTrackIndex + 1}\n▶️ Play";
                }
            }
        }
    }

    /// <summary>
    /// Stops only the tracked group and the individual track, unlike StopAllTracks, which stops
    /// every track.
    /// </summary>
    private void StopAllCurrentPlaybacks()
    {
        if (isPlayingGroup)
        {
            foreach (int trackIndex in lastPlayedTracks)
            {
                audioTracks[trackIndex].StopTrack();
            }
            isPlayingGroup = false;
        }

        if (currentPlayingIndividualTrack != -1)
        {
            audioTracks[currentPlayingIndividualTrack].StopTrack();
            currentPlayingIndividualTrack = -1;
        }

        for (int i = 0; i < 3; i++)
        {
            UpdatePlayButtonText(i, false);
        }

        currentTime = 0f;
        progressScrollbar.value = 0f;
    }

    private void UpdateSelectionText()
    {
        // Shows the count as "n/3": green at three, yellow for one or two, white at zero.
        selectionCountText.text = $"{selectedTrackIndices.Count}/3";

        if (selectedTrackIndices.Count == 3)
        {
            selectionCountText.color = Color.green;
        }
        else if (selectedTrackIndices.Count > 0)
        {
            selectionCountText.color = Color.yellow;
        }
        else
        {
            selectionCountText.color = Color.white;
        }
    }

    public void ReplayLastTracks()
    {
        // Needs a group played earlier through PlaySelectedTracksOriginal.
        if (lastPlayedTracks.Count != 3)
        {
            Debug.Log("Нет запомненных дорожек для воспроизведения");
            return;
        }

        StopAllCurrentPlaybacks();

        foreach (int index in lastPlayedTracks)
        {
            // Pitch is not reset to 1 here, so each track keeps the pitch it last had. No star
            // comparison follows.
            audioTracks[index].PlayTrack();
        }

        isPlayingGroup = true;
        currentTime = 0f;
        progressScrollbar.value = 0f;
    }

    public void StopAllTracks()
    {
        // Stops every track whether or not it is tracked, and clears each pause flag.
        foreach (AudioTrack track in audioTracks)
        {
            track.StopTrack();
        }

        isPlayingGroup = false;
        currentPlayingIndividualTrack = -1;
        currentTime = 0f;
        progressScrollbar.value = 0f;

        for (int i = 0; i < 3; i++)
        {
            UpdatePlayButtonText(i, false);
        }
    }

    /// <summary>
    /// Показывает звездочки по числу совпадений
    /// </summary>
    private void ShowStars(int count)
    {
        if (starsContainer != null)
        {
            starsContainer.SetActive(true);
        }

        // Turns on the first count stars in order. For example, count 2 with three stars shows
        // stars 0 and 1.
        for (int i = 0; i < stars.Length; i++)
        {
            if (stars[i] != null)
            {
                stars[i].gameObject.SetActive(i < count);
            }
        }

        if (starsCountText != null)
        {
            starsCountText.text = $"{count}/3";
        }

        starsShown = true;
        Debug.Log($"Показано {count} звездочек!");
    }

    private void HideStars()
    {
        if (starsContainer != null)
        {
            starsContainer.SetActive(false);
        }

        foreach (var star in stars)
        {
            if (star != null)
            {
                star.gameObject.SetActive(false);
            }
        }

        if (starsCountText != null)
        {
            starsCountText.text = "0/3";
        }

        starsShown = false;
        currentStars = 0;
        Debug.Log("Звездочки скрыты");
    }

    public List<int> GetRandomTracks()
    {
        return new List<int>(randomTracks);
    }

    public List<int> GetLastPlayedTracks()
    {
        return new List<int>(lastPlayedTracks);
    }

    public int GetCurrentStars()
    {
        return currentStars;
    }

    public float GetTrackSpeed(int trackIndex)
    {
        // A track not bound to any slot reports 7, the neutral speed.
        if (sliderToTrackIndex.ContainsValue(trackIndex))
        {
            foreach (var pair in sliderToTrackIndex)
            {
                if (pair.Value == trackIndex)
                {
                    return GetCurrentSliderSpeed(pair.Key);
                }
            }
        }
        return 7f;
    }

    /// <summary>
    /// The slider bound to the track, found by value as in GetTrackSpeed; -1 when there is none.
    /// </summary>
    private int GetSliderIndex(int trackIndex)
    {
        foreach (var pair in sliderToTrackIndex)
        {
            if (pair.Value == trackIndex)
            {
                return pair.Key;
            }
        }
        return -1;
    }
}
