/*
 * Drives the app's behaviour end to end. Each test loads one scene of the example's build list
 * fresh through PlayerLoop.Start, which resets frames, time and input. It then makes the host's
 * calls, such as SetStatus, Press, RiittaActions and the button methods, steps frames and checks
 * component state. Delays are counted in frames of 1/64 s. The tests share the input and the
 * in-memory database, so tests that read stored values clear them first.
 */
using System.Collections.Generic;
using System.Linq;
using Firebase.Database;
using UnityEngine;
using Vuforia;
using Xunit;
using Object = UnityEngine.Object;
using Status = Vuforia.TrackableBehaviour.Status;

// The engine stand-in is one static player loop.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each job of the app, run through the example's scenes and the stand-in's frame loop.</summary>
public class JobTests
{
    static void Start(int scene, DeviceType device = DeviceType.Desktop)
    {
        SystemInfo.deviceType = device;
        PlayerLoop.Start(Scenes.BuildList, scene);
    }

    /// <summary>
    /// Single throws unless exactly one active component of that type exists, so each call also
    /// checks that the scene holds one.
    /// </summary>
    static T Find<T>() where T : Object => (T)Object.FindObjectsOfType(typeof(T)).Single();

    static GameObject Obj(string name) => PlayerLoop.objects.Single(o => o.name == name);

    static AudioSource Audio(string name) => Obj(name).GetComponent<AudioSource>();

    /// <summary>
    /// Pins a delay to one frame: for 15 s, Run(15 − 1/64) steps 959 frames with the object still
    /// hidden, and the 960th frame shows it.
    /// </summary>
    static void AppearsAfter(float seconds, GameObject obj)
    {
        PlayerLoop.Run(seconds - Time.deltaTime);
        Assert.False(obj.activeSelf);
        PlayerLoop.Frame();
        Assert.True(obj.activeSelf);
    }

