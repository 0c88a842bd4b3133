// Stand-in for the device's touch screen: the headless player runs the frame loop and takes typed
// commands (click, toggle, type, drag, scroll, wait, frames, show, quit) that address objects by
// their path in the hierarchy. Tests call the same Execute. Paths are names joined by "/"; when
// active siblings share a name, the n-th of them is written "Name#n".
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.Headless
{
    public static class HeadlessPlayer
    {
        private const int QuietFramesToSettle = 60;
        private const int MaxTextLength = 200;
        private const string Help =
            "commands: click PATH | toggle PATH [on|off] | type PATH TEXT | drag PATH DX DY | scroll PATH DELTA | " +
            "wait SECONDS | frames N | show [PATH] | quit";

        /// <summary>
        /// Runs one command, then Settle(); returns what was printed meanwhile (including what
        /// the device stand-in showed).
        /// </summary>
        public static string Execute(string commandLine)
        {
            TextWriter original = Console.Out;
            var captured = new StringWriter();
            Console.SetOut(TextWriter.Synchronized(captured));
            try
            {
                RunCommand((commandLine ?? string.Empty).Trim());
                Settle();
            }
            catch (Exception exception)
            {
                Engine.ReportException(exception, "command '" + commandLine + "'");
                Console.WriteLine("error: " + exception.Message);
            }
            finally
            {
                Console.Out.Flush();
                Console.SetOut(original);
            }
            return captured.ToString();
        }

        /// <summary>
        /// Runs frames until no request has been in flight or read for 60 frames in a row (one
        /// game second), or the real-time limit passes.
        /// </summary>
        public static void Settle(float maxRealSeconds = 30)
        {
            Stopwatch watch = Stopwatch.StartNew();
            int quietFrames = 0;
            while (quietFrames < QuietFramesToSettle && watch.Elapsed.TotalSeconds < maxRealSeconds)
            {
                int reads = WWW.Reads;
                Engine.Frame();
                quietFrames = Engine.PendingRequests == 0 && WWW.Reads == reads ? quietFrames + 1 : 0;
            }
        }

        /// <summary>
        /// The command loop: settles the start-up first, then prompts "> " and executes each line
        /// until "quit" or the end of the input. Lines read from a redirected input are echoed.
        /// </summary>
        public static void Run(TextReader input, TextWriter output)
        {
            bool echo = ReferenceEquals(input, Console.In) && Console.IsInputRedirected;
            output.Write(Execute("frames 1"));
            while (true)
            {
                output.Write("> ");
                output.Flush();
                string line = input.ReadLine();
                if (line == null)
                {
                    output.WriteLine();
                    break;
                }
                if (echo)
                {
                    output.WriteLine(line);
                }
                string trimmed = line.Trim();
                if (trimmed.Length == 0 || trimmed.StartsWith("#", StringComparison.Ordinal))
                {
                    continue;
                }
                if (trimmed == "quit" || trimmed == "exit")
                {
                    break;
                }
                output.Write(Execute(trimmed));
                output.Flush();
            }
            output.Flush();
        }

        /// <summary>
        /// The active object with this full path ("A/B/C"), or the only one whose path ends with
        /// it ("B/C", "C"); null when there is none or several.
        /// </summary>
        public static GameObject Find(string path)
        {
            List<GameObject> found = FindAll(path);
            return found.Count == 1 ? found[0] : null;
        }

        /// <summary>
        /// The path of an object as Find takes it.
        /// </summary>
        public static string PathOf(GameObject go)
        {
            var names = new List<string>();
            for (Transform current = go.transform; current != null; current = current.parent)
            {
                names.Add(PathName(current));
            }
            names.Reverse();
            return string.Join("/", names);
        }

        /// <summary>
        /// What `show` prints: the visible UI and the 3D view, or the UI under one object.
        /// </summary>
        public static string Show(string path = null)
        {
            var output = new StringBuilder();
            var suffixes = new SuffixIndex(ActiveEntries());
            if (!string.IsNullOrEmpty(path))
            {
                GameObject root = Find(path);
                if (root == null)
                {
                    return NoObject(path);
                }
                AppendUi(output, root.transform, 0, suffixes, null);
                return output.ToString();
            }
            foreach (GameObject root in Engine.RootObjects)
            {
                if (root.activeSelf)
                {
                    AppendUi(output, root.transform, 0, suffixes, null);
                }
            }
            output.AppendLine("3D:");
            foreach (GameObject root in Engine.RootObjects)
            {
                if (root.activeSelf)
                {
                    Append3D(output, root.transform, 1);
                }
            }
            return output.ToString();
        }

        private static void RunCommand(string commandLine)
        {
            if (commandLine.Length == 0)
            {
                return;
            }
            int space = commandLine.IndexOf(' ');
            string command = space < 0 ? commandLine : commandLine.Substring(0, space);
            string rest = space < 0 ? string.Empty : commandLine.Substring(space + 1).Trim();
            List<string> words = rest.Length == 0 ? new List<string>() : rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            switch (command.ToLowerInvariant())
            {
                case "click":
                    WithObject(Unquote(rest), Click);
                    break;
                case "toggle":
                    RunToggle(words);
                    break;
                case "type":
                    RunType(rest);
                    break;
                case "drag":
                    RunDrag(words);
                    break;
                case "scroll":
                    RunScroll(words);
                    break;
                case "wait":
                    float seconds;
                    if (words.Count != 1 || !TryParse(words[0], out seconds))
                    {
                        Console.WriteLine("usage: wait SECONDS");
                        return;
                    }
                    Engine.RunSeconds(seconds);
                    break;
                case "frames":
                    int count;
                    if (words.Count != 1 || !int.TryParse(words[0], out count))
                    {
                        Console.WriteLine("usage: frames N");
                        return;
                    }
                    Engine.RunFrames(count);
                    break;
                case "show":
                    Console.Write(Show(Unquote(rest)));
                    break;
                case "quit":
                case "exit":
                    break;
                case "help":
                    Console.WriteLine(Help);
                    break;
                default:
                    Console.WriteLine("unknown command '" + command + "'; " + Help);
                    break;
            }
        }

        private static void WithObject(string path, Action<GameObject> action)
        {
            if (path.Length == 0)
            {
                Console.WriteLine(Help);
                return;
            }
            List<GameObject> found = FindAll(path);
            if (found.Count == 1)
            {
                action(found[0]);
                return;
            }
            Console.WriteLine(found.Count == 0 ? NoObject(path).TrimEnd() : "ambiguous path " + path + ": " + string.Join(", ", found.Take(5).Select(PathOf)));
        }

        private static string NoObject(string path)
        {
            return "no object " + path + Environment.NewLine;
        }

        private static PointerEventData NewPointer(GameObject target)
        {
            Vector2 position = Vector2.zero;
            if (target.transform is RectTransform)
            {
                position = RectTransformUtility.WorldToScreenPoint(null, target.transform.position);
            }
            return new PointerEventData(EventSystem.current)
            {
                pointerId = 0,
                button = PointerEventData.InputButton.Left,
                position = position,
                pressPosition = position,
                clickCount = 1,
                eligibleForClick = true
            };
        }

        private static void WarnIfNotInteractable(GameObject go)
        {
            Selectable selectable = go.GetComponentInParent<Selectable>();
            if (selectable != null && !selectable.IsInteractable())
            {
                Console.WriteLine(PathOf(selectable.gameObject) + " is not interactable");
            }
        }

        /// <summary>
        /// A tap: pointer enter and down, one frame, then up, click and exit, delivered as the
        /// event system would (to the object or its nearest ancestor that handles each event).
        /// </summary>
        private static void Click(GameObject go)
        {
            WarnIfNotInteractable(go);
            // Unlike Unity's input module, which picks the target by raycasting at the pointer
            // position, the tap goes straight to the object named by the path, so an object
            // covered by another one still receives it. Down and up are also separated by exactly
            // one Engine.Frame rather than by real input timing.
            PointerEventData pointer = NewPointer(go);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            if (clickHandler == null && ExecuteEvents.GetEventHandler<IPointerDownHandler>(go) == null)
            {
                Console.WriteLine("nothing handles a click on " + PathOf(go));
                return;
            }
            GameObject entered = ExecuteEvents.ExecuteHierarchy(go, pointer, ExecuteEvents.pointerEnterHandler);
            pointer.pointerEnter = entered ?? go;
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(go, pointer, ExecuteEvents.pointerDownHandler);
            pointer.pointerPress = pressed ?? clickHandler;
            pointer.rawPointerPress = go;
            Engine.Frame();
            if (pointer.pointerPress != null)
            {
                ExecuteEvents.Execute(pointer.pointerPress, pointer, ExecuteEvents.pointerUpHandler);
            }
            if (clickHandler != null && clickHandler == pointer.pointerPress)
            {
                ExecuteEvents.Execute(clickHandler, pointer, ExecuteEvents.pointerClickHandler);
            }
            if (entered != null)
            {
                ExecuteEvents.Execute(entered, pointer, ExecuteEvents.pointerExitHandler);
            }
        }

        private static void RunToggle(List<string> words)
        {
            bool? wanted = null;
            if (words.Count > 1 && (words.Last() == "on" || words.Last() == "off"))
            {
                wanted = words.Last() == "on";
                words = words.Take(words.Count - 1).ToList();
            }
            WithObject(Unquote(string.Join(" ", words)), go =>
            {
                Toggle toggle = go.GetComponent<Toggle>() ?? go.GetComponentInParent<Toggle>();
                if (toggle == null)
                {
                    Console.WriteLine("no toggle at " + PathOf(go));
                    return;
                }
                if (wanted.HasValue && toggle.isOn == wanted.Value)
                {
                    return;
                }
                Click(toggle.gameObject);
            });
        }

        /// <summary>
        /// Focuses the input field, sets its text (onValueChanged) and ends the edit (onEndEdit).
        /// A path with spaces is written in double quotes.
        /// </summary>
        private static void RunType(string rest)
        {
            string path;
            string text;
            if (rest.StartsWith("\"", StringComparison.Ordinal) && rest.IndexOf('"', 1) > 0)
            {
                int end = rest.IndexOf('"', 1);
                path = rest.Substring(1, end - 1);
                text = rest.Substring(end + 1).TrimStart();
            }
            else
            {
                int space = rest.IndexOf(' ');
                path = space < 0 ? rest : rest.Substring(0, space);
                text = space < 0 ? string.Empty : rest.Substring(space + 1);
            }
            text = Unquote(text);
            WithObject(path, go =>
            {
                InputField field = go.GetComponent<InputField>() ?? go.GetComponentInParent<InputField>() ?? go.GetComponentInChildren<InputField>();
                if (field == null)
                {
                    Console.WriteLine("no input field at " + PathOf(go));
                    return;
                }
                if (!field.IsActive() || !field.IsInteractable())
                {
                    Console.WriteLine(PathOf(field.gameObject) + " is not interactable");
                    return;
                }
                field.ActivateInputField();
                field.text = text;
                field.DeactivateInputField();
                if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == field.gameObject)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                }
            });
        }

        /// <summary>
        /// A one-finger drag by (DX, DY) screen pixels, spread over frames of at most 20 pixels.
        /// </summary>
        private static void RunDrag(List<string> words)
        {
            float dx;
            float dy;
            if (words.Count < 3 || !TryParse(words[words.Count - 2], out dx) || !TryParse(words[words.Count - 1], out dy))
            {
                Console.WriteLine("usage: drag PATH DX DY");
                return;
            }
            WithObject(Unquote(string.Join(" ", words.Take(words.Count - 2))), go =>
            {
                PointerEventData pointer = NewPointer(go);
                GameObject dragHandler = ExecuteEvents.GetEventHandler<IDragHandler>(go);
                GameObject beginHandler = dragHandler ?? ExecuteEvents.GetEventHandler<IBeginDragHandler>(go);
                if (beginHandler == null)
                {
                    Console.WriteLine("nothing handles a drag on " + PathOf(go));
                    return;
                }
                pointer.pointerPress = ExecuteEvents.ExecuteHierarchy(go, pointer, ExecuteEvents.pointerDownHandler);
                pointer.pointerDrag = beginHandler;
                ExecuteEvents.Execute(beginHandler, pointer, ExecuteEvents.initializePotentialDrag);
                Engine.Frame();

                int steps = Math.Max(1, Math.Min(30, (int)Math.Ceiling(Math.Max(Math.Abs(dx), Math.Abs(dy)) / 20f)));
                var step = new Vector2(dx / steps, dy / steps);
                pointer.dragging = true;
                pointer.eligibleForClick = false;
                pointer.delta = step;
                // Unity's input module sends beginDrag only after the pointer has moved at least
                // the event system's pixelDragThreshold from where it was pressed (when
                // useDragThreshold is set). Here beginDrag always goes out before the first move,
                // whatever the drag distance.
                ExecuteEvents.Execute(beginHandler, pointer, ExecuteEvents.beginDragHandler);
                for (int i = 0; i < steps; i++)
                {
                    pointer.delta = step;
                    // In Unity the position comes from the device each frame; here it advances by
                    // fixed steps from the object's projected position. With 1000 pixels
                    // requested, steps is capped at 30, so each frame moves about 33.3 pixels
                    // instead of at most 20.
                    pointer.position += step;
                    ExecuteEvents.Execute(beginHandler, pointer, ExecuteEvents.dragHandler);
                    Engine.Frame();
                }
                pointer.delta = Vector2.zero;
                if (pointer.pointerPress != null)
                {
                    ExecuteEvents.Execute(pointer.pointerPress, pointer, ExecuteEvents.pointerUpHandler);
                }
                ExecuteEvents.Execute(beginHandler, pointer, ExecuteEvents.endDragHandler);
                pointer.dragging = false;
            });
        }

        private static void RunScroll(List<string> words)
        {
            float delta;
            if (words.Count < 2 || !TryParse(words[words.Count - 1], out delta))
            {
                Console.WriteLine("usage: scroll PATH DELTA");
                return;
            }
            WithObject(Unquote(string.Join(" ", words.Take(words.Count - 1))), go =>
            {
                PointerEventData pointer = NewPointer(go);
                pointer.scrollDelta = new Vector2(0f, delta);
                if (ExecuteEvents.ExecuteHierarchy(go, pointer, ExecuteEvents.scrollHandler) == null)
                {
                    Console.WriteLine("nothing handles scrolling on " + PathOf(go));
                }
            });
        }

        private static bool TryParse(string text, out float value)
        {
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        private static string Unquote(string text)
        {
            text = text.Trim();
            if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
            {
                return text.Substring(1, text.Length - 2);
            }
            return text;
        }

        // ---- paths ----

        private sealed class Entry
        {
            public GameObject GameObject;
            public string[] Names;
            public string[] PlainNames;
        }

        /// <summary>
        /// The object's name, with "#n" when active siblings share it.
        /// </summary>
        private static string PathName(Transform transform)
        {
            string name = transform.name;
            IEnumerable<Transform> siblings;
            if (transform.parent != null)
            {
                siblings = transform.parent.Cast<Transform>();
            }
            else
            {
                siblings = Engine.RootObjects.Select(root => root.transform);
            }
            List<Transform> same = siblings.Where(s => s.gameObject.activeSelf && s.name == name).ToList();
            if (same.Count <= 1)
            {
                return name;
            }
            int index = same.IndexOf(transform);
            return index < 0 ? name : name + "#" + (index + 1);
        }

        private static List<Entry> ActiveEntries()
        {
            var entries = new List<Entry>();
            foreach (GameObject root in Engine.RootObjects)
            {
                if (root.activeSelf)
                {
                    Collect(root.transform, new string[0], new string[0], entries);
                }
            }
            return entries;
        }

        private static void Collect(Transform transform, string[] parentNames, string[] parentPlainNames, List<Entry> entries)
        {
            var entry = new Entry
            {
                GameObject = transform.gameObject,
                Names = parentNames.Concat(new[] { PathName(transform) }).ToArray(),
                PlainNames = parentPlainNames.Concat(new[] { transform.name }).ToArray()
            };
            entries.Add(entry);
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeSelf)
                {
                    Collect(child, entry.Names, entry.PlainNames, entries);
                }
            }
        }

        private static List<GameObject> FindAll(string path)
        {
            string[] wanted = (path ?? string.Empty).Trim().Trim('/').Split('/');
            if (wanted.Length == 0 || wanted.All(string.IsNullOrEmpty))
            {
                return new List<GameObject>();
            }
            List<Entry> entries = ActiveEntries();
            foreach (bool plain in new[] { false, true })
            {
                List<GameObject> exact = entries.Where(e => Matches(plain ? e.PlainNames : e.Names, wanted, true)).Select(e => e.GameObject).ToList();
                if (exact.Count > 0)
                {
                    return exact.Take(1).ToList();
                }
                List<GameObject> suffix = entries.Where(e => Matches(plain ? e.PlainNames : e.Names, wanted, false)).Select(e => e.GameObject).ToList();
                if (suffix.Count > 0)
                {
                    return suffix;
                }
            }
            return new List<GameObject>();
        }

        private static bool Matches(string[] names, string[] wanted, bool whole)
        {
            if (whole ? names.Length != wanted.Length : names.Length < wanted.Length)
            {
                return false;
            }
            int offset = names.Length - wanted.Length;
            for (int i = 0; i < wanted.Length; i++)
            {
                if (names[offset + i] != wanted[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The shortest path suffix that names only one active object, so `show` lines can be
        /// typed back as paths.
        /// </summary>
        private sealed class SuffixIndex
        {
            private readonly Dictionary<GameObject, string[]> _names = new Dictionary<GameObject, string[]>();
            private readonly Dictionary<string, int> _counts = new Dictionary<string, int>();

            public SuffixIndex(List<Entry> entries)
            {
                foreach (Entry entry in entries)
                {
                    _names[entry.GameObject] = entry.Names;
                    for (int length = 1; length <= entry.Names.Length; length++)
                    {
                        string key = Suffix(entry.Names, length);
                        int count;
                        _counts.TryGetValue(key, out count);
                        _counts[key] = count + 1;
                    }
                }
            }

            public string ShortPath(GameObject go)
            {
                string[] names;
                if (!_names.TryGetValue(go, out names))
                {
                    return PathOf(go);
                }
                for (int length = 1; length < names.Length; length++)
                {
                    string key = Suffix(names, length);
                    if (_counts[key] == 1)
                    {
                        return key;
                    }
                }
                return string.Join("/", names);
            }

            private static string Suffix(string[] names, int length)
            {
                return string.Join("/", names, names.Length - length, length);
            }
        }

        // ---- show ----

        private static bool IsControl(GameObject go)
        {
            return go.GetComponent<Button>() != null || go.GetComponent<Toggle>() != null || go.GetComponent<InputField>() != null;
        }

        private static void AppendUi(StringBuilder output, Transform transform, int depth, SuffixIndex suffixes, GameObject control)
        {
            GameObject go = transform.gameObject;
            if (!go.activeInHierarchy)
            {
                return;
            }
            int childDepth = depth;
            string line = null;
            if (IsControl(go))
            {
                line = DescribeControl(go);
                control = go;
            }
            else if (control == null)
            {
                string text = VisibleText(go);
                if (text.Length > 0)
                {
                    line = Quote(text);
                }
            }
            if (line != null)
            {
                output.Append(' ', depth * 2).Append(suffixes.ShortPath(go)).Append("  ").Append(line).AppendLine();
                childDepth = depth + 1;
            }
            foreach (Transform child in transform)
            {
                AppendUi(output, child, childDepth, suffixes, control);
            }
        }

        private static string DescribeControl(GameObject go)
        {
            var line = new StringBuilder();
            Selectable selectable;
            InputField field = go.GetComponent<InputField>();
            Toggle toggle = go.GetComponent<Toggle>();
            if (field != null)
            {
                selectable = field;
                line.Append("[input] ");
                if (field.text.Length > 0)
                {
                    line.Append(Quote(field.displayedText));
                }
                else
                {
                    Text placeholder = field.placeholder as Text;
                    line.Append("(empty").Append(placeholder != null && placeholder.text.Length > 0 ? ": " + Quote(placeholder.text) : string.Empty).Append(')');
                }
            }
            else if (toggle != null)
            {
                selectable = toggle;
                line.Append(toggle.isOn ? "[toggle on]" : "[toggle off]");
                AppendLabels(line, go);
            }
            else
            {
                selectable = go.GetComponent<Button>();
                line.Append("[button]");
                AppendLabels(line, go);
            }
            if (!selectable.IsInteractable() || !selectable.enabled)
            {
                line.Append(" (disabled)");
            }
            return line.ToString();
        }

        /// <summary>
        /// The texts shown inside a button or toggle (not those of controls nested in it).
        /// </summary>
        private static void AppendLabels(StringBuilder line, GameObject control)
        {
            var labels = new List<string>();
            CollectLabels(control.transform, control, labels);
            if (labels.Count > 0)
            {
                line.Append(' ').Append(string.Join(" | ", labels.Select(Quote)));
            }
        }

        private static void CollectLabels(Transform transform, GameObject control, List<string> labels)
        {
            if (!transform.gameObject.activeInHierarchy || transform.gameObject != control && IsControl(transform.gameObject))
            {
                return;
            }
            string text = VisibleText(transform.gameObject);
            if (text.Length > 0)
            {
                labels.Add(text);
            }
            foreach (Transform child in transform)
            {
                CollectLabels(child, control, labels);
            }
        }

        private static string VisibleText(GameObject go)
        {
            Text text = go.GetComponent<Text>();
            if (text == null || !text.enabled)
            {
                return string.Empty;
            }
            return text.displayedText.Trim();
        }

        private static string Quote(string text)
        {
            text = text.Replace("\r", string.Empty).Replace("\n", " / ");
            if (text.Length > MaxTextLength)
            {
                text = text.Substring(0, MaxTextLength) + "...";
            }
            return "\"" + text + "\"";
        }

        /// <summary>
        /// A 3D object and its active descendants that hold renderers or animations: name, local
        /// rotation and scale when not the identity, mesh, materials, clips.
        /// </summary>
        private static void Append3D(StringBuilder output, Transform transform, int depth)
        {
            if (!transform.gameObject.activeSelf || !HasVisuals(transform))
            {
                return;
            }
            var line = new StringBuilder();
            line.Append(' ', depth * 2).Append(PathName(transform));
            Vector3 euler = transform.localEulerAngles;
            if (euler.sqrMagnitude > 1e-6f)
            {
                line.Append(" rot ").Append(Format(euler));
            }
            Vector3 scale = transform.localScale;
            if ((scale - Vector3.one).sqrMagnitude > 1e-8f)
            {
                line.Append(" scale ").Append("(" + Format(scale.x) + ", " + Format(scale.y) + ", " + Format(scale.z) + ")");
            }
            Renderer renderer = transform.GetComponent<Renderer>();
            if (renderer != null)
            {
                MeshFilter filter = transform.GetComponent<MeshFilter>();
                if (filter != null && filter.sharedMesh != null)
                {
                    line.Append(" mesh ").Append(filter.sharedMesh.name);
                }
                Material[] materials = renderer.sharedMaterials;
                if (materials != null && materials.Length > 0)
                {
                    line.Append(" materials ").Append(string.Join(", ", materials.Where(m => m != null).Select(m => m.name)));
                }
                if (!renderer.enabled)
                {
                    line.Append(" (hidden)");
                }
            }
            Animation animation = transform.GetComponent<Animation>();
            if (animation != null)
            {
                List<string> clips = new List<string>();
                string playing = null;
                foreach (AnimationState state in animation)
                {
                    clips.Add(state.name);
                    if (animation.IsPlaying(state.name))
                    {
                        playing = state.name;
                    }
                }
                line.Append(" animations [").Append(string.Join(", ", clips)).Append(']');
                if (playing != null)
                {
                    line.Append(" playing ").Append(playing);
                }
            }
            output.AppendLine(line.ToString());
            foreach (Transform child in transform)
            {
                Append3D(output, child, depth + 1);
            }
        }

        private static bool HasVisuals(Transform transform)
        {
            if (transform.GetComponent<Renderer>() != null || transform.GetComponent<Animation>() != null)
            {
                return true;
            }
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeSelf && HasVisuals(child))
                {
                    return true;
                }
            }
            return false;
        }

        private static string Format(Vector3 value)
        {
            return "(" + Format(value.x) + ", " + Format(value.y) + ", " + Format(value.z) + ")";
        }

        /// <summary>
        /// One decimal; angles above 180 are written negative (350 as -10).
        /// </summary>
        private static string Format(float value)
        {
            double rounded = Math.Round(value > 180f ? value - 360f : value, 1);
            if (Math.Abs(rounded) < 0.05)
            {
                rounded = 0;
            }
            return rounded.ToString("0.#", CultureInfo.InvariantCulture);
        }
    }
}
