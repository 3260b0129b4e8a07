using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>What a command gave back: its output, how many frames the commands after it wait, and whether the program ends.</summary>
public sealed class CommandResult
{
    public string Output = "";
    public int HoldFrames;
    public bool Quit;
}

/// <summary>
/// The typed commands of the start, applied between frames. Run frames with
/// Commands.Frame() rather than Engine.Frame(): a drag feeds the IMGUI mouse over the next frames.
/// </summary>
public static class Commands
{
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    static readonly List<(int frame, Action action)> scheduled = new List<(int, Action)>();

    /// <summary>Input steps of earlier commands that are due now, then one frame of the engine.</summary>
    public static void Frame()
    {
        foreach (var step in scheduled.Where(s => s.frame <= Time.frameCount).ToList())
        {
            scheduled.Remove(step);
            step.action();
        }
        Engine.Frame();
    }

    /// <summary>Applies one command line now; errors come back as "error: ..." output.</summary>
    public static CommandResult Apply(string line)
    {
        var result = new CommandResult();
        line = (line ?? "").Trim();
        if (line.Length == 0 || line.StartsWith("#")) return result;
        int space = line.IndexOf(' ');
        string verb = (space < 0 ? line : line[..space]).ToLowerInvariant();
        string rest = space < 0 ? "" : line[(space + 1)..].Trim();
        try
        {
            result.Output = Run(verb, rest, result);
        }
        catch (Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            result.Output = "error: " + e.Message;
        }
        return result;
    }

    static string Run(string verb, string rest, CommandResult result)
    {
        switch (verb)
        {
            case "frames":
                result.HoldFrames = int.Parse(rest, CultureInfo.InvariantCulture);
                return "";
            case "wait":
                result.HoldFrames = (int)Math.Ceiling(float.Parse(rest, CultureInfo.InvariantCulture) / Time.FrameTime - 1e-4);
                return "";
            case "quit":
                result.Quit = true;
                return "";
            case "key":
                Input.Press(Key(rest));
                return "";
            case "hold":
                Input.Hold(Key(rest));
                return "";
            case "release":
                Input.Release(Key(rest));
                return "";
            case "type":
                return Type(rest);
            case "submit":
                return Submit(rest);
            case "click":
                return Click(rest, PointerEventData.InputButton.Left);
            case "rclick":
                return Click(rest, PointerEventData.InputButton.Right);
            case "drag":
                return Drag(Numbers(rest, 4), result);
            case "scroll":
                {
                    var n = Numbers(rest, 3);
                    Events().PointerScroll(new Vector2(n[0], n[1]), n[2]);
                    Input.Scroll(n[2]);
                    return "";
                }
            case "worldclick":
                return WorldClick(rest);
            case "focus":
                Engine.SendFocus(Bool(rest));
                return "";
            case "call":
                return Call(rest);
            case "set":
                return Set(rest);
            case "get":
                return Get(rest);
            case "show":
                return Show();
            default:
                throw new ArgumentException($"unknown command '{verb}'");
        }
    }

    // ---------------------------------------------------------------- input

    static readonly Dictionary<string, KeyCode> keyNames = new Dictionary<string, KeyCode>(StringComparer.OrdinalIgnoreCase)
    {
        ["enter"] = KeyCode.Return, ["esc"] = KeyCode.Escape, ["shift"] = KeyCode.LeftShift, ["ctrl"] = KeyCode.LeftControl,
        ["alt"] = KeyCode.LeftAlt, ["up"] = KeyCode.UpArrow, ["down"] = KeyCode.DownArrow, ["left"] = KeyCode.LeftArrow,
        ["right"] = KeyCode.RightArrow, ["pgdn"] = KeyCode.PageDown, ["pgup"] = KeyCode.PageUp,
    };

    static KeyCode Key(string name)
    {
        name = name.Trim();
        if (keyNames.TryGetValue(name, out var k)) return k;
        if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
        if (Enum.TryParse(name, true, out k) && Enum.IsDefined(typeof(KeyCode), k)) return k;
        throw new ArgumentException($"unknown key '{name}'");
    }

    static EventSystem Events()
        => EventSystem.current != null ? EventSystem.current : throw new InvalidOperationException("the scene has no EventSystem");

    static string Type(string rest)
    {
        var go = Resolve(rest, out string text, true);
        var field = Field(go);
        if (field is TMP_InputField tmp) tmp.text = Unquote(text);
        else ((InputField)field).text = Unquote(text);
        return "";
    }

    static Selectable Field(GameObject go)
        => (Selectable)go.GetComponent<TMP_InputField>() ?? go.GetComponent<InputField>()
           ?? (Selectable)go.GetComponentInParent<TMP_InputField>() ?? go.GetComponentInParent<InputField>()
           ?? throw new ArgumentException($"{Engine.PathOf(go)} is no input field");