    static void AssertTracked(bool found)
    {
        Assert.Equal(found, Find<Renderer>().enabled);
        Assert.Equal(found, Find<Collider>().enabled);
        Assert.Equal(!found, Find<Canvas>().enabled);
        // The guide scene has one Renderer, one Collider and one Canvas, so Find picks the
        // content's and the hint canvas's; the hint shows exactly when the content does not.
        Assert.Equal(found ? 1 : 0, Obj("OverlayCanvas").GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void TargetFoundShowsTheContentAndLostHidesIt()
    {
        Start(0);
        var target = Find<TrackableBehaviour>();
        target.SetStatus(Status.NOT_FOUND);
        AssertTracked(false);
        target.SetStatus(Status.TRACKED);
        AssertTracked(true);
        target.SetStatus(Status.NO_POSE);
        AssertTracked(false);
    }

    /// <summary>
    /// In these cases the new status decides: DETECTED and EXTENDED_TRACKED show the content, and
    /// NO_POSE and NOT_FOUND hide it, whatever came before.
    /// </summary>
    [Theory]
    [InlineData(Status.UNKNOWN, Status.DETECTED, true)]
    [InlineData(Status.NO_POSE, Status.EXTENDED_TRACKED, true)]
    [InlineData(Status.EXTENDED_TRACKED, Status.NO_POSE, false)]
    [InlineData(Status.TRACKED, Status.NOT_FOUND, false)]
    public void OnlyDetectedAndTrackedStatusesCountAsFound(Status previous, Status next, bool found)
    {
        Start(0);
        var target = Find<TrackableBehaviour>();
        target.SetStatus(previous);
        target.SetStatus(next);
        AssertTracked(found);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void EachLinePlaysAndTheNextSceneButtonFollows15SecondsAfterAllThree(bool spoken)
    {
        Start(0);
        var riitta = Find<RiittaController>();
        (System.Action talk, string audio, string state)[] lines =
        {
            (spoken ? () => riitta.RiittaActions("hello") : riitta.RiittaHello, "HelloAudio", "Waving"),
            (spoken ? () => riitta.RiittaActions("who are you") : riitta.RiittaWhoAreYou, "WhoAreYouAudio", "Talking"),
            (spoken ? () => riitta.RiittaActions("yes") : riitta.RiittaYesGo, "LetsGoAudio", "Talking"),
        };
        foreach (var line in lines)
        {
            // allanimplayed turns true only after the third line, whichever way the lines are
            // started.
            Assert.False(riitta.allanimplayed);
            line.talk();
            // A single playing source means the earlier line's audio was stopped, since the stub's
            // isPlaying stays true until Stop.
            Assert.Equal(new[] { line.audio }, PlayingAudio());
            Assert.Equal(line.state, riitta.anim.currentState);
        }
        Assert.True(riitta.allanimplayed);
        PlayerLoop.Frame();
        AppearsAfter(15, riitta.ToPasilaButton);
    }

    static IEnumerable<string> PlayingAudio() =>
        ((AudioSource[])Object.FindObjectsOfType(typeof(AudioSource))).Where(a => a.isPlaying).Select(a => a.name);

    [Fact]
    public void SpeechMatchesExactPhrasesAndLeavesAPlayingLineAlone()
    {
        Start(0);
        var riitta = Find<RiittaController>();
        riitta.RiittaActions("Hello, help me");
        Assert.Empty(PlayingAudio());
        Assert.Null(riitta.anim.currentState);

        // "yes hello" starts the third line even though the first two never played.
        riitta.RiittaActions("yes hello");
        Assert.Equal(new[] { "LetsGoAudio" }, PlayingAudio());

        // With Idle forced on the animator, "yes" changes nothing: the state stays Idle and
        // allanimplayed stays false.
        riitta.anim.Play("Idle", -1, 0f);
        riitta.RiittaActions("yes");
        Assert.Equal("Idle", riitta.anim.currentState);
        Assert.False(riitta.allanimplayed);
    }

    [Fact]
    public void VirtualButtonAsksToTalkMoreThenLoadsTheTour()
    {
        Start(0);
        var button = Find<VirtualButtonBehaviour>();
        var nextLine = Find<NextLine>();
        // A press before the three lines asks to continue talking; continueTalking hides the
        // prompt and leaves the loading fade at 0.
        button.Press();
        Assert.True(nextLine.continueCanvas.activeSelf);
        nextLine.continueTalking();
        Assert.False(nextLine.continueCanvas.activeSelf);
        Assert.Equal(0, nextLine.loadingCanvas.alpha);

        var riitta = Find<RiittaController>();
        riitta.RiittaHello();
        riitta.RiittaWhoAreYou();
        riitta.RiittaYesGo();
        button.Press();
        button.Press();
        // No frame has run, yet alpha is already 1/64, one frame's share; after Run(1), which is
        // 64 frames, it is 1.
        Assert.Equal(Time.deltaTime, nextLine.loadingCanvas.alpha);
        PlayerLoop.Run(1);
        Assert.Equal(1, nextLine.loadingCanvas.alpha);
        Assert.False(Microphone.IsRecording("SpeechInput"));
        Assert.NotNull(GameObject.Find("NextLineBtn"));
        // Run(0.2f) is round(12.8) = 13 frames, within which the slider reaches 1 and the tour
        // scene replaces the guide's objects.
        PlayerLoop.Run(0.2f);
        Assert.Equal(1, nextLine.slider.value);
        Assert.Null(GameObject.Find("NextLineBtn"));
        Assert.True(GameObject.Find("WelcomePanel"));
    }

    [Fact]
    public void AxesTurnTheCamera()
    {
        Start(1);
        Input.axes["Horizontal"] = 1;
        Input.axes["Vertical"] = 0.5f;
        PlayerLoop.Run(10 * Time.deltaTime);
        // Ten frames at Horizontal 1 and Vertical 0.5 give yaw 10 and pitch −5: one degree per
        // frame per axis unit, with pitch inverted.
        Assert.Equal(new Vector3(-5, 10, 0), Find<Camera>().transform.eulerAngles);
    }

    static void Touch(TouchPhase phase, float x, float y)
    {
        // The touch lasts only this frame, as Frame empties Input.touches at its end.
        Input.touches = new[] { new Touch { phase = phase, position = new Vector2(x, y) } };
        PlayerLoop.Frame();
    }

    [Fact]
    public void HandheldTouchDragTurnsTheCameraWithPitchHeldWithin45Degrees()
    {
        Start(1, DeviceType.Handheld);
        Input.axes["Horizontal"] = 1;
        var camera = Find<Camera>().transform;
        Touch(TouchPhase.Began, 100, 100);
        Touch(TouchPhase.Moved, 0, 100);
        // Yaw is −100 px × 1/64 × 0.3 = −0.46875, which holds only if the Horizontal axis set
        // above adds nothing on a handheld.
        Assert.Equal(-100 * Time.deltaTime * 0.3f, camera.eulerAngles.y, 4);
        Assert.Equal(0, camera.eulerAngles.x);
        Touch(TouchPhase.Moved, 100, -100000);
        // A drag of about 100000 px still gives a pitch of exactly 45 degrees.
        Assert.Equal(45, camera.eulerAngles.x);
    }

    [Fact]
    public void WelcomeClosesAndMapAndInventoryShutEachOther()
    {
        Start(1);
        var ui = Find<UIButtonFunctions>();
        ui.GotIt();
        Assert.False(ui.WelcomePanel.activeSelf);

        ui.NavigationClick();
        Assert.True(ui.NavigationImage.gameObject.activeSelf && ui.CloseMapPanel.activeSelf);
        // Opening either panel closes the other; clicking an open one closes it, and the map takes
        // CloseMapPanel with it.
        ui.InventoryClick();
        Assert.True(ui.InventoryImage.gameObject.activeSelf);
        Assert.False(ui.NavigationImage.gameObject.activeSelf);
        ui.NavigationClick();
        Assert.True(ui.NavigationImage.gameObject.activeSelf);
        Assert.False(ui.InventoryImage.gameObject.activeSelf);
        ui.NavigationClick();
        Assert.False(ui.NavigationImage.gameObject.activeSelf || ui.CloseMapPanel.activeSelf);
        ui.InventoryClick();
        Assert.True(ui.InventoryImage.gameObject.activeSelf);
        ui.InventoryClick();
        Assert.False(ui.InventoryImage.gameObject.activeSelf);
    }

    [Fact]
    public void PollAnswerIsStoredAndLeadsToThePrizeCode()
    {
        Start(1);
        var stored = FirebaseDatabase.DefaultInstance.values;
        stored.Clear();
        var ui = Find<UIButtonFunctions>();
        ui.ToRiitta();
        Assert.True(ui.RiittaImage.activeSelf);
        AppearsAfter(10, ui.FirstOptionList.gameObject);

        ui.GladOptionClicked();
        Assert.False(ui.FirstOptionList.gameObject.activeSelf);
        var record = Assert.Single(stored);
        // Each answer goes under a new key below TourReactionsMobile, as JSON with name before
        // option.
        Assert.StartsWith("TourReactionsMobile/", record.Key);
        Assert.Equal("{\"name\":\"CommonUser\",\"option\":\"I'm glad I got the chance (3-4)\"}", record.Value);
        AppearsAfter(10, ui.SecondOptionList.gameObject);

        ui.SecondOptionYesClicked();
        Assert.False(ui.SecondOptionList.gameObject.activeSelf || ui.RiittaImage.activeSelf);
        Assert.True(ui.Winner.activeSelf && ui.TheCode.activeSelf);
        ui.BrowserTime();
        Assert.True(ui.GoToBrowser.activeSelf);
        ui.closeWinner();
        Assert.False(ui.GoToBrowser.activeSelf || ui.Winner.activeSelf);
        ui.ShowCodeAgain();
        Assert.True(ui.Winner.activeSelf);
    }

    [Theory]
    [InlineData(nameof(UIButtonFunctions.AmazingOptionClicked), "It was amazing (4-5)")]
    [InlineData(nameof(UIButtonFunctions.OkayOptionClicked), "It was okay (2-3)")]
    [InlineData(nameof(UIButtonFunctions.HassleOptionClicked), "It was a hassle (1)")]
    public void EachAnswerIsStoredWithItsTextUnderANewKey(string answer, string option)
    {
        Start(1);
        var stored = FirebaseDatabase.DefaultInstance.values;
        stored.Clear();
        var ui = Find<UIButtonFunctions>();
        typeof(UIButtonFunctions).GetMethod(answer).Invoke(ui, null);
        typeof(UIButtonFunctions).GetMethod(answer).Invoke(ui, null);
        // Answering twice gives two records, so each write gets its own key rather than
        // overwriting the last.
        Assert.Equal(2, stored.Count);
        Assert.All(stored.Values, value => Assert.Equal("{\"name\":\"CommonUser\",\"option\":\"" + option + "\"}", value));
    }

    [Fact]
    public void VoiceLineShowsItsSubtitlesInTurnAndASecondClickStopsIt()
    {
        Start(1);
        var player = Find<VoicePlayer>();
        var subtitles = player.SubtitleTextObj;
        var fade = subtitles.GetComponent<CanvasGroup>();
        player.OnClick();
        Assert.True(player.voiceline_audio.isPlaying);
        var shown = new List<string>();
        // 15 s is 960 frames; each subtitle is recorded once, when it first shows at full alpha.
        for (var frame = 0; frame < 15 / Time.deltaTime; frame++)
        {
            PlayerLoop.Frame();
            if (fade.alpha == 1 && shown.LastOrDefault() != subtitles.text) shown.Add(subtitles.text);
        }
        // The subtitles show in the file's order, one per '\n'-separated line, and have faded out
        // by the end.
        Assert.Equal(player.TextFile.text.Split('\n'), shown);
        Assert.Equal(0, fade.alpha);

        player.OnClick();
        PlayerLoop.Run(1);
        Assert.Equal(1, fade.alpha);
        // A second click while a line plays stops the audio and hides the subtitles, and they stay
        // hidden for 5 s more.
        player.OnClick();
        Assert.False(player.voiceline_audio.isPlaying);
        Assert.Equal(0, fade.alpha);
        PlayerLoop.Run(5);
        Assert.Equal(0, fade.alpha);
    }
}
