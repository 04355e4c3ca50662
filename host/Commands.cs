// The host's typed commands: wait, send, key, axis, move, list and print.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace GameHost
{
    public static class Commands
    {
        /// <summary>
        /// Splits one script line into words and runs the command named by the first word. quit is
        /// consulted only by wait, between frames, so a long wait can stop early.
        /// </summary>
        public static void Execute(string line, Func<bool> quit = null)
        {
            // Only " #" with a leading space starts a trailing comment, so a '#' inside a word is
            // kept. A line whose first word starts with '#' is skipped whole below.
            int comment = line.IndexOf(" #");
            if (comment >= 0) line = line.Substring(0, comment);
            string[] p = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (p.Length == 0 || p[0].StartsWith("#")) return;
            try
            {
                switch (p[0])
                {
                    case "wait":
                        // Seconds become frames at 60 per second, rounded. "wait 0.5" runs 30
                        // Engine.Step calls, "wait 0.01" rounds 0.6 up to 1, and a negative value
                        // runs none.
                        int frames = (int)Math.Round(float.Parse(p[1], CultureInfo.InvariantCulture) * 60);
                        for (int i = 0; i < frames && (quit == null || !quit()); i++) Engine.Step();
                        break;
                    case "send":
                        var target = Find(p[1]);
                        if (target == null) return;
                        // Every word after the message name is rejoined with single spaces into
                        // one argument. "send Door Say hello there" passes "hello there"; with no
                        // fourth word the argument is null.
                        object arg = p.Length > 3 ? ParseArg(string.Join(" ", p.Skip(3))) : null;
                        target.SendMessage(p[2], arg);
                        break;
                    case "key":
                        // Key names parse case-insensitively, and one frame is stepped so the
                        // press takes effect before the next command.
                        Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), p[1], true));
                        Engine.Step();
                        break;
                    case "axis":
                        Input.SetAxis(p[1], float.Parse(p[2], CultureInfo.InvariantCulture));
                        break;
                    case "move":
                        var mover = Find(p[1]);
                        if (mover == null) return;
                        // Exactly three numeric words after the name set a world position.
                        // Anything else is read as another object's name or path whose position is
                        // copied, so "move Player Van1" jumps to Van1.
                        if (p.Length == 5 && p.Skip(2).All(v => float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out _)))
                            mover.transform.position = new Vector3(F(p[2]), F(p[3]), F(p[4]));
                        else
                        {
                            var other = Find(string.Join(" ", p.Skip(2)));
                            if (other != null) mover.transform.position = other.transform.position;
                        }
                        break;
                    case "list":
                        // Only root objects start a listing; List recurses into each one's
                        // children.
                        foreach (var go in Engine.AllSceneObjects.Where(g => g.transform.parent == null)) List(go, 0);
                        break;
                    case "print":
                        var obj = Find(p[1]);
                        if (obj != null) Console.Write(Describe(obj));
                        break;
                    default:
                        Console.WriteLine($"error: unknown command '{p[0]}'");
                        break;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                // Bad numbers, missing words and unknown key names all land here as one error line
                // instead of ending the script. Exceptions of other types still propagate.
                Console.WriteLine($"error: bad command '{line.Trim()}'");
            }
        }

        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        static object ParseArg(string s)
        {
            // Tried in order as integer, decimal, boolean, then string. "3" gives int 3 and "3.5"
            // gives a float. "1e3" stays a string because it has no '.', and "True" stays a string
            // because the comparison is case-sensitive.
            if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
            if (s.Contains('.') && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) return f;
            if (s == "true" || s == "false") return s == "true";
            return s;
        }

        /// <summary>A unique name or a path Parent/Child; inactive objects count.</summary>
        public static GameObject Find(string name)
        {
            // An exact name match is tried first. Only when none matches and the query holds '/'
            // are full paths and path suffixes tried, so "Van1/PlayerTrigger" singles out one of
            // the four PlayerTrigger children.
            var all = Engine.AllSceneObjects.ToArray();
            var hits = all.Where(g => g.name == name).ToArray();
            if (hits.Length == 0 && name.Contains('/'))
                hits = all.Where(g => Path(g) == name || Path(g).EndsWith("/" + name)).ToArray();
            if (hits.Length == 1) return hits[0];
            // Zero or several hits print an error and return null; every caller checks for null
            // and drops the command.
            Console.WriteLine(hits.Length == 0 ? $"error: no object '{name}'" : $"error: '{name}' names {hits.Length} objects; give a path");
            return null;
        }

        /// <summary>
        /// Builds "Root/Child/Leaf" by recursing up through the parents.
        /// </summary>
        static string Path(GameObject g) => g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;

        static void List(GameObject go, int depth)
        {
            // Each depth level indents by two spaces; the position shown is the world position.
            Console.WriteLine($"{new string(' ', depth * 2)}{go.name} [{(go.activeSelf ? "active" : "inactive")}] {go.transform.position}");
            foreach (Transform c in go.transform) List(c.gameObject, depth + 1);
        }

        public static string Describe(GameObject go)
        {
            var sb = new StringBuilder();
            sb.AppendLine($"{go.name}: activeSelf {go.activeSelf}, activeInHierarchy {go.activeInHierarchy}, position {go.transform.position}, tag {go.tag}, layer {go.layer}");
            foreach (var c in go.GetComponents<Component>())
            {
                sb.Append("  ").Append(c.GetType().Name).Append(':');
                // Transform gets a fixed summary and skips the reflective field and property dump
                // below.
                if (c is Transform tr)
                {
                    sb.AppendLine($" parent={Show(tr.parent)}; localPosition={tr.localPosition}; eulerAngles={tr.eulerAngles}; childCount={tr.childCount};");
                    continue;
                }
                var t = c.GetType();
                foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
                    sb.Append(' ').Append(f.Name).Append('=').Append(Show(f.GetValue(c))).Append(';');
                foreach (var pr in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    // Properties declared on Component or UnityEngine.Object and indexers are
                    // skipped. A getter that throws drops only that one property.
                    if (pr.DeclaringType == typeof(Component) || pr.DeclaringType == typeof(UnityEngine.Object) || pr.GetIndexParameters().Length > 0) continue;
                    object v;
                    try { v = pr.GetValue(c); } catch { continue; }
                    sb.Append(' ').Append(pr.Name).Append('=').Append(Show(v)).Append(';');
                }
                sb.AppendLine();
            }
            return sb.ToString();
        }

        static string Show(object v)
        {
            switch (v)
            {
                case null: return "null";
                // The bool test on a Unity object is false for a destroyed object, so destroyed
                // references also print "null".
                case UnityEngine.Object o: return o ? o.name : "null";
                case string s: return "\"" + s + "\"";
                case float f: return f.ToString(CultureInfo.InvariantCulture);
                // Shows at most the first 12 items, each formatted through Show. Transform is
                // excluded because it enumerates its children.
                case IEnumerable e when !(v is Transform):
                    var items = e.Cast<object>().Take(12).Select(Show).ToList();
                    return "[" + string.Join(", ", items) + "]";
                default: return v.ToString();
            }
        }
    }
}