    static string Submit(string rest)
    {
        var field = Field(Resolve(rest, out _, true));
        Events().SetSelectedGameObject(field.gameObject);
        Input.Press(KeyCode.Return);
        return "";
    }

    static string Click(string rest, PointerEventData.InputButton button)
    {
        var n = TryNumbers(rest);
        if (n != null && n.Length == 2)
        {
            Events().PointerClick(new Vector2(n[0], n[1]), button);
            return "";
        }
        var go = Resolve(rest, out string extra, false);
        if (extra.Length > 0) go = null;
        if (go == null)
        {
            if (button == PointerEventData.InputButton.Left && GUI.Shown.Contains(Unquote(rest)))
            {
                GUI.ClickButton(Unquote(rest));
                return "";
            }
            throw new ArgumentException($"no object or IMGUI button '{rest}'");
        }
        if (!(go.transform is RectTransform rt)) throw new ArgumentException($"{Engine.PathOf(go)} is no UI object (worldclick clicks world objects)");
        var r = ScreenRect(rt);
        Events().PointerClick(r.center, button);
        return "";
    }

    static UnityEngine.Rect ScreenRect(RectTransform rt)
    {
        var c = new Vector3[4];
        rt.GetWorldCorners(c);
        return UnityEngine.Rect.MinMaxRect(c.Min(v => v.x), c.Min(v => v.y), c.Max(v => v.x), c.Max(v => v.y));
    }

    /// <summary>
    /// The UI drag runs at once; the IMGUI mouse goes down at the start point in the next frame,
    /// moves to the end point in the frame after and goes up in the third.
    /// </summary>
    static string Drag(float[] n, CommandResult result)
    {
        Vector2 from = new Vector2(n[0], n[1]), to = new Vector2(n[2], n[3]);
        Events().PointerDrag(from, to);
        Input.mousePosition = from;
        Input.Hold(KeyCode.Mouse0);
        int frame = Time.frameCount;
        scheduled.Add((frame + 1, () => Input.mousePosition = to));
        scheduled.Add((frame + 2, () => Input.Release(KeyCode.Mouse0)));
        result.HoldFrames = 3;
        return "";
    }

    /// <summary>The object at that path or of that name, preferring active ones that answer OnMouseDown.</summary>
    static string WorldClick(string rest)
    {
        rest = Unquote(rest.Trim());
        var byPath = Engine.FindPath(rest);
        var go = Engine.Roots.SelectMany(r => r.GetComponentsInChildren<Transform>(true)).Select(t => t.gameObject)
                     .Where(g => g == byPath || (!(g.transform is RectTransform) && g.name == rest))
                     .OrderBy(g => g.GetComponents<Component>().Any(Clickable) ? 0 : 1).ThenBy(g => g.activeInHierarchy ? 0 : 1)
                     .FirstOrDefault()
                 ?? throw new ArgumentException($"no world object '{rest}'");
        foreach (var c in go.GetComponents<Component>().Where(c => !(c is Transform)))
            Engine.Send(c, "OnMouseDown");
        return "";
    }

