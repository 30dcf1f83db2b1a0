/*
 * Builds the app's two scenes in code: each method creates the objects, attaches components and
 * fills the script fields, in place of the editor's scene files. PlayerLoop.Load calls one after
 * clearing the object list. Each new GameObject adds itself to that list, so creation order is the
 * order that Find and the Start calls follow. Make parents an object and sets its active flag, and
 * a hidden parent hides its whole subtree through activeInHierarchy.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

/// <summary>
/// The build list: the guide (0) and the tour (1), built as the editor's scenes would be, with the
/// names that the scripts look up and the inspector's fields filled in.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The array index is the build index: Guide is 0 and Tour is 1, as LoadSceneAsync and the
    /// tests use them.
    /// </summary>
    public static readonly Action[] BuildList = { Guide, Tour };

    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var obj = new GameObject(name);
        obj.transform.SetParent(parent);
        obj.SetActive(active);
        return obj;
    }

    static void Guide()
    {
        var target = Make("ImageTarget");
        target.AddComponent<TrackableBehaviour>().TrackableName = "GuideTarget";
        target.AddComponent<DefaultTrackableEventHandler>();
        var content = Make("GuideContent", target.transform);
        content.AddComponent<Renderer>();
        content.AddComponent<Collider>();
        Make("TargetHintCanvas", target.transform).AddComponent<Canvas>();
        Make("OverlayCanvas").AddComponent<CanvasGroup>();

        var model = Make("RiittaModel");
        var riitta = model.AddComponent<RiittaController>();
        riitta.anim = model.AddComponent<Animator>();
        // Created hidden; the tests expect it to appear 15 seconds after the three lines have
        // played.
        riitta.ToPasilaButton = Make("ToPasilaButton", null, false);
        foreach (var name in new[] { "HelloAudio", "WhoAreYouAudio", "LetsGoAudio" }) Make(name).AddComponent<AudioSource>();

        Make("NextLineBtn").AddComponent<VirtualButtonBehaviour>();
        var nextLine = Make("NextLine").AddComponent<NextLine>();
        var loading = Make("LoadingCanvas");
        nextLine.loadingCanvas = loading.AddComponent<CanvasGroup>();
        nextLine.slider = Make("LoadingSlider", loading.transform).AddComponent<Slider>();
        nextLine.continueCanvas = Make("ContinueCanvas", null, false);
        // Listing the device makes Microphone.IsRecording true for it until Microphone.End;
        // PlayerLoop.Start clears the ended devices but not this list.
        Microphone.devices = new[] { "SpeechInput" };
    }

    static void Tour()
    {
        var camera = Make("Main Camera");
        camera.AddComponent<RotateCamera>().cam = camera.AddComponent<Camera>();

        var overlay = Make("OverlayUI").transform;
        var ui = overlay.gameObject.AddComponent<UIButtonFunctions>();
        ui.WelcomePanel = Make("WelcomePanel", overlay);
        ui.InventoryImage = Make("InventoryImage", overlay, false).AddComponent<Image>();
        ui.NavigationImage = Make("NavigationImage", overlay, false).AddComponent<Image>();
        ui.CloseMapPanel = Make("CloseMapPanel", overlay, false);
        ui.RiittaImage = Make("RiittaImage", overlay, false);
        ui.FirstOptionList = Make("FirstOptionList", overlay, false).AddComponent<Image>();
        ui.SecondOptionList = Make("SecondOptionList", overlay, false).AddComponent<Image>();
        ui.Winner = Make("Winner", overlay, false);
        ui.GoToBrowser = Make("GoToBrowser", overlay, false);
        ui.TheCode = Make("TheCode", overlay, false);

        var voice = Make("VoiceLine", overlay);
        var player = voice.AddComponent<VoicePlayer>();
        player.voiceline_audio = voice.AddComponent<AudioSource>();
        var subtitles = Make("Subtitles", voice.transform);
        player.SubtitleTextObj = subtitles.AddComponent<Text>();
        subtitles.AddComponent<CanvasGroup>().alpha = 0;
        // Read from the program's own directory each time the tour loads, so a missing file throws
        // during the load. The tests expect one subtitle per '\n'-separated line.
        player.TextFile = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Subtitles.txt")));
    }
}
