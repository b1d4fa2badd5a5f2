/*
 * The tests rebuild the scene registry with Program.BuildScenes, open a scene and then read the
 * results back through Program.Find, the components found on named objects and AudioManager's
 * query methods. Engine.sceneObjects, activeScene and quitRequested are static, so every test
 * starts by opening a scene, which clears the object list, and any test that sets a static flag
 * resets it. Playing collects the clip names of every audio source that is playing in the open
 * scene. Toggles, tracks and clips are numbered from 1 in object names, while AudioManager's lists
 * and queries use zero-based indices: Toggle4 is index 3.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in keeps one open scene, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test opens a scene as the example builds it and acts through the example's commands.
/// </summary>
public class GameTests
{
    /// <summary>
    /// The open command's trailing frame calls Start on the Game scene's behaviours, so TrackPlayer
    /// has already picked its targets before the given commands run.
    /// </summary>
    private static AudioManager OpenGame(params string[] commands)
    {
        Program.BuildScenes();
        Run("open Game");
        Run(commands);
        return Get<AudioManager>("AudioManager");
    }

    private static void Run(params string[] commands)
    {
        foreach (string command in commands) Program.Execute(command);
    }

    /// <summary>
    /// This takes the first object with that name and then the first component of type T on it.
    /// </summary>
    private static T Get<T>(string name) => Program.Find(name).GetComponent<T>();
    private static string Text(string name) => Get<TMP_Text>(name).text;
    private static bool Active(string name) => Program.Find(name).activeInHierarchy;

    /// <summary>
    /// The list follows sceneObjects order and then the order in which components were added, so
    /// the assertions that compare it in order depend on where the sources are attached.
    /// </summary>
    private static List<string> Playing() => Engine.sceneObjects.SelectMany(o => o.allComponents)
        .OfType<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).ToList();

    [Fact]
    public void IntroEntersNextSceneRefusesUnknownSceneAndCloses()
    {
        Program.BuildScenes();
        Run("open Intro", "click EnterButton");
        Assert.Equal("Game", Engine.activeScene);

        Run("open Intro");
        // The scene is already loaded, so changing nextScene here only affects the next Enter
        // click. SceneManager.LoadScene then prints "Error: ..." through Debug.LogError and leaves
        // Intro open.
        Get<IntroController>("IntroController").nextScene = "Nowhere";
        // Console output is redirected only around the click and is restored in finally, so the
        // runner's console comes back even if the click throws.
        TextWriter output = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Run("click EnterButton");
        }
        finally
        {
            Console.SetOut(output);
        }
        Assert.Equal("Intro", Engine.activeScene);
        Assert.Contains("Error: Scene 'Nowhere'", log.ToString());

        Run("click CloseButton");
        Assert.True(Engine.quitRequested);
        // quitRequested is static. Left set, it would carry over into later tests and would end
        // Program's input loop.
        Engine.quitRequested = false;
    }

    [Fact]
    public void SearchShowsTargetForTwoCharactersOnly()
    {
        Program.BuildScenes();
        // A one-character name leaves TargetImage hidden, and a two-character name shows it.
        Run("open Search", "type PlayerNameField A", "click SearchButton");
        Assert.False(Active("TargetImage"));
        Run("type PlayerNameField Al", "click SearchButton");
        Assert.True(Active("TargetImage"));
    }

    [Fact]
    public void TrackLabelToggleAndButtonCarryTheTrackNumber()
    {
        // Toggle4 selects index 3. The Track6 button plays Clip6 on its own, and the toggle pick
        // does not start any sound.
        AudioManager manager = OpenGame("click Toggle4", "click Track6");
        Assert.Equal("Song 1", Text("Track1"));
        Assert.Equal("Song 12", Text("Track12"));
        Assert.Equal(new List<int> { 3 }, manager.GetSelectedTracks());
        Assert.Equal(new List<string> { "Clip6" }, Playing());
    }

    [Fact]
    public void PickingCountsRefusesAFourthAndShowsControlsAtThree()
    {
        AudioManager manager = OpenGame();
        // Text and colour are compared together as a tuple. The count shows 0/3 in white, 1/3 in
        // yellow and 3/3 in green.
        Assert.Equal(("0/3", Color.white), (Text("SelectionCountText"), Get<TMP_Text>("SelectionCountText").color));
        Run("click Toggle2");
        Assert.Equal(("1/3", Color.yellow), (Text("SelectionCountText"), Get<TMP_Text>("SelectionCountText").color));
        Assert.False(Active("Control1"));

        // Slider3 is moved before the third pick. Its 3.5 then shows as "Speed: 3.50" in blue once
        // the controls appear, and index 5, the third pick, gets pitch 0.5.
        Run("slide Slider3 3.5", "click Toggle4", "click Toggle6");
        Assert.Equal(("3/3", Color.green), (Text("SelectionCountText"), Get<TMP_Text>("SelectionCountText").color));
        Assert.Equal("Track 2\n▶️ Play", Text("Control1"));
        Assert.Equal("Track 6\n▶️ Play", Text("Control3"));
        Assert.Equal(("Speed: 7.00", Color.green), (Text("SpeedText1"), Get<TMP_Text>("SpeedText1").color));
        Assert.Equal(("Speed: 3.50", Color.blue), (Text("SpeedText3"), Get<TMP_Text>("SpeedText3").color));
        // The indicator fill is 1/3 at speed 7, compared to three decimal places. The slider test
        // checks 2/3 at 10.5.
        Assert.Equal(1f / 3f, Get<Image>("SpeedIndicator1").fillAmount, 3);
        Assert.Equal(0.5f, manager.GetTrackPitch(5));

        // A fourth pick is refused: Toggle8 ends up off and the selection stays 1, 3, 5.
        Run("click Toggle8");
        Assert.False(Get<Toggle>("Toggle8").isOn);
        Assert.Equal(new List<int> { 1, 3, 5 }, manager.GetSelectedTracks());

        // Dropping a pick takes the count to 2/3 and hides the controls, speed texts and
        // indicators again.
        Run("click Toggle4");
        Assert.Equal("2/3", Text("SelectionCountText"));
        Assert.False(Active("Control1") || Active("SpeedText2") || Active("SpeedIndicator3"));
    }

    [Fact]
    public void TracksFromTwelveOnAreIgnored()
    {
        Program.BuildScenes();
        // Loading directly, rather than with the open command, runs no frame. The manager's Start
        // therefore first runs in the frame after the click, with the thirteen-track array already
        // in place.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
        AudioTrack extra = new GameObject("Track13").AddComponent<AudioTrack>();
        Program.Set(extra, "trackToggle", new GameObject("Toggle13").AddComponent<Toggle>());
        AudioManager manager = Get<AudioManager>("AudioManager");
        // audioTracks is a private serialized field, so it is read by reflection before being
        // replaced with a copy that has the extra track appended.
        AudioTrack[] tracks = (AudioTrack[])typeof(AudioManager).GetField("audioTracks", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(manager);
        Program.Set(manager, "audioTracks", tracks.Append(extra).ToArray());

        Run("click Toggle13");
        Assert.Empty(manager.GetSelectedTracks());
    }

    [Fact]
    public void PlaySelectedNeedsThreePicksPlaysThemAtPitchOneAndStopsAtTheDuration()
    {
        // With only two picks, Play selected starts nothing.
        AudioManager manager = OpenGame("click Toggle6", "click Toggle8", "click PlaySelectedButton");
        Assert.Empty(Playing());

        // Fixed targets make the stars predictable. Picks 5, 7, 9 (Toggles 6, 8, 10) against
        // targets 7, 0, 9 match 7 and 9, which gives 2/3 stars.
        manager.SetRandomTracks(new List<int> { 7, 0, 9 });
        // Slider1 is set to 10.5 before playing. The assertions below expect pitch 1 and "Speed:
        // 7.00" after Play selected.
        Run("click Toggle10", "slide Slider1 10.5", "click PlaySelectedButton");
        Assert.Equal(new List<string> { "Clip6", "Clip8", "Clip10" }, Playing());
        Assert.Equal(1f, manager.GetTrackPitch(5));
        Assert.Equal("Track 6\n⏸️ Pause", Text("Control1"));
        Assert.Equal("Track 10\n⏸️ Pause", Text("Control3"));
        Assert.Equal(("Speed: 7.00", Color.green), (Text("SpeedText1"), Get<TMP_Text>("SpeedText1").color));
        Assert.Equal("2/3", Text("StarsCountText"));
        Assert.True(Active("Star2") && !Active("Star3"));

        // wait 9.9 runs 316 frames plus Execute's trailing one, about 9.9 s in all. That is half
        // of the 20 s audioDuration, so the scrollbar reads 0.5 to two decimals.
        Run("wait 9.9");
        Assert.Equal(0.5f, Get<Scrollbar>("ProgressScrollbar").value, 2);
        // The extra 10.1 s takes playback past 20 s in total. Nothing is playing afterwards, and
        // the control goes back to "Play".
        Run("wait 10.1");
        Assert.Empty(Playing());
        Assert.Equal("Track 6\n▶️ Play", Text("Control1"));
    }

    [Fact]
    public void StopAllStopsAndReplayPlaysTheLastThreeAgain()
    {
        // Replay before anything has played starts nothing.
        AudioManager manager = OpenGame("click ReplayLastButton");
        Assert.Empty(Playing());

        Run("click Toggle1", "click Toggle2", "click Toggle3", "click PlaySelectedButton", "click StopAllButton");
        Assert.Empty(Playing());
        // The picks change after Stop all, but Replay still plays the last three that were played
        // (0, 1, 2). The one-second wait moves the progress bar above 0.
        Run("click Toggle3", "click Toggle4", "click ReplayLastButton", "wait 1");
        Assert.Equal(new List<int> { 0, 1, 2 }, manager.GetLastPlayedTracks());
        Assert.Equal(new List<string> { "Clip1", "Clip2", "Clip3" }, Playing());
        Assert.True(Get<Scrollbar>("ProgressScrollbar").value > 0f);
    }

    [Fact]
    public void TrackButtonPlaysItAloneWithPreviewAndPausesOnSecondClick()
    {
        // The Track8 button plays Clip8 alone and shows Preview8. Control2 shows "Pause" because
        // track 8 is the second of the three picks.
        AudioManager manager = OpenGame("click Toggle6", "click Toggle8", "click Toggle10", "click Track8");
        Assert.Equal(new List<string> { "Clip8" }, Playing());
        Assert.True(Active("Preview8"));
        Assert.Equal("Track 8\n⏸️ Pause", Text("Control2"));

        // A second click stops the sound and hides the preview, yet IsTrackPlaying(7) is still
        // expected to be true.
        Run("click Track8");
        Assert.Empty(Playing());
        Assert.False(Active("Preview8"));
        Assert.True(manager.IsTrackPlaying(7));
        Assert.Equal("Track 8\n▶️ Play", Text("Control2"));
    }

    [Fact]
    public void ControlButtonPlaysPausesAndPlaysItsPickAgain()
    {
        // Control2 belongs to the second pick, Track4, and each click switches it between playing
        // and paused.
        OpenGame("click Toggle2", "click Toggle4", "click Toggle6", "click Control2");
        Assert.Equal(new List<string> { "Clip4" }, Playing());
        Assert.Equal("Track 4\n⏸️ Pause", Text("Control2"));
        Run("click Control2");
        Assert.Empty(Playing());
        Assert.Equal("Track 4\n▶️ Play", Text("Control2"));
        Run("click Control2");
        Assert.Equal(new List<string> { "Clip4" }, Playing());
    }

    [Fact]
    public void SliderSetsPitchSpeedTextAndIndicatorWithinTheLimits()
    {
        // Speed 10.5 gives pitch 1.5, red text, an indicator colour halfway between green and red,
        // and a fill of 2/3.
        AudioManager manager = OpenGame("click Toggle1", "click Toggle2", "click Toggle3", "slide Slider2 10.5");
        Assert.Equal(1.5f, manager.GetTrackPitch(1));
        Assert.Equal(("Speed: 10.50", Color.red), (Text("SpeedText2"), Get<TMP_Text>("SpeedText2").color));
        Assert.Equal(Color.Lerp(Color.green, Color.red, 0.5f), Get<Image>("SpeedIndicator2").color);
        Assert.Equal(2f / 3f, Get<Image>("SpeedIndicator2").fillAmount, 3);

        // A value of 20 is clamped by the slider to 14, which is expected to give pitch 2. A value
        // of 0.5 is expected to give pitch 0.5. Track 0's pitch stays at 1 throughout.
        Run("slide Slider2 20");
        Assert.Equal((14f, 2f), (manager.GetTrackSpeed(1), manager.GetTrackPitch(1)));
        Run("slide Slider2 0.5");
        Assert.Equal((0.5f, 0.5f), (manager.GetTrackSpeed(1), manager.GetTrackPitch(1)));
        Assert.Equal(Color.blue, Get<Image>("SpeedIndicator2").color);
        Assert.Equal(1f, manager.GetTrackPitch(0));
    }

    [Fact]
    public void TrackPlayerHandsThreeTracksToTheManagerAndPlaysThemTogether()
    {
        AudioManager manager = OpenGame("click TrackPlayerButton");
        List<int> targets = manager.GetRandomTracks();
        // The test checks that there are three distinct targets in the range 0 to 11. Comparing
        // the sorted clip names ignores the order in which the sources play.
        Assert.Equal(3, targets.Distinct().Count(t => t >= 0 && t < 12));
        Assert.Equal(targets.Select(t => $"Clip{t + 1}").OrderBy(c => c), Playing().OrderBy(c => c));
        Assert.DoesNotContain(Engine.sceneObjects, o => o.name.StartsWith("Preview") && o.activeSelf);
    }

    [Fact]
    public void ManagerAndTrackQueriesAnswerFromTheState()
    {
        // Picks 0, 1, 2 against targets 2, 1, 9 match two tracks. Index 8 was never picked, so its
        // speed stays at the default 7.
        AudioManager manager = OpenGame("click Toggle1", "click Toggle2", "click Toggle3", "slide Slider3 10.5");
        manager.SetRandomTracks(new List<int> { 2, 1, 9 });
        manager.CheckAndShowStars();
        Assert.Equal(2, manager.GetCurrentStars());
        Assert.True(Active("Star2") && !Active("Star3"));
        Assert.Equal((10.5f, 7f), (manager.GetTrackSpeed(2), manager.GetTrackSpeed(8)));
        // After one pick is dropped, only two picks remain, and the check is expected to give 0
        // stars and "0/3".
        Run("click Toggle3");
        manager.CheckAndShowStars();
        Assert.Equal((0, "0/3"), (manager.GetCurrentStars(), Text("StarsCountText")));

        AudioTrack track = Get<AudioTrack>("Track9");
        // PlayOrShow is called directly, with no frame in between. The two-second wait then runs
        // 64 frames plus one, which gives a play time close to 2 to one decimal. The 30 s duration
        // comes from the clip of 30 × 44100 samples at 44100 Hz. The second call stops the sound
        // and the third plays it again.
        track.PlayOrShow();
        Run("wait 2");
        Assert.Equal(2f, track.GetCurrentTime(), 1);
        Assert.Equal(30f, track.GetDuration());
        track.PlayOrShow();
        Assert.Empty(Playing());
        track.PlayOrShow();
        Assert.Equal(new List<string> { "Clip9" }, Playing());
    }
}