    static bool Clickable(Component c)
    {
        for (var t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            if (t.GetMethod("OnMouseDown", Members | BindingFlags.DeclaredOnly) != null) return true;
        return false;
    }

    // ---------------------------------------------------------------- reflection

    static string Call(string rest)
    {
        var go = Resolve(rest, out string after, true);
        var (target, name) = Member(go, ref after);
        var args = Tokens(after);
        var methods = new List<MethodInfo>();
        for (var t = target.GetType(); t != null; t = t.BaseType)
            methods.AddRange(t.GetMethods(Members | BindingFlags.Static | BindingFlags.DeclaredOnly).Where(m => m.Name == name));
        if (methods.Count == 0) throw new MissingMethodException(target.GetType().Name, name);
        foreach (var m in methods.OrderBy(m => Math.Abs(m.GetParameters().Length - args.Count)))
        {
            var values = Arguments(m.GetParameters(), args, after);
            if (values == null) continue;
            object r = m.Invoke(m.IsStatic ? null : target, values);
            return m.ReturnType == typeof(void) ? "" : "=> " + Format(r);
        }
        throw new ArgumentException($"no {name} takes the arguments '{after}'");
    }

    static object[] Arguments(ParameterInfo[] ps, List<string> args, string raw)
    {
        var values = new object[ps.Length];
        try
        {
            for (int i = 0; i < ps.Length; i++)
            {
                if (i == ps.Length - 1 && ps[i].ParameterType == typeof(string) && args.Count > ps.Length)
                    values[i] = Unquote(string.Join(" ", args.Skip(i)));
                else if (i < args.Count) values[i] = Convert(args[i], ps[i].ParameterType);
                else if (ps[i].HasDefaultValue) values[i] = ps[i].DefaultValue;
                else return null;
            }
            return args.Count > ps.Length && !(ps.Length > 0 && ps[^1].ParameterType == typeof(string)) ? null : values;
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException || e is OverflowException)
        {
            return null;
        }
    }

    static string Set(string rest)
    {
        var go = Resolve(rest, out string after, true);
        var (target, name) = Member(go, ref after);
        string[] chain = name.Split('.');
        for (int i = 0; i < chain.Length - 1; i++) target = Read(target, chain[i]);
        var last = chain[^1];
        var (field, prop) = Find(target.GetType(), last);
        if (field != null) field.SetValue(target, Convert(after, field.FieldType));
        else if (prop != null && prop.SetMethod != null) prop.SetValue(target, Convert(after, prop.PropertyType));
        else throw new MissingMemberException(target.GetType().Name, last);
        return "";
    }

    static string Get(string rest)
    {
        var go = Resolve(rest, out string after, true);
        var (target, name) = Member(go, ref after);
        object value = target;
        foreach (var part in name.Split('.')) value = Read(value, part);
        return Format(value);
    }

    /// <summary>"Component.member..." at the start of the text: the component (or the GameObject itself) and the member chain.</summary>
    static (object target, string member) Member(GameObject go, ref string text)
    {
        var tokens = Tokens(text);
        if (tokens.Count == 0 || !tokens[0].Contains('.')) throw new ArgumentException("expected Component.member");
        string spec = tokens[0];
        text = text.Trim()[spec.Length..].Trim();
        int dot = spec.IndexOf('.');
        string typeName = spec[..dot], member = spec[(dot + 1)..];
        if (typeName == "GameObject") return (go, member);
        var c = go.GetComponents<Component>().FirstOrDefault(x => Is(x.GetType(), typeName))
                ?? throw new ArgumentException($"{Engine.PathOf(go)} has no {typeName}");
        return (c, member);
    }

    static bool Is(System.Type t, string name)
    {
        for (; t != null; t = t.BaseType)
            if (t.Name == name || t.FullName == name) return true;
        return false;
    }

    static (FieldInfo, PropertyInfo) Find(System.Type type, string name)
    {
        for (var t = type; t != null; t = t.BaseType)
        {
            var f = t.GetField(name, Members | BindingFlags.DeclaredOnly);
            if (f != null) return (f, null);
            var p = t.GetProperty(name, Members | BindingFlags.DeclaredOnly);
            if (p != null && p.GetIndexParameters().Length == 0) return (null, p);
        }
        return (null, null);
    }

    static object Read(object target, string name)
    {
        if (target == null) throw new NullReferenceException($"null has no {name}");
        var (f, p) = Find(target.GetType(), name);
        if (f != null) return f.GetValue(target);
        if (p != null) return p.GetValue(target);
        var m = target.GetType().GetMethod(name, Members, null, System.Type.EmptyTypes, null);
        if (m != null) return m.Invoke(target, null);
        throw new MissingMemberException(target.GetType().Name, name);
    }

    static object Convert(string text, System.Type type)
    {
        text = Unquote(text.Trim());
        var inner = Nullable.GetUnderlyingType(type);
        if (inner != null) type = inner;
        if (type == typeof(string)) return text;
        if (!type.IsValueType && text == "null") return null;
        if (type == typeof(bool)) return Bool(text);
        if (type.IsEnum)
        {
            string name = text.Contains('.') ? text[(text.LastIndexOf('.') + 1)..] : text;
            return Enum.Parse(type, name, true);
        }
        if (type.IsPrimitive || type == typeof(decimal)) return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        if (type == typeof(Vector2)) { var n = Numbers(text.Trim('(', ')'), 2); return new Vector2(n[0], n[1]); }
        if (type == typeof(Vector3)) { var n = Numbers(text.Trim('(', ')'), -2); return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0); }
        if (type == typeof(Color)) { var n = Numbers(text.Trim('(', ')'), -3); return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1); }
        if (type == typeof(Quaternion)) { var n = Numbers(text.Trim('(', ')'), 3); return Quaternion.Euler(n[0], n[1], n[2]); }
        if (type == typeof(DateTime)) return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
        {
            var go = Engine.FindPath(text) ?? throw new ArgumentException($"no object '{text}'");
            return type == typeof(GameObject) ? go : go.GetComponent(type) ?? throw new ArgumentException($"{text} has no {type.Name}");
        }
        throw new ArgumentException($"cannot convert '{text}' to {type.Name}");
    }

    static bool Bool(string text) => text.Trim().ToLowerInvariant() switch
    {
        "true" or "on" or "1" or "yes" => true,
        "false" or "off" or "0" or "no" => false,
        _ => throw new FormatException($"'{text}' is not on/off"),
    };

    /// <summary>Values for output: objects by name, collections by their items, numbers invariant.</summary>
    public static string Format(object value)
    {
        switch (value)
        {
            case null: return "null";
            case string s: return s;
            case UnityEngine.Object o: return o == null ? "null" : $"{o.name} ({o.GetType().Name})";
            case IFormattable f when value.GetType().IsPrimitive: return f.ToString(null, CultureInfo.InvariantCulture);
            case IDictionary d:
                return "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => Format(k) + ": " + Format(d[k]))) + "}";
            case IEnumerable e: return "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]";
            default: return value.ToString();
        }
    }

    // ---------------------------------------------------------------- show

    /// <summary>Every active text on screen with its path, the IMGUI texts of the last frame, and the world objects with positions.</summary>
    public static string Show()
    {
        var texts = new List<string>();
        var world = new List<string>();
        void Walk(Transform t)
        {
            var go = t.gameObject;
            if (!go.activeInHierarchy) return;
            string path = Engine.PathOf(go);
            if (t is RectTransform)
            {
                foreach (var text in go.GetComponents<TMP_Text>())
                    if (text.enabled && OnScreen(t)) texts.Add($"text  {path} = {Escape(text.text)}");
            }
            else
            {
                var parent = go.GetComponent<ObjectParent>();
                if (parent != null || go.GetComponents<Renderer>().Any(r => r is SpriteRenderer || r is MeshRenderer))
                {
                    var p = t.position;
                    string pos = string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", p.x, p.y, p.z);
                    world.Add($"world {path} {pos}" + (parent != null ? " " + parent.objectType : ""));
                }
            }
            foreach (Transform child in t) Walk(child);
        }
        foreach (var root in Engine.Roots.ToList()) Walk(root.transform);
        var sb = new StringBuilder();
        sb.AppendLine($"--- show (frame {Time.frameCount}, time {Time.time.ToString("0.00", CultureInfo.InvariantCulture)}) ---");
        foreach (var line in texts) sb.AppendLine(line);
        foreach (var line in GUI.Shown) sb.AppendLine("gui   " + Escape(line));
        foreach (var line in world) sb.AppendLine(line);
        sb.Append("--- end ---");
        return sb.ToString();
    }

    static bool OnScreen(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            var canvas = t.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled) return false;
            if (t.localScale.x == 0 || t.localScale.y == 0) return false;
        }
        return true;
    }

    static string Escape(string s) => (s ?? "").Replace("\u200B", "").Replace("\r", "").Replace("\n", "\\n");

    // ---------------------------------------------------------------- parsing

    /// <summary>
    /// The object a PATH at the start of the text names ("quoted" when it has spaces, otherwise the
    /// longest run of words that names an object); the rest of the text comes back in remainder.
    /// </summary>
    static GameObject Resolve(string text, out string remainder, bool required)
    {
        text = text.Trim();
        remainder = "";
        GameObject go = null;
        if (text.StartsWith("\""))
        {
            int end = text.IndexOf('"', 1);
            string path = end < 0 ? text[1..] : text[1..end];
            remainder = end < 0 ? "" : text[(end + 1)..].Trim();
            go = Engine.FindPath(path);
        }
        else
        {
            var words = text.Split(' ');
            for (int k = words.Length; k >= 1 && go == null; k--)
            {
                go = Engine.FindPath(string.Join(" ", words.Take(k)));
                if (go != null) remainder = string.Join(" ", words.Skip(k)).Trim();
            }
        }
        if (go == null && required) throw new ArgumentException($"no object at '{text}'");
        return go;
    }

    static List<string> Tokens(string text)
    {
        var tokens = new List<string>();
        var sb = new StringBuilder();
        bool quoted = false, any = false;
        foreach (char ch in text ?? "")
        {
            if (ch == '"') { quoted = !quoted; sb.Append(ch); any = true; }
            else if (char.IsWhiteSpace(ch) && !quoted) { if (any) tokens.Add(sb.ToString()); sb.Clear(); any = false; }
            else { sb.Append(ch); any = true; }
        }
        if (any) tokens.Add(sb.ToString());
        return tokens;
    }

    static string Unquote(string s) => s.Length >= 2 && s[0] == '"' && s[^1] == '"' ? s[1..^1] : s;

    static float[] TryNumbers(string text)
    {
        var parts = text.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
        var n = new float[parts.Length];
        for (int i = 0; i < parts.Length; i++)
            if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i])) return null;
        return n;
    }

    static float[] Numbers(string text, int count)
    {
        var n = TryNumbers(text);
        if (n == null || (count >= 0 && n.Length != count) || (count < 0 && (n.Length < -count || n.Length > 4)))
            throw new FormatException($"expected {(count < 0 ? -count + " or more" : count.ToString())} numbers, got '{text}'");
        return n;
    }
}
