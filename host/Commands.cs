// The typed commands: what a user does to the scene (clicks, typing, picks, drags, keys) and what they see (show).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Turns one line of text into simulated user input on the running scene and returns a line to
/// print, or null when there is nothing to report. Run wraps Execute, which splits off the verb,
/// resolves the target through Target and Find, and dispatches to the pointer, typing, value,
/// reflection-call, key and timing helpers. Pointer events are built fresh for each command and
/// sent through ExecuteEvents straight to the named object, with no raycast. Show renders an
/// object's visible state as one line, and SetValue reuses it for its reply. EngineLoop frames run
/// after every command and also inside key and drag.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Printed by help and appended to the unknown-command error. Execute matches the verbs in
    /// lowercase, and it also accepts help, which this text does not list.
    /// </summary>
    public const string Help =
        "click NAME | rightclick NAME | type NAME TEXT | set NAME VALUE | call TYPE.METHOD [ARG] | enter NAME | exit NAME | down NAME | up NAME | " +
        "scroll NAME DY | drag NAME X1 Y1 X2 Y2 [DROP-NAME] | key K | hold K | release K | wait SECONDS | show NAME | screen W H | quit";

    // Runs one command, then at least one frame.
    public static string Run(string line)
    {
        string output;
        try
        {
            // Trimmed here because a leading space would otherwise put the first space at index 0
            // and leave the verb empty, which Execute reports as an unknown command.
            output = Execute(line.Trim());
        }
        catch (Exception e)
        {
            // An exception in the program's handlers is logged, as the engine does, and the session goes on.
            output = null;
            try
            {
                // Reflection calls made by Call wrap the handler's exception in a
                // TargetInvocationException, so the inner exception is logged to show where the
                // program itself failed. The output stays null, so the command prints nothing
                // beyond the log.
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            }
            catch (Exception inLog)
            {
                // Only a failure of the logging itself reaches the caller as text, and that text
                // names both exception types.
                output = "error: " + inLog.GetType().Name + " while logging " + e.GetType().Name + ": " + inLog.Message;
            }
        }
        // The output has already been taken, so it describes the state straight after the command
        // and before this frame. Once Application.Quit has set QuitRequested, no further frame is
        // run.
        if (!EngineLoop.QuitRequested) EngineLoop.Frame();
        return output;
    }

    static string Execute(string line)
    {
        int space = line.IndexOf(' ');
        // The verb is the text before the first space, lowercased, and rest is everything after
        // that space, trimmed. For example, "Click  Play Button" gives the verb click and the rest
        // "Play Button".
        string verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        GameObject go;
        string arg;
        switch (verb)
        {
            case "click":
            case "rightclick":
                // Every pointer verb, type and set requires the target to be active in the
                // hierarchy. When Target fails it leaves the error text in arg, and that text is
                // returned as the output.
                if (!Target(rest, out go, out arg, true)) return arg;
                return Click(go, verb == "click" ? PointerEventData.InputButton.Left : PointerEventData.InputButton.Right);
            case "enter":
            case "exit":
            case "down":
            case "up":
                if (!Target(rest, out go, out arg, true)) return arg;
                // Each of these four sends a single event to the target, or up its parents until
                // one handles it, without the select step and the click that Click adds.
                PointerEventData data = Pointer(go);
                if (verb == "enter") ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerEnterHandler);
                if (verb == "exit") ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerExitHandler);
                if (verb == "down") ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
                if (verb == "up") ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
                return null;
            case "scroll":
                if (!Target(rest, out go, out arg, true)) return arg;
                PointerEventData scroll = Pointer(go);
                // Only the vertical delta is set. A non-number throws from Number, and Run logs
                // the exception.
                scroll.scrollDelta = new Vector2(0, Number(arg));
                ExecuteEvents.ExecuteHierarchy(go, scroll, ExecuteEvents.scrollHandler);
                return null;
            case "drag":
                if (!Target(rest, out go, out arg, true)) return arg;
                return Drag(go, arg);
            case "type":
                if (!Target(rest, out go, out arg, true)) return arg;
                return TypeText(go, Unquote(arg));
            case "set":
                if (!Target(rest, out go, out arg, true)) return arg;
                return SetValue(go, Unquote(arg));
            case "call":
                return Call(rest);
            case "key":
            case "hold":
            case "release":
                // Spaces are removed and case is ignored before parsing, so "left arrow" and
                // "LeftArrow" both name KeyCode.LeftArrow. An unknown name throws, and Run logs
                // it.
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), rest.Replace(" ", ""), true);
                // hold and key press the key, and release lets it go. key keeps the key down for
                // exactly one frame and then releases it, so the frame Run adds afterwards sees
                // the key up again.
                Input.SetKey(key, verb != "release");
                if (verb == "key")
                {
                    EngineLoop.Frame();
                    Input.SetKey(key, false);
                }
                return null;
            case "wait":
                // Seconds are parsed with the invariant culture, so the decimal point is always a
                // dot, as in "wait 0.5".
                EngineLoop.RunSeconds(Number(rest));
                return null;
            case "show":
                // show looks the object up directly rather than through Target. That lets inactive
                // objects be shown, and the whole rest is taken as one name, with quotes optional.
                go = Find(Unquote(rest));
                return go == null ? "error: no object named '" + rest + "'" : Show(go);
            case "screen":
                string[] size = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // Width and height must both be integers. A missing second number throws, and Run
                // logs the exception.
                Screen.SetSize(int.Parse(size[0]), int.Parse(size[1]));
                return null;
            case "quit":
                Application.Quit();
                // QuitRequested is read right after Application.Quit, so a quit that does not set
                // it is reported as text.
                return EngineLoop.QuitRequested ? null : "quit: the program kept running";
            case "help":
                return Help;
            default:
                return "error: unknown command '" + verb + "' (" + Help + ")";
        }
    }

    // --- finding objects: by name among all objects, inactive ones included; "Parent/Child" paths; "NAME#2" for the second match ---

    public static GameObject Find(string path)
    {
        GameObject found = null;
        // Each slash-separated part narrows the search. The first part is matched among all
        // objects, and each later part among the descendants, at any depth, of the object the
        // previous part found.
        foreach (string part in path.Split('/'))
        {
            string name = part.Trim();
            // Without a suffix the first match is taken. The # must not be the first character and
            // the suffix must parse as an integer; otherwise the whole part, # included, is used
            // as the name.
            int index = 1;
            int hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int n))
            {
                index = n;
                name = name.Substring(0, hash);
            }
            // Skip(1) drops the previous match itself, so "Panel/Panel" finds a descendant named
            // Panel rather than the same object again.
            IEnumerable<GameObject> scope = found == null ? AllObjects() : Tree(found).Skip(1);
            // Matches are counted in Tree's depth-first order. For example, "List/Item#2" is the
            // second object named Item under the first List. A suffix of 0 or less makes Skip skip
            // nothing, so it acts like #1.
            found = scope.Where(g => g.name == name).Skip(index - 1).FirstOrDefault();
            // A part with no match ends the search at once with null, whatever parts follow it.
            if (found == null) return null;
        }
        return found;
    }

    /// <summary>
    /// Every transform found yields its root, duplicates are removed, and each root's whole tree is
    /// walked. Tree follows the transform hierarchy regardless of active state, so inactive
    /// children under those roots are reached too.
    /// </summary>
    static IEnumerable<GameObject> AllObjects() =>
        Object.FindObjectsOfType<Transform>().Select(t => t.root).Distinct().SelectMany(r => Tree(r.gameObject));

    /// <summary>
    /// Yields the object itself, then each child's subtree in sibling order, so parents always come
    /// before their children. Find's #N indices depend on this order.
    /// </summary>
    static IEnumerable<GameObject> Tree(GameObject go)
    {
        yield return go;
        foreach (Transform child in go.transform)
            foreach (GameObject g in Tree(child.gameObject))
                yield return g;
    }

    // The longest leading words that name an object (or a quoted name); the rest is the argument.
    static bool Target(string rest, out GameObject go, out string arg, bool mustBeActive)
    {
        go = null;
        arg = "";
        if (rest.StartsWith("\""))
        {
            // After a leading quote, the text up to the next quote is the name. If there is no
            // closing quote, go stays null and the error below is returned.
            int end = rest.IndexOf('"', 1);
            if (end > 0)
            {
                go = Find(rest.Substring(1, end - 1));
                arg = rest.Substring(end + 1).Trim();
            }
        }
        else
        {
            string[] words = rest.Split(' ');
            // Tries the longest run of leading words first, then drops one word at a time until an
            // object is found. For "Name Input hello world" it tries all four words, then three,
            // then "Name Input", which leaves "hello world" as the argument. An object whose name
            // also takes the first argument word therefore wins over the shorter name.
            for (int k = words.Length; k > 0 && go == null; k--)
            {
                go = Find(string.Join(" ", words.Take(k)));
                arg = string.Join(" ", words.Skip(k));
            }
        }
        if (go == null)
        {
            // The error quotes the whole rest, argument included, because the name could not be
            // separated from it.
            arg = "error: no object named '" + rest + "'";
            return false;
        }
        // A missing object is reported before an inactive one. mustBeActive is true at every call
        // site in this class.
        if (mustBeActive && !go.activeInHierarchy)
        {
            arg = "error: '" + go.name + "' is not shown (inactive)";
            return false;
        }
        return true;
    }

    /// <summary>
    /// Strips only a matching pair of outer quotes. A lone quote, or quotes inside the text, are
    /// left as typed.
    /// </summary>
    static string Unquote(string s) => s.Length >= 2 && s.StartsWith("\"") && s.EndsWith("\"") ? s.Substring(1, s.Length - 2) : s;

    /// <summary>
    /// The invariant culture keeps the decimal point a dot. Bad text throws FormatException, which
    /// Run logs.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    // --- pointer events, as the event system sends them for the object under the pointer ---

    static PointerEventData Pointer(GameObject go, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
    {
        // The event belongs to the current EventSystem and names the target as both the entered
        // object and the raycast hit, so handlers act on it without any raycast. Its position is
        // the current mouse position, not the object's place on screen.
        return new PointerEventData(EventSystem.current)
        {
            button = button,
            pointerEnter = go,
            pointerCurrentRaycast = new RaycastResult { gameObject = go },
            position = Input.mousePosition,
        };
    }

    static string Click(GameObject go, PointerEventData.InputButton button)
    {
        // The target is selected first, as a real press would select it, so handlers that depend
        // on the selection see it during the events below.
        if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(go);
        PointerEventData data = Pointer(go, button);
        // Down, up and then click are sent to the target or its nearest handling parent. This is
        // the same sequence a press and release over one object produces.
        ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerClickHandler);
        Selectable s = go.GetComponent<Selectable>();
        // The note is returned after the events were sent, so the handlers on the object and its
        // parents have already run.
        return s != null && !s.IsInteractable() ? go.name + ": not interactable" : null;
    }

    // Press at the first point, move to the second, release there (over DROP-NAME when given).
    static string Drag(GameObject go, string arg)
    {
        // The split yields at most five words, and the fifth keeps any remaining spaces. For
        // example, "0 0 100 50 Drop Zone" gives the drop name "Drop Zone".
        string[] words = arg.Split(new[] { ' ' }, 5, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length < 4) return "error: drag NAME X1 Y1 X2 Y2 [DROP-NAME]";
        var from = new Vector2(Number(words[0]), Number(words[1]));
        var to = new Vector2(Number(words[2]), Number(words[3]));
        // With no fifth word, the drop goes to the dragged object itself.
        GameObject drop = go;
        if (words.Length == 5 && (drop = Find(Unquote(words[4]))) == null) return "error: no object named '" + words[4] + "'";

        // The mouse is moved before Pointer is called, so the new event reads the first point as
        // its position.
        Input.SetMousePosition(from);
        PointerEventData data = Pointer(go);
        ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
        // The drag receiver is the nearest object up the hierarchy that has a drag handler;
        // failing that, one that has only a begin-drag handler.
        data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go) ?? ExecuteEvents.GetEventHandler<IBeginDragHandler>(go);
        ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);
        data.dragging = true;
        ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
        // A frame after the press and another after the move let the program's updates run with
        // the pointer at each point.
        EngineLoop.Frame();

        Input.SetMousePosition(to);
        // Only the position changes here; the event's delta is never set.
        data.position = to;
        ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
        EngineLoop.Frame();

        // The release happens over the drop target, which becomes the entered and hit object
        // before up, drop and end are sent. Up still goes to the pressed object, as the event
        // system sends it.
        data.pointerEnter = drop;
        data.pointerCurrentRaycast = new RaycastResult { gameObject = drop };
        ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.ExecuteHierarchy(drop, data, ExecuteEvents.dropHandler);
        ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
        data.dragging = false;
        // The drop and end events are sent either way. This note only reports that no drag handler
        // was found.
        return data.pointerDrag == null ? go.name + ": nothing here handles a drag" : null;
    }

    // --- typing and picking ---

    // Types the text key by key into a selected field (so the field's change handlers see each key), then ends the edit.
    static string TypeText(GameObject go, string text)
    {
        InputField field = go.GetComponent<InputField>();
        if (field == null) return "error: '" + go.name + "' is not an input field";
        // A field that is not interactable is neither selected nor typed into.
        if (!field.IsInteractable()) return go.name + ": not interactable";
        if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(go);
        // The field is cleared first, so typing always replaces its content rather than adding to
        // it.
        field.text = "";
        // Keys stop reaching the field once it is made not interactable while typed into (as the engine deselects it).
        foreach (char c in text) if (field.IsInteractable()) field.text = field.text + c;
        // onEndEdit receives the final text even when typing stopped early. The reply shows what
        // the field now holds, so keys that were skipped show up as a shorter text.
        field.onEndEdit.Invoke(field.text);
        return go.name + " = \"" + field.text + "\"";
    }

    static string SetValue(GameObject go, string value)
    {
        Slider slider = go.GetComponent<Slider>();
        Dropdown dropdown = go.GetComponent<Dropdown>();
        Toggle toggle = go.GetComponent<Toggle>();
        Scrollbar scrollbar = go.GetComponent<Scrollbar>();
        InputField field = go.GetComponent<InputField>();
        Selectable s = go.GetComponent<Selectable>();
        // The interactable check covers any Selectable on the object and runs before any value is
        // touched.
        if (s != null && !s.IsInteractable()) return go.name + ": not interactable";
        // Only the first matching kind is set, in the order slider, scrollbar, toggle, input
        // field, dropdown. Setting a value through its property fires the control's change event.
        // The input field's text is set whole, without the per-key changes or the end edit that
        // type sends. bool.Parse accepts true or false in any case; other text throws and is
        // logged.
        if (slider != null) slider.value = Number(value);
        else if (scrollbar != null) scrollbar.value = Number(value);
        else if (toggle != null) toggle.isOn = bool.Parse(value);
        else if (field != null) field.text = value;
        else if (dropdown != null)
        {
            // A number is taken as an option index, and any other text is matched against the
            // option texts ignoring case. With options Low and High, "high" gives 1, while "2"
            // fails the range check below.
            int index = int.TryParse(value, out int i) ? i : dropdown.options.FindIndex(o => string.Equals(o.text, value, StringComparison.OrdinalIgnoreCase));
            if (index < 0 || index >= dropdown.options.Count) return "error: '" + go.name + "' has no option '" + value + "'";
            dropdown.value = index;
        }
        else return "error: '" + go.name + "' has no value to set";
        // The reply is the object's Show line, so the caller sees the value as the control now
        // holds it.
        return Show(go);
    }

    // --- calling a public method, as a scene's event binding calls it ---

    // Besides the program's own classes, `call` reaches these stand-in members (the README names them).
    static readonly string[] StandInMembers = { "FileBrowser.Submit", "GUI.LastLabel", "Cursor.visible" };

    // Members that write the registration or turn the watermark off: only the licence server's answer does that.
    static readonly string[] Refused = { "ProductRegistrationHandler.RemoveWatermark", "WatermarkController.ToggleEnabled" };

    /// <summary>
    /// Resolves TYPE.METHOD by reflection and invokes it with at most one text argument, converted
    /// to the parameter's type. The type comes from the program's own assembly, or from any loaded
    /// assembly when the type-and-member pair is listed in StandInMembers. Refused pairs stop
    /// before any member lookup. Overloads are tried in Rank order, and the first whose argument
    /// converts is invoked, either statically or on the first matching component in the scene.
    /// </summary>
    static string Call(string rest)
    {
        int space = rest.IndexOf(' ');
        string target = space < 0 ? rest : rest.Substring(0, space);
        // Everything after the first space is the argument, unquoted, so it may contain spaces. No
        // space means a call without an argument.
        string arg = space < 0 ? null : Unquote(rest.Substring(space + 1).Trim());
        // The last dot splits the type from the member, so a full name such as NS.Type.Method
        // keeps NS.Type as the type name.
        int dot = target.LastIndexOf('.');
        if (dot < 0) return "error: call TYPE.METHOD [ARG]";
        string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
        Assembly program = typeof(ProductRegistrationHandler).Assembly;
        // Only non-dynamic assemblies are searched, and SafeTypes keeps the types that loaded.
        // Either the simple or the full name matches, and the first hit in assembly order wins
        // when names repeat.
        Type type = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => SafeTypes(a))
            .FirstOrDefault(t => (t.Name == typeName || t.FullName == typeName) && (t.Assembly == program || StandInMembers.Contains(t.Name + "." + methodName)));
        if (type == null) return "error: no type '" + typeName + "' in the program";
        // The check uses type.Name, so naming the type by its full name is refused the same way.
        if (Refused.Contains(type.Name + "." + methodName)) return "error: " + typeName + "." + methodName + " is refused: only the licence server registers the device";
        // For the program's own types, only members declared in the program's assembly count,
        // which leaves out public members inherited from engine base classes. For types from other
        // assemblies, every public member counts.
        bool Reached(MemberInfo m) => m.DeclaringType.Assembly == program || type.Assembly != program;
        // A method qualifies when it has no more required parameters than arguments given and,
        // when an argument is given, at least one parameter. So with no argument, only methods
        // whose parameters are all optional fit. Property accessors have special names and are
        // left out.
        var methods = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
            .Where(m => m.Name == methodName && !m.IsSpecialName && Reached(m) && m.GetParameters().Count(p => !p.IsOptional) <= (arg == null ? 0 : 1) && m.GetParameters().Length >= (arg == null ? 0 : 1)).ToList();
        // With no argument, a public property of that name is read through its getter, but only
        // when no method fits.
        PropertyInfo property = arg == null ? type.GetProperty(methodName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static) : null;
        if (property != null && !Reached(property)) property = null;
        if (methods.Count == 0 && property != null && property.GetMethod != null) methods.Add(property.GetMethod);
        if (methods.Count == 0) return "error: " + typeName + " has no public method " + methodName + (arg == null ? "()" : "(one argument)");
        object instance = null;
        // An instance is needed only when some candidate is an instance method. Components on
        // active objects come first, and the stable sort keeps scene order among equals. If static
        // candidates exist, the call goes on even when no instance is found.
        if (methods.Any(m => !m.IsStatic))
        {
            instance = AllObjects().SelectMany(g => g.GetComponents(type)).OrderBy(c => c.gameObject.activeInHierarchy ? 0 : 1).FirstOrDefault();
            if (instance == null && methods.All(m => !m.IsStatic)) return "error: no " + typeName + " in the scene";
        }
        foreach (MethodInfo m in methods.OrderBy(m => Rank(m, arg)))
        {
            ParameterInfo[] ps = m.GetParameters();
            // Optional parameters get their default values and required ones get null. The given
            // argument then replaces the first parameter.
            object[] args = ps.Select(p => p.HasDefaultValue ? p.DefaultValue : null).ToArray();
            // A failed conversion, or an instance method with no instance, moves on to the next
            // overload instead of stopping.
            if (arg != null && !Convert(arg, ps[0].ParameterType, out args[0])) continue;
            if (!m.IsStatic && instance == null) continue;
            // Exceptions thrown by the method arrive wrapped in TargetInvocationException, and Run
            // unwraps them when it logs them.
            object result = m.Invoke(m.IsStatic ? null : instance, args);
            // Void methods print nothing. Others print TYPE.METHOD = and the Describe text of the
            // result, as in Foo.Count = 3.
            return m.ReturnType == typeof(void) ? null : typeName + "." + methodName + " = " + Describe(result);
        }
        // Reached only when every candidate was skipped, because either its argument did not
        // convert or it needed an instance that was missing.
        return "error: '" + arg + "' does not fit " + typeName + "." + methodName;
    }

    static IEnumerable<Type> SafeTypes(Assembly a)
    {
        // A type that fails to load makes GetTypes throw for the whole assembly. The exception
        // still lists the types that did load, with null in place of the rest, and those nulls are
        // filtered out.
        try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
    }

    // Number-like arguments try number parameters first, other text tries strings first.
    static int Rank(MethodInfo m, string arg)
    {
        // All overloads rank 0 when there is no argument or no parameter, so they keep the order
        // in which they were found.
        if (arg == null || m.GetParameters().Length == 0) return 0;
        Type t = m.GetParameters()[0].ParameterType;
        // For "3", an int or float parameter ranks 1 and a string parameter 2, so the number
        // overload runs first. For "abc", the string overload ranks 0 and goes first.
        bool numeric = double.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out _);
        return t == typeof(string) ? (numeric ? 2 : 0) : 1;
    }

    static bool Convert(string s, Type t, out object value)
    {
        value = null;
        try
        {
            // Only string, bool and primitive number types convert. Any other parameter type
            // leaves value null, so that overload is skipped.
            if (t == typeof(string)) value = s;
            else if (t == typeof(bool)) value = bool.Parse(s);
            else if (t.IsPrimitive) value = System.Convert.ChangeType(double.Parse(s, CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
            // Numbers go through double first, so "3.7" becomes 4 for an int parameter, because
            // Convert rounds to the nearest value with ties to even. A value out of the target's
            // range throws OverflowException, which is caught below.
            return value != null;
        }
        catch (FormatException)
        {
            return false;
        }
        catch (OverflowException)
        {
            return false;
        }
    }

    static string Describe(object o)
    {
        if (o == null) return "null";
        // Strings are checked before IEnumerable because a string is itself a sequence of
        // characters and would otherwise print as a list of them.
        if (o is string s) return "\"" + s + "\"";
        // Collections print their items recursively, so an int array holding 1 and 2 prints as [1,
        // 2].
        if (o is System.Collections.IEnumerable e) return "[" + string.Join(", ", e.Cast<object>().Select(Describe)) + "]";
        // The invariant culture makes 1.5f print as 1.5 whatever the machine's culture is.
        return System.Convert.ToString(o, CultureInfo.InvariantCulture);
    }

    // --- what a user sees of an object ---

    public static string Show(GameObject go)
    {
        // The first part is the visibility: active, inactive only because a parent is, or inactive
        // itself.
        var parts = new List<string> { go.activeInHierarchy ? "active" : go.activeSelf ? "inactive (hidden by a parent)" : "inactive" };
        InputField field = go.GetComponent<InputField>();
        Text text = go.GetComponent<Text>();
        // An input field's text wins over a Text on the same object. A selectable with neither
        // reports the first Text under it, inactive ones included, as its label.
        if (field != null) parts.Add("text=" + Quote(field.text));
        else if (text != null) parts.Add("text=" + Quote(text.text));
        else if (go.GetComponent<Selectable>() != null && go.GetComponentInChildren<Text>(true) is Text label) parts.Add("label=" + Quote(label.text));
        if (go.GetComponent<Slider>() is Slider slider) parts.Add(F("value={0} (min {1}, max {2})", slider.value, slider.minValue, slider.maxValue));
        if (go.GetComponent<Scrollbar>() is Scrollbar bar) parts.Add(F("value={0}", bar.value));
        if (go.GetComponent<Toggle>() is Toggle toggle) parts.Add("value=" + toggle.isOn);
        // The selected option's text is added only when the index lies inside the option list.
        if (go.GetComponent<Dropdown>() is Dropdown dropdown)
            parts.Add("value=" + dropdown.value + (dropdown.value >= 0 && dropdown.value < dropdown.options.Count ? " " + Quote(dropdown.options[dropdown.value].text) : "")
                + " options=[" + string.Join(", ", dropdown.options.Select(o => o.text)) + "]");
        if (go.GetComponent<Selectable>() is Selectable selectable) parts.Add("interactable=" + selectable.interactable);
        if (go.GetComponent<Graphic>() is Graphic graphic)
        {
            Color c = graphic.color;
            // The colour channels are rounded by F. A disabled Graphic is still reported, marked
            // as not drawn.
            parts.Add(F("colour=({0}, {1}, {2}, {3})", c.r, c.g, c.b, c.a) + (graphic.enabled ? "" : " (not drawn)"));
        }
        // fillCenter is mentioned only when it is off.
        if (go.GetComponent<Image>() is Image image && !image.fillCenter) parts.Add("fillCenter=False");
        if (go.GetComponent<RawImage>() is RawImage raw) parts.Add("texture=" + (raw.texture == null ? "none" : raw.texture is WebCamTexture rawCam ? "webcam " + Quote(rawCam.deviceName) + " playing=" + rawCam.isPlaying : raw.texture.name));
        if (go.GetComponent<RenderHeads.Media.AVProVideo.DisplayUGUI>() is RenderHeads.Media.AVProVideo.DisplayUGUI display && display._defaultTexture is Texture shown)
            parts.Add("texture=" + Quote(shown.name) + (shown is WebCamTexture cam ? " webcam=" + Quote(cam.deviceName) + " playing=" + cam.isPlaying : ""));
        if (go.GetComponent<CanvasGroup>() is CanvasGroup group) parts.Add(F("alpha={0}", group.alpha));
        // Anchored position and size are always shown. When the anchors differ the element
        // stretches, so its offsets and the resulting rect size are added. A pivot other than the
        // centre is added as well.
        if (go.transform is RectTransform rt) parts.Add(F("rect=({0}, {1}) size=({2}, {3})", rt.anchoredPosition.x, rt.anchoredPosition.y, rt.sizeDelta.x, rt.sizeDelta.y)
            + (rt.anchorMin == rt.anchorMax ? "" : F(" offsetMin=({0}, {1}) offsetMax=({2}, {3}) stretched to ({4}, {5})", rt.offsetMin.x, rt.offsetMin.y, rt.offsetMax.x, rt.offsetMax.y, rt.rect.width, rt.rect.height))
            + (rt.pivot == new Vector2(0.5f, 0.5f) ? "" : F(" pivot=({0}, {1})", rt.pivot.x, rt.pivot.y)));
        // Scale and rotation appear only when they differ from one and from zero.
        if (go.transform.localScale != Vector3.one) parts.Add(F("scale=({0}, {1}, {2})", go.transform.localScale.x, go.transform.localScale.y, go.transform.localScale.z));
        Vector3 euler = go.transform.localRotation.eulerAngles;
        if (euler != Vector3.zero) parts.Add(F("rotation=({0}, {1}, {2})", euler.x, euler.y, euler.z));
        if (go.GetComponent<RenderHeads.Media.AVProVideo.MediaPlayer>() is RenderHeads.Media.AVProVideo.MediaPlayer player)
            parts.Add(F("media={0} time={1} duration={2} playing={3} volume={4} rate={5}", Quote(player.m_VideoPath), player.Control.GetCurrentTimeMs(),
                player.Info.GetDurationMs(), player.Control.IsPlaying(), player.Control.GetVolume(), player.Control.GetPlaybackRate()));
        // Animator parameters are listed only when there are any.
        if (go.GetComponent<Animator>() is Animator animator && animator.Parameters.Count > 0)
            parts.Add("animator: " + string.Join(" ", animator.Parameters.Select(p => p.Key + "=" + p.Value)));
        // Disabled behaviours are named by type, so a component the program switched off shows up
        // even though its object is active.
        var off = go.GetComponents<Behaviour>().Where(b => !b.enabled).Select(b => b.GetType().Name).ToList();
        if (off.Count > 0) parts.Add("disabled: " + string.Join(", ", off));
        // The parts are joined with two spaces into one line headed by the object's name.
        return go.name + ": " + string.Join("  ", parts);
    }

    /// <summary>
    /// Null text shows as empty quotes and newlines are escaped, so the reply always stays on one
    /// line.
    /// </summary>
    static string Quote(string s) => "\"" + (s ?? "").Replace("\n", "\\n") + "\"";

    /// <summary>
    /// Every float argument is rounded to three decimals and formatted with the invariant culture,
    /// so 0.33333f prints as 0.333 and 1f prints as 1.
    /// </summary>
    static string F(string format, params object[] args) => string.Format(CultureInfo.InvariantCulture, format, args.Select(a => a is float f ? Math.Round(f, 3) : a).ToArray());
}
