// The main scene as Unity's scene loading would give it: objects named as the code looks them up,
// serialized fields set as the loader sets them, and the scene's persistent event bindings.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class MainScene
{
    /// <summary>
    /// Both names map to the same builder, so loading either scene produces the same object tree.
    /// </summary>
    public static readonly string[] SceneNames = { "Windows Scene", "VideoHOP_Scene" };

    public static void Register()
    {
        foreach (string name in SceneNames)
            SceneManager.RegisterSceneBuilder(name, Build);
    }

    /// <summary>
    /// A fresh Parts instance is used on every call, so nothing built for an earlier load carries
    /// over.
    /// </summary>
    public static void Build() => new Parts().Build();

    /// <summary>
    /// DeclaredOnly limits each lookup to one type, which is why Set and Defaults walk BaseType
    /// themselves to reach inherited fields.
    /// </summary>
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    // What the loader does for one serialized field: private ones by reflection, enums from their names.
    public static void Set(object component, string field, object value)
    {
        // Searching from the concrete type upward means a field declared in a subclass is found
        // before a base field with the same name.
        for (Type t = component.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, All);
            if (f == null) continue;
            // A string given for an enum field is parsed by name, e.g. "Multiple" for an
            // AudioOutputMode field; a name the enum lacks makes Enum.Parse throw.
            if (value is string s && f.FieldType.IsEnum) value = Enum.Parse(f.FieldType, s);
            f.SetValue(component, value);
            return;
        }
        // Reached only when no type in the chain declares the field, so a misspelt name fails at
        // once instead of being ignored.
        throw new MissingFieldException(component.GetType().Name, field);
    }

    // Unity's serializer never leaves a serialized string, array, list, event or serializable class null.
    static void Defaults(object o, int depth = 0)
    {
        // The climb stops at the assembly that defines MonoBehaviour, or at object, so engine base
        // classes are never filled in.
        for (Type t = o.GetType(); t != null && t.Assembly != typeof(MonoBehaviour).Assembly && t != typeof(object); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(All))
            {
                // Static, NonSerialized, readonly and private fields without SerializeField are
                // skipped, and so is any field that already holds a value, which keeps
                // initializers and earlier assignments.
                if (f.IsStatic || f.IsNotSerialized || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.GetValue(o) != null) continue;
                Type ft = f.FieldType;
                object v = null;
                // For example, a null string becomes an empty string, a null int[] becomes int[0],
                // and a null List<T> becomes a new empty list.
                if (ft == typeof(string)) v = "";
                else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                else if (ft.IsClass && !ft.IsAbstract && ft.IsDefined(typeof(SerializableAttribute), false) && !typeof(UnityEngine.Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
                    && ft.GetConstructor(Type.EmptyTypes) != null && depth < 3)
                    Defaults(v = Activator.CreateInstance(ft), depth + 1);
                if (v != null) f.SetValue(o, v);
            }
    }

    /// <summary>
    /// RectTransform always comes first, so every object made here is a UI element; passing false
    /// to SetParent keeps its local layout values under the new parent.
    /// </summary>
    static GameObject Ui(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, new[] { typeof(RectTransform) }.Concat(components).ToArray());
        go.transform.SetParent(parent, false);
        // Null serialized fields are filled on every component, RectTransform included, before any
        // setup code touches them.
        foreach (Component c in go.GetComponents<Component>()) Defaults(c);
        return go;
    }

    static T Ui<T>(string name, Transform parent, params Type[] more) where T : Component =>
        Ui(name, parent, new[] { typeof(T) }.Concat(more).ToArray()).GetComponent<T>();

    /// <summary>
    /// Components added after creation get the same defaults as those created by Ui.
    /// </summary>
    static T Add<T>(GameObject go) where T : Component
    {
        T c = go.AddComponent<T>();
        Defaults(c);
        return c;
    }

    static GameObject Off(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    static RectTransform Rect(Component c) => (RectTransform)c.transform;
    static RectTransform Rect(GameObject go) => (RectTransform)go.transform;

    static RectTransform Size(Component c, float w, float h)
    {
        RectTransform rt = Rect(c);
        rt.sizeDelta = new Vector2(w, h);
        return rt;
    }

    /// <summary>
    /// Anchors at both corners with zero offsets make the rect exactly fill its parent at any size.
    /// </summary>
    static RectTransform Stretch(Component c)
    {
        RectTransform rt = Rect(c);
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        rt.offsetMin = rt.offsetMax = Vector2.zero;
        return rt;
    }

    static Text Label(string name, Transform parent, string text)
    {
        var t = Ui<Text>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>
    /// The Image is the target graphic; a null label leaves the button without a Text child, and
    /// the actions are added as runtime listeners in the order given.
    /// </summary>
    static Button Btn(string name, Transform parent, string label, params UnityAction[] onClick)
    {
        var b = Ui<Button>(name, parent, typeof(Image));
        b.targetGraphic = b.GetComponent<Image>();
        if (label != null) Label("Text", b.transform, label);
        foreach (UnityAction a in onClick) b.onClick.AddListener(a);
        return b;
    }

    /// <summary>
    /// isOn is set before the listener is attached, so the starting value never calls onChange.
    /// </summary>
    static Toggle Tog(string name, Transform parent, bool on, UnityAction<bool> onChange = null)
    {
        var t = Ui<Toggle>(name, parent, typeof(Image));
        t.isOn = on;
        if (onChange != null) t.onValueChanged.AddListener(onChange);
        return t;
    }

    /// <summary>
    /// The range is set before the value so it is clamped against the intended limits: 50 set first
    /// under the default 0 to 1 range would stay at 1 after maxValue became 100.
    /// </summary>
    static Slider Sld(string name, Transform parent, float min, float max, float value, UnityAction<float> onChange = null)
    {
        var s = Ui<Slider>(name, parent, typeof(Image));
        s.minValue = min;
        s.maxValue = max;
        s.value = value;
        if (onChange != null) s.onValueChanged.AddListener(onChange);
        return s;
    }

    static InputField Field(string name, Transform parent)
    {
        var f = Ui<InputField>(name, parent, typeof(Image));
        f.textComponent = Label("Text", f.transform, "");
        return f;
    }

    static Dropdown Drop(string name, Transform parent, params string[] options)
    {
        var d = Ui<Dropdown>(name, parent, typeof(Image));
        d.captionText = Label("Label", d.transform, "");
        // Options are appended after any the dropdown already holds, in the order given.
        d.AddOptions(options.Select(o => new Dropdown.OptionData(o)).ToList());
        return d;
    }

    static void Trigger(GameObject go, EventTriggerType id, UnityAction<BaseEventData> call)
    {
        // An existing EventTrigger is reused, so entries for several events share one component.
        EventTrigger trigger = go.GetComponent<EventTrigger>() ?? Add<EventTrigger>(go);
        var entry = new EventTrigger.Entry { eventID = id };
        entry.callback.AddListener(call);
        trigger.triggers.Add(entry);
    }

    // A listener that sets an object's activity, bound to that object so a template's copy acts on its own part.
    static UnityAction Show(GameObject go, bool on) =>
        (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), go, typeof(MainScene).GetMethod(on ? nameof(Activate) : nameof(Deactivate), BindingFlags.Static | BindingFlags.NonPublic));

    /// <summary>
    /// Both are private static and take the GameObject first, which lets Show bind them to an
    /// object; a change of name or signature breaks Show.
    /// </summary>
    static void Activate(GameObject go) => go.SetActive(true);
    static void Deactivate(GameObject go) => go.SetActive(false);

    // A persistent call with an object argument (target.method(argument)): copied with a template,
    // where an argument inside the template points at the copy's part.
    public class PersistentCall : MonoBehaviour
    {
        public UnityEngine.Object target;
        public string method;
        public UnityEngine.Object argument;

        /// <summary>
        /// The method is looked up by name with a single parameter of the argument's runtime type;
        /// a null argument, or no matching method, makes the call throw.
        /// </summary>
        public void Invoke() => target.GetType().GetMethod(method, new[] { argument.GetType() }).Invoke(target, new object[] { argument });

        /// <summary>
        /// The call is stored on a component of host, so copying host copies target, method and
        /// argument; the delegate returned is bound to this component.
        /// </summary>
        public static UnityAction On(GameObject host, UnityEngine.Object target, string method, UnityEngine.Object argument)
        {
            var call = host.AddComponent<PersistentCall>();
            call.target = target;
            call.method = method;
            call.argument = argument;
            return call.Invoke;
        }
    }
}
