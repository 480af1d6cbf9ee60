// The host's part (what the engine's host, the scene files' UI events and the headset would do):
// puts the phone app's settings file where the code reads it, registers the scene builders, keeps
// the event wiring of the scenes' objects (gaze enter, exit and select) and runs the user's
// commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using VRStandardAssets.Utils;

namespace Example
{
    /// <summary>
    /// Static state shared by every scene: the three wiring tables and the gazed object live as
    /// long as the process, and only ClearWiring resets them.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Setup overwrites this with its sdk argument as given, while the Globals value set beside
        /// it only tells "Oculus" apart from everything else.
        /// </summary>
        public static string Sdk = "Cardboard";

        /// <summary>
        /// Each table holds at most one action per object, keyed by the GameObject itself; Fire
        /// looks an object up here after the object's own gaze responder has been called.
        /// </summary>
        static readonly Dictionary<GameObject, Action> s_Enter = new Dictionary<GameObject, Action>();
        static readonly Dictionary<GameObject, Action> s_Exit = new Dictionary<GameObject, Action>();
        static readonly Dictionary<GameObject, Action> s_Select = new Dictionary<GameObject, Action>();
        /// <summary>
        /// The object the simulated ray rests on, or null; set only by Gaze, cleared by LeaveGaze
        /// and ClearWiring, and read by select.
        /// </summary>
        static GameObject s_Gazed;

        /// <summary>
        /// Must run before any scene is built, since the builders are registered here and the
        /// player scene puts its A and B screens on layers 8 and 9.
        /// </summary>
        public static void Setup(string settingsFile, string sdk)
        {
            // The same settings file goes to both directories, so either one the code reads has
            // it; File.Copy with true overwrites an earlier copy, and CreateDirectory does nothing
            // for an existing directory.
            foreach (string dir in new[] { "/data/data/oblevan.me.phone/files", "/data/data/oblevan.me.phone.vr/files" })
            {
                Directory.CreateDirectory(dir);
                File.Copy(settingsFile, Path.Combine(dir, "OblevanVr.xml"), true);
            }
            Sdk = sdk;
            // Any sdk other than exactly "Oculus", case included, gives the Cardboard type.
            LocalPosterWall.Globals.SdkType = sdk == "Oculus" ? LocalPosterWall.Globals.eSdkType.Oculus : LocalPosterWall.Globals.eSdkType.Cardboard;
            Engine.DefineLayer(8, "LeftEyeLayer");
            Engine.DefineLayer(9, "RightEyeLayer");
            Engine.RegisterScene("SlashScreenScene", SlashScreenScene.Build);
            Engine.RegisterScene("OblevanPlayerScene", PlayerScene.Build);
            Engine.RegisterScene("PosterWallScene", PosterWallScene.Build);
        }

        // A new scene: the old scene's wiring goes with its objects.
        public static void ClearWiring()
        {
            s_Enter.Clear();
            s_Exit.Clear();
            s_Select.Clear();
            // Dropped without an exit call, as the old object's exit actions have just been
            // removed.
            s_Gazed = null;
        }

        public static void Wire(GameObject obj, Action select, Action enter = null, Action exit = null)
        {
            // Select is stored even when null, so a later Wire for the same object always replaces
            // its select action, whereas enter and exit are replaced only when given.
            s_Select[obj] = select;
            if (enter != null)
            {
                s_Enter[obj] = enter;
            }
            if (exit != null)
            {
                s_Exit[obj] = exit;
            }
        }

        public static string Execute(string commandLine)
        {
            // Words are split on spaces with empty ones dropped, so "  gaze  PlayPanel 10 5 "
            // gives gaze, PlayPanel, 10, 5; a blank line returns an empty string without touching
            // the gaze.
            string[] w = commandLine.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string result = string.Empty;
            if (w.Length == 0)
            {
                return result;
            }
            // The gaze is checked before the command, for objects hidden or destroyed since the
            // last one, and after it, for what the command itself hid; an exception from Run is
            // logged by Guard and the result stays empty.
            LoseLostGaze();
            Guard(() => result = Run(w));
            LoseLostGaze();
            return result;
        }

