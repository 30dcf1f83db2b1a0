// The host's part: starts the guide scene, steps frames and hands typed input to the scripts, as
// Unity, the Vuforia camera, the speech recognizer and the UI buttons would.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

// Set before PlayerLoop.Start, which leaves deviceType alone, so the first scene's Start calls
// already see a handheld device.
if (args.Contains("--handheld")) SystemInfo.deviceType = DeviceType.Handheld;
PlayerLoop.Start(Scenes.BuildList);

string line;
while ((line = Console.ReadLine()) != null)
{
    // The first word picks the command and the rest is its argument; parts splits that again, so
    // "touch Moved 0 100" gives phase Moved at (0, 100).
    var words = line.Trim().Split(' ', 2);
    var rest = words.Length > 1 ? words[1] : "";
    var parts = rest.Split(' ');
    try
    {
        switch (words[0])
        {
            case "": break;
            // Runs round(seconds × 64) frames of 1/64 s each, so "wait 1" steps 64 frames.
            case "wait": PlayerLoop.Run(Number(rest)); break;
            case "say": Find<RiittaController>(null).RiittaActions(rest); break;
            case "click": Click(rest); break;
            case "press": Find<VirtualButtonBehaviour>(rest).Press(); break;
            case "release": Find<VirtualButtonBehaviour>(rest).Release(); break;
            case "target": Find<TrackableBehaviour>(null).SetStatus(Enum.Parse<TrackableBehaviour.Status>(rest)); break;
            // An axis value holds until it is changed, while a touch lasts one frame, since every
            // Frame empties Input.touches.
            case "axis": Input.axes[parts[0]] = Number(parts[1]); break;
            case "touch":
                Input.touches = new[] { new Touch { phase = Enum.Parse<TouchPhase>(parts[0]), position = new Vector2(Number(parts[1]), Number(parts[2])) } };
                break;
            case "show": Show(); break;
            default: Console.WriteLine("unknown command: " + words[0]); break;
        }
    }
    catch (Exception e)
    {
        // Click's reflective Invoke wraps a script's exception in a TargetInvocationException, so
        // the inner message is the script's own.
        Console.WriteLine("error: " + (e.InnerException ?? e).Message);
    }
}

// Invariant culture, so "0.5" parses whatever the machine's locale.
static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

// Only components of active objects count, and a null name takes the first one found.
static T Find<T>(string name) where T : Component =>
    ((T[])UnityEngine.Object.FindObjectsOfType(typeof(T))).FirstOrDefault(c => name == null || c.name == name)
    ?? throw new ArgumentException("no " + typeof(T).Name + " " + name + " in this scene");

// A UI button: calls that public method of a script in the loaded scene.
static void Click(string method)
{
    // Takes the first active script, in scene order, whose type has a public parameterless method
    // of that name, static or instance.
    var (script, call) = ((MonoBehaviour[])UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)))
        .Select(s => (s, s.GetType().GetMethod(method, Type.EmptyTypes))).FirstOrDefault(found => found.Item2 != null);
    if (call == null) throw new ArgumentException("no button calls " + method + " in this scene");
    call.Invoke(script, null);
}

static void Show()
{
    foreach (var obj in PlayerLoop.objects)
    {
        // The Behaviour arm must stay after the specific ones: CanvasGroup, Text, Slider,
        // AudioSource, Animator and Camera are all Behaviours and would otherwise print only on or
        // off.
        var seen = obj.GetComponents<Component>().Where(c => c is not Transform).Select(c => c switch
        {
            CanvasGroup group => "alpha " + group.alpha.ToString(CultureInfo.InvariantCulture),
            Text text => "text \"" + text.text + "\"",
            Slider slider => "slider " + slider.value.ToString(CultureInfo.InvariantCulture),
            AudioSource audio => audio.isPlaying ? "playing" : "not playing",
            Animator animator => "animation " + (animator.currentState ?? "none"),
            Camera camera => "camera rotation " + camera.transform.eulerAngles,
            Behaviour behaviour => c.GetType().Name + (behaviour.enabled ? " on" : " off"),
            _ => c.GetType().Name,
        });
        Console.WriteLine(obj.name + (obj.activeInHierarchy ? " (active): " : " (hidden): ") + string.Join(", ", seen));
    }
}
