// Part of the stand-in for the Unity engine: the loader of view files (src/Resources/*.prefab) and scenes (src/Scenes/*.scene).
//
// THE VIEW FORMAT (one format for prefabs and scenes; a line each):
//   # comment                                          blank lines and lines starting with # are skipped; object and
//                                                      flag lines may end in " # comment" (field lines may not)
//   .                  : OkPopupUI UIPanel             an object and the components to add (space-separated type names)
//   Title              : UILabel                       PATH is a slash path under the root ("." or "./x" in a prefab);
//   Btn_OK/Label       : UILabel                       parents are created as needed; a path alone on a line (no ':')
//   Tap                ! inactive tag=Player layer=UI  flags: inactive | active, tag=NAME, layer=NAME or number
//   . OkPopupUI.m_Title = @Title                       PATH Type.member = VALUE sets a field or property (public or not)
//   Bar UISlider.value = 0.5                           of that component (Type "GameObject" means the object itself);
//   . Holder.slot.count = 3                            a.b.c reaches into nested [Serializable] objects (made if null)
//   . OkPopupUI.m_Btns = [@Btn_OK, @Btn_Cancel]        arrays and List<T>: [a, b, c]
//   Ai PlayMakerFSM.graph = <<END                      a multi-line string: the lines up to a line END
//   ...
//   END
// In a scene file every path starts with a root object's name (no "."), e.g. "UIMgr/UI Root : UIRoot".
// VALUES: @path           the object at that path (same rules as above; in a scene from a root), given as the field's
//                         type wants it: GameObject, Transform, or its component of the field's type
//         res:Some/Path   Resources.Load("Some/Path") as the field's type (a prefab, text, or placeholder)
//         null            null
//         "text"          a string with \n \t \" \\ escapes; a bare word is taken as it stands
//         1, 0.5, true    numbers and bools; enum names (Flags joined with |)
//         1,2,3 or (1,2,3) a struct built from floats by its constructor (Vector2/3/4, Quaternion, Color, Rect);
//                         Color also by name (white, red, ...)
//         [x, y]          array or List<T> of any of the above (struct elements in parentheses)
// Type names are looked up across the loaded assemblies: global namespace first, then UnityEngine, then
// HutongGames.PlayMaker, then as a full name. Components are added before any field is set, in file order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    internal static class ViewLoader
    {
        static readonly Regex s_Field = new Regex(@"^(?<path>.+?)\s+(?<type>[A-Za-z_][\w.]*)\.(?<member>[A-Za-z_]\w*)\s*=\s*(?<value>.*)$");
        static readonly HashSet<string> s_Warned = new HashSet<string>();

        class Ctx
        {
            public string file;
            public string[] lines;
            public GameObject root;                 // prefab mode
            public List<GameObject> roots;           // scene mode
            public int line;
        }

        internal static GameObject LoadPrefab(string file, string rootName)
        {
            return LoadPrefab(new Ctx { file = file, lines = File.ReadAllLines(file) }, rootName);
        }

        // A view given as text (e.g. a .prefab entry of an AssetBundle).
        internal static GameObject LoadPrefabText(string text, string rootName)
        {
            return LoadPrefab(new Ctx { file = rootName + ".prefab", lines = text.Replace("\r\n", "\n").Split('\n') }, rootName);
        }

        static GameObject LoadPrefab(Ctx ctx, string rootName)
        {
            Build(ctx, rootName);
            return ctx.root;
        }

        // Builds a scene file's root objects as templates; the caller puts them in the scene.
        internal static List<GameObject> LoadScene(string file)
        {
            var ctx = new Ctx { file = file, lines = File.ReadAllLines(file), roots = new List<GameObject>() };
            Build(ctx, null);
            return ctx.roots;
        }

        struct Assign { public GameObject go; public string type, member, value; public int line; }

        static void Build(Ctx ctx, string rootName)
        {
            bool was = GameObject.s_MakingTemplates;
            GameObject.s_MakingTemplates = true;
            var assigns = new List<Assign>();
            try
            {
                if (ctx.roots == null) ctx.root = new GameObject(rootName);
                var lines = ctx.lines;
                for (int i = 0; i < lines.Length; i++)
                {
                    ctx.line = i + 1;
                    string line = lines[i].Trim();
                    if (line.Length == 0 || line[0] == '#') continue;
                    var m = s_Field.Match(line);
                    if (m.Success && !m.Groups["path"].Value.Contains(" : ") && !m.Groups["path"].Value.Contains(" ! "))
                    {
                        string value = m.Groups["value"].Value.Trim();
                        if (value.StartsWith("<<"))
                        {
                            string end = value.Substring(2).Trim();
                            var sb = new StringBuilder();
                            for (i++; i < lines.Length && lines[i].Trim() != end; i++) sb.Append(lines[i]).Append('\n');
                            value = "\u0001" + sb.ToString();
                        }
                        var go = Obj(ctx, m.Groups["path"].Value.Trim(), true);
                        if (go != null) assigns.Add(new Assign { go = go, type = m.Groups["type"].Value, member = m.Groups["member"].Value, value = value, line = ctx.line });
                        continue;
                    }
                    int hash = line.IndexOf(" #", StringComparison.Ordinal);
                    if (hash > 0) line = line.Substring(0, hash).TrimEnd();
                    int sep = IndexOfSep(line, ':'), bang = IndexOfSep(line, '!');
                    if (sep >= 0 && (bang < 0 || sep < bang))
                    {
                        var go = Obj(ctx, line.Substring(0, sep).Trim(), true);
                        foreach (var tn in line.Substring(sep + 1).Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            var t = ResolveType(tn);
                            if (t == null || !typeof(Component).IsAssignableFrom(t)) { Warn(ctx, "unknown component type " + tn); continue; }
                            if (go != null && (t != typeof(Transform))) go.AddComponent(t);
                        }
                    }
                    else if (bang >= 0)
                    {
                        var go = Obj(ctx, line.Substring(0, bang).Trim(), true);
                        if (go != null) foreach (var flag in line.Substring(bang + 1).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)) Flag(ctx, go, flag);
                    }
                    else Obj(ctx, line, true);
                }
                foreach (var a in assigns) { ctx.line = a.line; SetMember(ctx, a); }
            }
            finally { GameObject.s_MakingTemplates = was; }
        }

        static int IndexOfSep(string line, char c)
        {
            for (int i = 1; i < line.Length; i++)
                if (line[i] == c && char.IsWhiteSpace(line[i - 1]) && (i + 1 == line.Length || char.IsWhiteSpace(line[i + 1]))) return i;
            return -1;
        }

        static void Flag(Ctx ctx, GameObject go, string flag)
        {
            int eq = flag.IndexOf('=');
            string k = eq < 0 ? flag : flag.Substring(0, eq), v = eq < 0 ? "" : flag.Substring(eq + 1);
            switch (k)
            {
                case "inactive": go.m_ActiveSelf = false; break;
                case "active": go.m_ActiveSelf = true; break;
                case "tag": go.tag = v; break;
                case "layer":
                    if (int.TryParse(v, out int n)) go.layer = n;
                    else { n = LayerMask.NameToLayer(v); if (n < 0) Warn(ctx, "unknown layer " + v); else go.layer = n; }
                    break;
                default: Warn(ctx, "unknown flag " + flag); break;
            }
        }

        // The object at a path: "." or "./a/b" or "a/b" under the prefab's root; in a scene the first part is a root.
        static GameObject Obj(Ctx ctx, string path, bool create)
        {
            var parts = new List<string>(path.Split('/'));
            Transform cur;
            if (ctx.roots == null)
            {
                cur = ctx.root.m_Transform;
                if (parts.Count > 0 && parts[0] == ".") parts.RemoveAt(0);
            }
            else
            {
                string first = parts[0];
                parts.RemoveAt(0);
                var r = ctx.roots.Find(g => g.name == first);
                if (r == null)
                {
                    if (!create) { Warn(ctx, "no object " + path); return null; }
                    r = new GameObject(first);
                    ctx.roots.Add(r);
                }
                cur = r.m_Transform;
            }
            foreach (var p in parts)
            {
                if (p.Length == 0) continue;
                Transform next = null;
                foreach (var c in cur.m_Children) if (c.m_GameObject.name == p) { next = c; break; }
                if (next == null)
                {
                    if (!create) { Warn(ctx, "no object " + path); return null; }
                    next = new GameObject(p).m_Transform;
                    next.SetParentRaw(cur);
                }
                cur = next;
            }
            return cur.m_GameObject;
        }

        // "Type.member" or "Type.member.sub...": the shortest leading part that names a component type (or GameObject)
        // is the component; the rest is a chain of fields/properties (nested serializable objects are made as needed).
        static void SetMember(Ctx ctx, Assign a)
        {
            var parts = (a.type + "." + a.member).Split('.');
            object target = null;
            int i = 1;
            for (; i < parts.Length && target == null; i++)
            {
                string tn = string.Join(".", parts, 0, i);
                if (tn == "GameObject") { target = a.go; break; }
                var t = ResolveType(tn);
                if (t != null && typeof(Component).IsAssignableFrom(t)) { target = a.go.GetComponent(t); if (target == null) break; }
            }
            if (target == null) { Warn(ctx, "no component " + a.type + " on " + a.go.name); return; }
            if (target is GameObject) i++;
            var chain = new string[parts.Length - i + 1];
            Array.Copy(parts, i - 1, chain, 0, chain.Length);
            SetPath(ctx, target, chain, 0, a.value);
        }

        static bool SetPath(Ctx ctx, object obj, string[] chain, int k, string value)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (var t = obj.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(chain[k], all | BindingFlags.DeclaredOnly);
                var p = f == null ? t.GetProperty(chain[k], all | BindingFlags.DeclaredOnly) : null;
                if (f == null && (p == null || !p.CanRead)) continue;
                var type = f != null ? f.FieldType : p.PropertyType;
                object v;
                if (k == chain.Length - 1) { if (!TryParse(ctx, value, type, out v)) return false; }
                else
                {
                    v = f != null ? f.GetValue(obj) : p.GetValue(obj);
                    if (v == null) v = Activator.CreateInstance(type, true);
                    if (!SetPath(ctx, v, chain, k + 1, value)) return false;
                }
                if (f != null) f.SetValue(obj, v);
                else if (p.CanWrite) Try(ctx, () => p.SetValue(obj, v));
                else if (k == chain.Length - 1 || type.IsValueType) { Warn(ctx, chain[k] + " is read-only"); return false; }
                return true;
            }
            Warn(ctx, "no member " + chain[k] + " on " + obj.GetType().Name);
            return false;
        }

        static void Try(Ctx ctx, Action act)
        {
            try { act(); }
            catch (TargetInvocationException e) { Warn(ctx, (e.InnerException ?? e).Message); }
        }

        static bool TryParse(Ctx ctx, string s, Type type, out object value)
        {
            try { value = Parse(ctx, s, type); return true; }
            catch (Exception e) { Warn(ctx, "bad value '" + s + "' for " + type.Name + ": " + e.Message); value = null; return false; }
        }

        static object Parse(Ctx ctx, string s, Type type)
        {
            if (s.Length > 0 && s[0] == '\u0001') return s.Substring(1);
            s = s.Trim();
            if (s == "null") return null;
            if (s.StartsWith("@")) return Ref(ctx, Obj(ctx, s.Substring(1).Trim(), false), type);
            if (s.StartsWith("res:")) return Ref(ctx, Resources.Load(s.Substring(4).Trim(), RefLoadType(type)), type);
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = new List<object>();
                string inner = s.StartsWith("[") && s.EndsWith("]") ? s.Substring(1, s.Length - 2) : s;
                foreach (var part in SplitTop(inner)) items.Add(Parse(ctx, part, et));
                if (type.IsArray) { var arr = Array.CreateInstance(et, items.Count); for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i); return arr; }
                var list = (IList)Activator.CreateInstance(type);
                foreach (var it in items) list.Add(it);
                return list;
            }
            if (type == typeof(string) || type == typeof(object)) return Unquote(s);
            if (type.IsEnum) return Enum.Parse(type, s.Replace('|', ','), true);
            if (type == typeof(bool)) return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
            if (type.IsPrimitive || type == typeof(decimal)) return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
            if (typeof(Object).IsAssignableFrom(type)) return Ref(ctx, Resources.Load(Unquote(s), RefLoadType(type)), type);
            if (type.IsValueType)
            {
                if (s.StartsWith("(") && s.EndsWith(")")) s = s.Substring(1, s.Length - 2);
                var named = type.GetProperty(s, BindingFlags.Public | BindingFlags.Static);
                if (named != null && named.PropertyType == type) return named.GetValue(null);
                var nums = new List<object>();
                foreach (var n in s.Split(',')) nums.Add(float.Parse(n.Trim(), CultureInfo.InvariantCulture));
                var types = new Type[nums.Count];
                for (int i = 0; i < types.Length; i++) types[i] = typeof(float);
                var ctor = type.GetConstructor(types);
                if (ctor == null) throw new FormatException("no constructor of " + nums.Count + " floats");
                return ctor.Invoke(nums.ToArray());
            }
            throw new FormatException("can't read a " + type.Name);
        }

        static Type RefLoadType(Type t) { return typeof(Component).IsAssignableFrom(t) || t == typeof(Object) ? typeof(GameObject) : t; }

        // An object given as the field's type wants it.
        static object Ref(Ctx ctx, Object o, Type type)
        {
            if (o == null) return null;
            if (type.IsInstanceOfType(o)) return o;
            var go = o as GameObject ?? (o as Component)?.gameObject;
            if (go == null) { Warn(ctx, o.name + " is not a " + type.Name); return null; }
            if (type.IsInstanceOfType(go)) return go;
            var c = go.GetComponent(type);
            if (c == null) Warn(ctx, go.name + " has no " + type.Name);
            return c;
        }

        static List<string> SplitTop(string s)
        {
            var parts = new List<string>();
            int depth = 0, start = 0; bool quote = false;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '"' && (i == 0 || s[i - 1] != '\\')) quote = !quote;
                else if (!quote && (c == '(' || c == '[')) depth++;
                else if (!quote && (c == ')' || c == ']')) depth--;
                else if (!quote && depth == 0 && c == ',') { parts.Add(s.Substring(start, i - start).Trim()); start = i + 1; }
            }
            var last = s.Substring(start).Trim();
            if (last.Length > 0 || parts.Count > 0) parts.Add(last);
            return parts;
        }

        static string Unquote(string s)
        {
            if (s.Length < 2 || s[0] != '"' || s[s.Length - 1] != '"') return s;
            var sb = new StringBuilder();
            for (int i = 1; i < s.Length - 1; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length - 1)
                {
                    char n = s[++i];
                    sb.Append(n == 'n' ? '\n' : n == 't' ? '\t' : n);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        // ---- type names
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        static bool s_RefsLoaded;

        internal static Type ResolveType(string name)
        {
            if (s_Types.TryGetValue(name, out var t)) return t;
            t = Lookup(name);
            if (t == null && !s_RefsLoaded)
            {
                // Load the assemblies beside the program (the game's, the plug-ins'), once, and look again.
                s_RefsLoaded = true;
                foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                    try { Assembly.Load(AssemblyName.GetAssemblyName(file)); } catch { }
                t = Lookup(name);
            }
            s_Types[name] = t;
            return t;
        }

        // Global namespace first, then UnityEngine, then HutongGames.PlayMaker, then the name as a full name.
        static Type Lookup(string name)
        {
            var asms = AppDomain.CurrentDomain.GetAssemblies();
            Type Look(string full, bool globalOnly)
            {
                foreach (var a in asms) { var x = a.GetType(full, false); if (x != null && (!globalOnly || x.Namespace == null)) return x; }
                return null;
            }
            return Look(name, true) ?? Look("UnityEngine." + name, false) ?? Look("HutongGames.PlayMaker." + name, false) ?? Look(name, false);
        }

        static void Warn(Ctx ctx, string msg)
        {
            string text = "[View] " + System.IO.Path.GetFileName(ctx.file) + ":" + ctx.line + ": " + msg;
            if (s_Warned.Add(text)) Player.Log(text);
        }
    }
}