        static string Run(string[] w)
        {
            string result = string.Empty;
            // The words after the command joined with single spaces, so show and key arguments
            // with spaces survive.
            string rest = string.Join(" ", w.Skip(1));
            switch (w[0])
            {
                case "wait":
                    // Parsed with the invariant culture, so "0.5" always means one half; a missing
                    // or unparsable number throws and is logged through Execute's Guard.
                    Engine.Run(double.Parse(w[1], CultureInfo.InvariantCulture));
                    break;
                case "call":
                    // The first word from the third on that contains a dot is taken as
                    // COMPONENT.METHOD, so the object name may span words: call My Object
                    // Type.Method 3 gives m = 3, object "My Object", one argument "3". Fewer than
                    // three words or no dotted word gives m = -1 and the usage message.
                    int m = w.Length > 2 ? Array.FindIndex(w, 2, s => s.Contains('.')) : -1;
                    if (m < 0)
                    {
                        Debug.LogError("call OBJECT COMPONENT.METHOD [ARG...]");
                        break;
                    }
                    result = Call(string.Join(" ", w.Skip(1).Take(m - 1)), w[m], w.Skip(m + 1).ToArray());
                    break;
                case "gaze":
                    Gaze(w);
                    break;
                case "select":
                    // True both when nothing is gazed and when the gazed object has been
                    // destroyed.
                    if (!s_Gazed)
                    {
                        Debug.LogError("select: nothing is gazed at");
                        break;
                    }
                    // A local copy, so Fire still gets the selected object if the responder's call
                    // changes s_Gazed, for example through ClearWiring; the responder runs before
                    // the wired select action.
                    GameObject gazed = s_Gazed;
                    Guard(() => gazed.GetComponent<IGvrGazeResponder>()?.OnGazeTrigger());
                    Fire(s_Select, gazed);
                    break;
                case "click":
                    // If there is no main camera or it has no VRInput, the exception is logged by
                    // Execute's Guard.
                    Camera.main.GetComponent<VRInput>().Click();
                    break;
                case "swipe":
                    // Only the exact word "up" swipes up; anything else, including no word, swipes
                    // down.
                    Camera.main.GetComponent<VRInput>().Swipe(rest == "up" ? VRInput.SwipeDirection.UP : VRInput.SwipeDirection.DOWN);
                    break;
                case "key":
                    // Enum.Parse takes the KeyCode member name as written, such as key Escape; one
                    // frame is run so the press takes effect within this command.
                    Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest));
                    Engine.RunFrame();
                    break;
                case "back":
                    Engine.PressBackButton();
                    Engine.RunFrame();
                    break;
                case "show":
                    result = Show(rest);
                    break;
                default:
                    Debug.LogError("unknown command: " + string.Join(" ", w));
                    break;
            }
            return result;
        }

        // Active objects first, then inactive ones; "a/b" is the child b of a.
        public static GameObject Find(string path)
        {
            GameObject obj = GameObject.Find(path);
            if (obj != null)
            {
                return obj;
            }
            // The second pass needs the first segment to equal a root object's name exactly and
            // hands the rest to Transform.Find: "PlayingOSD/PlayingCanvas/PlayPanel" looks for
            // "PlayingCanvas/PlayPanel" under PlayingOSD. A later object of the same name is used
            // only when an earlier one lacks that child.
            string[] parts = path.Split('/');
            foreach (GameObject o in Engine.Objects)
            {
                Transform t = o.name != parts[0] ? null : parts.Length == 1 ? o.transform : o.transform.Find(path.Substring(parts[0].Length + 1));
                if (t != null)
                {
                    return t.gameObject;
                }
            }
            // Callers get null after this log: Gaze and Show stop, Call reports no component, and
            // a GameObject argument of call is passed as null.
            Debug.LogError("no object named " + path);
            return null;
        }

        // gaze [OBJECT [X Y]]: the ray leaves the last object and hits OBJECT at its local (X, Y).
        static void Gaze(string[] w)
        {
            float x = 0, y = 0;
            int end = w.Length;
            // X and Y are taken only with at least four words and both last two parsing; "gaze
            // PlayPanel 2" keeps "PlayPanel 2" as the name, and "gaze 1 2" looks for an object
            // named "1 2".
            if (w.Length >= 4 && float.TryParse(w[w.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                && float.TryParse(w[w.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
            {
                end -= 2;
            }
            else
            {
                // TryParse may have set x before y failed, so both go back to zero.
                x = y = 0;
            }
            // The old object is left before anything else, so a bare gaze, or a gaze at a hidden
            // object, ends with nothing gazed at.
            LeaveGaze();
            if (end == 1)
            {
                return;
            }
            GameObject obj = Find(string.Join(" ", w.Skip(1).Take(end - 1)));
            if (obj == null || !obj.activeInHierarchy)
            {
                Debug.LogError("gaze: " + string.Join(" ", w.Skip(1).Take(end - 1)) + " is not shown");
                return;
            }
            s_Gazed = obj;
            // Order matters: s_Gazed first, then the responder's enter, then the ray hit, then the
            // wired enter action, so a wired enter action already finds CurrentRayHit set.
            Guard(() => obj.GetComponent<IGvrGazeResponder>()?.OnGazeEnter());
            VRGazeHandler handler = obj.GetComponent<VRGazeHandler>();
            if (handler != null)
            {
                RaycastHit hit = new RaycastHit();
                // The object's local (X, Y, 0) in world space: on an object at (0, -1, 6) with no
                // rotation and unit scale, gaze it 2 1 gives (2, 0, 6).
                hit.point = obj.transform.TransformPoint(new Vector3(x, y, 0));
                handler.CurrentRayHit = hit;
            }
            Fire(s_Enter, obj);
        }

        static void LeaveGaze()
        {
            // s_Gazed is cleared before the exit calls; a destroyed object converts to false, so
            // it is dropped without an exit.
            GameObject last = s_Gazed;
            s_Gazed = null;
            if (last)
            {
                Guard(() => last.GetComponent<IGvrGazeResponder>()?.OnGazeExit());
                Fire(s_Exit, last);
            }
        }

        // The ray no longer hits an object that was hidden or destroyed.
        static void LoseLostGaze()
        {
            // is object tests the plain C# reference, while !s_Gazed is also true for a destroyed
            // object, so this catches gazed objects that were destroyed or hidden but are still
            // referenced.
            if (s_Gazed is object && (!s_Gazed || !s_Gazed.activeInHierarchy))
            {
                LeaveGaze();
            }
        }

        static void Fire(Dictionary<GameObject, Action> wiring, GameObject obj)
        {
            // An object with no action of this kind is skipped silently.
            if (wiring.TryGetValue(obj, out Action action))
            {
                Guard(action);
            }
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                // Reflection wraps exceptions from Call's method.Invoke in a
                // TargetInvocationException; the inner one is logged instead, so the log shows the
                // method's own error and stack.
                Debug.LogError((e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).ToString());
            }
        }

        // call OBJECT COMPONENT.METHOD [ARG...]: a public method of the component of that type on
        // OBJECT; a GameObject parameter takes a scene object's name, the others a number or text.
        static string Call(string objectName, string target, string[] args)
        {
            GameObject obj = Find(objectName);
            string[] names = target.Split('.');
            // Searched by short name in OblevanPlayer's assembly and GameObject's, among Component
            // types only; of two with the same short name, whichever GetTypes lists first is used.
            Type type = new[] { typeof(OblevanPlayer).Assembly, typeof(GameObject).Assembly }.SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => t.Name == names[0] && typeof(Component).IsAssignableFrom(t));
            // Overloads are told apart only by parameter count: the first public instance method
            // with that name and as many parameters as arguments is used.
            MethodInfo method = type?.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(mi => mi.Name == names[1] && mi.GetParameters().Length == args.Length);
            // GetComponent<T> is built through reflection because the type is only known at run
            // time; no object or no type leaves the component null and leads to the error below.
            object component = obj == null || type == null ? null : typeof(GameObject).GetMethods()
                .First(mi => mi.Name == "GetComponent" && mi.IsGenericMethodDefinition).MakeGenericMethod(type).Invoke(obj, null);
            if (component == null || method == null)
            {
                Debug.LogError("call: no " + target + " with " + args.Length + " argument(s) on " + objectName);
                return string.Empty;
            }
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                Type p = parameters[i].ParameterType;
                // A GameObject parameter gets Find's result, possibly null; an enum takes its
                // member name; anything else goes through Convert.ChangeType with the invariant
                // culture, so "0.5" becomes 0.5f for a float. A failed conversion throws out of
                // Call, is logged by Execute, and nothing is invoked.
                values[i] = p == typeof(GameObject) ? Find(args[i])
                          : p.IsEnum ? Enum.Parse(p, args[i])
                          : Convert.ChangeType(args[i], p, CultureInfo.InvariantCulture);
            }
            object result = null;
            // An exception inside the method is logged here and result stays null, which a
            // non-void method reports as "null".
            Guard(() => result = method.Invoke(component, values));
            return method.ReturnType == typeof(void) ? string.Empty : Convert.ToString(result ?? "null", CultureInfo.InvariantCulture);
        }

        // show OBJECT: one line with the active flag and what the object has of text, sprite,
        // colour, slider value and maximum, position.
        static string Show(string name)
        {
            GameObject obj = Find(name);
            if (obj == null)
            {
                return string.Empty;
            }
            // activeSelf is the object's own flag, so a child of a hidden parent still shows
            // active=True.
            string line = obj.name + " active=" + obj.activeSelf;
            Text text = obj.GetComponent<Text>();
            Image image = obj.GetComponent<Image>();
            Slider slider = obj.GetComponent<Slider>();
            if (text != null)
            {
                line += " text=\"" + text.text + "\"";
            }
            if (image != null)
            {
                // overrideSprite, when set, is what the Image draws, so it is reported in place of
                // sprite.
                Sprite sprite = image.overrideSprite != null ? image.overrideSprite : image.sprite;
                line += " sprite=" + (sprite != null ? sprite.name : "none");
            }
            // An object with both an Image and a Text reports the Image's colour.
            Graphic graphic = (Graphic)image ?? text;
            if (graphic != null)
            {
                Color c = graphic.color;
                // Two decimals per channel, as 1.00,0.50,0.00,1.00; value, maximum and position
                // below drop trailing zeros, so 3 prints as 3 and 0.5 as 0.5.
                line += FormattableString.Invariant($" colour={c.r:0.00},{c.g:0.00},{c.b:0.00},{c.a:0.00}");
            }
            if (slider != null)
            {
                line += FormattableString.Invariant($" value={slider.value:0.##} max={slider.maxValue:0.##}");
            }
            // The world position, not the local one the scene builders set.
            Vector3 p = obj.transform.position;
            return line + FormattableString.Invariant($" position={p.x:0.##},{p.y:0.##},{p.z:0.##}");
        }
    }
}
