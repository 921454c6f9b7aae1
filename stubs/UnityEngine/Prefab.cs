// Stands in for the engine's prefab assets and its Instantiate copy: builds objects from plain text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Instancer
    {
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(EngineLoop.AnyInstance | BindingFlags.DeclaredOnly))
                    if ((f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        internal static Dictionary<Object, Object> CopyTree(GameObject source)
        {
            var map = new Dictionary<Object, Object>();
            Build(source, null, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c)
                    foreach (var f in SerializedFields(c.GetType()))
                        if (Copy(f.GetValue(c), map, 0, out var v)) f.SetValue(pair.Value, v);
            return map;
        }

        static void Build(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(false) { name = src.name, tag = src.tag, layer = src.layer, activeFlag = src.activeFlag };
            foreach (var c in src.components)
            {
                if (c.destroyed) continue;
                var copy = g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                if (c == src.tr) g.tr = (Transform)copy;
                map[c] = copy;
            }
            map[src] = g;
            if (parent != null) { g.tr.parentTr = parent; parent.children.Add(g.tr); }
            foreach (var child in src.tr.children) Build(child.go, g.tr, map);
        }

        static bool Copy(object value, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            switch (value)
            {
                case null: case string _: return true;
                case Object o: result = map.TryGetValue(o, out var m) ? m : o; return true;
                case UnityEventBase e: result = e.CloneFor(t => t != null && map.TryGetValue(t, out var mt) ? mt : t); return true;
            }
            var type = value.GetType();
            if (type.IsValueType) return true;
            if (depth > 10) return false;
            if (value is Array a)
            {
                var na = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) if (Copy(a.GetValue(i), map, depth + 1, out var v)) na.SetValue(v, i);
                result = na; return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) nl.Add(Copy(item, map, depth + 1, out var v) ? v : null);
                result = nl; return true;
            }
            if ((type.Attributes & TypeAttributes.Serializable) == 0 || type.Assembly == typeof(object).Assembly) return false;
            var n = RuntimeHelpers.GetUninitializedObject(type);
            if (type.GetConstructor(EngineLoop.AnyInstance, null, Type.EmptyTypes, null) != null) n = Activator.CreateInstance(type, true);
            foreach (var f in SerializedFields(type)) if (Copy(f.GetValue(value), map, depth + 1, out var v)) f.SetValue(n, v);
            result = n; return true;
        }

        internal static void Enter(GameObject g)
        {
            foreach (var t in g.GetComponentsInChildren<Transform>(true)) { t.go.inScene = true; EngineLoop.Register(t.go); }
            EngineLoop.Refresh(g);
        }
    }

    public static class PrefabLoader
    {
        internal static bool building;
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static readonly HashSet<GameObject> fresh = new HashSet<GameObject>();

        // One line per object, two spaces per child level: "Name: Comp1, Comp2(key=value; key2=value2)".
        // A leading '!' on the name makes the object inactive; values may be "quoted" (\n, \", \\ escapes).
        public static GameObject Load(string text, string name)
        {
            var stack = new List<GameObject>();
            GameObject root = null;
            var sets = new List<(Component comp, string key, string value)>();
            building = true;
            try
            {
                foreach (var raw in text.Replace("\r", "").Split('\n'))
                {
                    if (raw.Trim().Length == 0 || raw.TrimStart().StartsWith("#")) continue;
                    int level = (raw.Length - raw.TrimStart(' ').Length) / 2;
                    var line = raw.Trim();
                    int colon = line.IndexOf(':');
                    var objName = (colon < 0 ? line : line.Substring(0, colon)).Trim();
                    bool inactive = objName.StartsWith("!");
                    if (inactive) objName = objName.Substring(1).Trim();
                    var g = new GameObject(objName);
                    if (level == 0 || root == null) { if (root != null) throw new FormatException(name + ": more than one root object"); root = g; }
                    else
                    {
                        if (level > stack.Count) level = stack.Count;
                        stack.RemoveRange(level, stack.Count - level);
                        g.transform.SetParent(stack[level - 1].transform, false);
                    }
                    stack.Add(g);
                    if (colon >= 0)
                        foreach (var part in SplitTop(line.Substring(colon + 1), ','))
                        {
                            int p = part.IndexOf('(');
                            var typeName = (p < 0 ? part : part.Substring(0, p)).Trim();
                            if (typeName.Length == 0) continue;
                            var type = FindType(typeName) ?? throw new FormatException(name + ": no component type " + typeName);
                            var comp = g.GetComponent(type) ?? g.AddComponent(type);
                            if (p < 0) continue;
                            var args = part.Substring(p + 1, part.LastIndexOf(')') - p - 1);
                            foreach (var kv in SplitTop(args, ';'))
                            {
                                int eq = kv.IndexOf('=');
                                if (eq > 0) sets.Add((comp, kv.Substring(0, eq).Trim(), Unquote(kv.Substring(eq + 1).Trim())));
                            }
                        }
                    if (inactive) g.activeFlag = false;
                }
                if (root == null) throw new FormatException(name + ": empty prefab");
                root.name = name;
                foreach (var (comp, key, value) in sets)
                    try { Set(root, comp, key, value); }
                    catch (Exception e) when (!(e is FormatException)) { throw new FormatException(name + ": " + comp.GetType().Name + "." + key + "=" + value + ": " + e.Message, e); }
                foreach (var c in root.GetComponentsInChildren<Component>(true)) Fill(root, c, 0);
            }
            finally { building = false; fresh.Clear(); }
            return root;
        }

        static IEnumerable<string> SplitTop(string s, char sep)
        {
            int depth = 0, start = 0; bool quoted = false;
            for (int i = 0; i < s.Length; i++)
            {
                char ch = s[i];
                if (quoted) { if (ch == '\\') i++; else if (ch == '"') quoted = false; }
                else if (ch == '"') quoted = true;
                else if (ch == '(') depth++;
                else if (ch == ')') depth--;
                else if (ch == sep && depth == 0) { yield return s.Substring(start, i - start); start = i + 1; }
            }
            yield return s.Substring(start);
        }

        static string Unquote(string v)
        {
            if (v.Length < 2 || v[0] != '"' || v[v.Length - 1] != '"') return v;
            var sb = new System.Text.StringBuilder();
            for (int i = 1; i < v.Length - 1; i++)
            {
                if (v[i] == '\\' && i + 1 < v.Length - 1) { i++; sb.Append(v[i] == 'n' ? '\n' : v[i]); }
                else sb.Append(v[i]);
            }
            return sb.ToString();
        }

        static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            var found = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                .Where(x => typeof(Component).IsAssignableFrom(x) && (x.FullName == name || x.Name == name)).ToArray();
            t = found.FirstOrDefault(x => x.FullName == name) ?? (found.Length == 1 ? found[0] : null);
            if (found.Length > 1 && t == null) throw new FormatException("ambiguous component type " + name + ": " + string.Join(", ", found.Select(x => x.FullName)));
            if (t != null) types[name] = t;
            return t;
        }

        static MemberInfo Member(Type type, string key)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var m = (MemberInfo)t.GetField(key, EngineLoop.AnyInstance | BindingFlags.DeclaredOnly)
                    ?? t.GetProperty(key, EngineLoop.AnyInstance | BindingFlags.DeclaredOnly);
                if (m != null) return m;
            }
            return null;
        }

        static void Set(GameObject root, Component comp, string key, string value)
        {
            var member = Member(comp.GetType(), key) ?? throw new FormatException(comp.GetType().Name + " has no member " + key);
            var f = member as FieldInfo; var p = member as PropertyInfo;
            var type = f?.FieldType ?? p.PropertyType;
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                var ev = (UnityEventBase)(f != null ? f.GetValue(comp) : p.GetValue(comp));
                if (ev == null) { ev = (UnityEventBase)Activator.CreateInstance(type); if (f != null) f.SetValue(comp, ev); else p.SetValue(comp, ev); }
                int dot = value.LastIndexOf('.');
                string typeName = dot < 0 ? null : value.Substring(0, dot), method = value.Substring(dot + 1);
                var near = new List<Component>();
                for (var t = comp.transform; t != null; t = t.parent) near.AddRange(t.GetComponents<Component>());
                foreach (var c in near.Concat(root.GetComponentsInChildren<Component>(true)))
                {
                    if (typeName != null && c.GetType().Name != typeName && c.GetType().FullName != typeName) continue;
                    for (var t = c.GetType(); t != null; t = t.BaseType)
                    {
                        var mi = t.GetMethods(EngineLoop.AnyInstance | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == method && m.GetParameters().Length <= 1);
                        if (mi != null) { ev.AddPersistent(c, mi); return; }
                    }
                }
                throw new FormatException("no method " + value + " for " + key + " in prefab " + root.name);
            }
            var v = Convert(value, type);
            if (f != null) f.SetValue(comp, v); else p.SetValue(comp, v);
        }

        static object Convert(string s, Type type)
        {
            var inv = CultureInfo.InvariantCulture;
            float[] Nums() => s.Split(',').Select(x => float.Parse(x.Trim(), inv)).ToArray();
            if (type == typeof(string)) return s;
            if (type.IsEnum) return Enum.Parse(type, s, true);
            if (type == typeof(Vector2)) { var n = Nums(); return new Vector2(n[0], n[1]); }
            if (type == typeof(Vector3)) { var n = Nums(); return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0); }
            if (type == typeof(Color)) { var n = Nums(); return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1); }
            if (type == typeof(Quaternion)) { var n = Nums(); return Quaternion.Euler(n[0], n[1], n[2]); }
            if (type.IsArray && type.GetElementType() == typeof(string)) return s.Split(',').Select(x => x.Trim()).ToArray();
            return System.Convert.ChangeType(s, type, inv);
        }

        static string Bare(string n)
        {
            if (n.StartsWith("<")) n = n.Substring(1, n.IndexOf('>') - 1);
            n = n.StartsWith("m_") ? n.Substring(2) : n.TrimStart('_');
            return n.ToLowerInvariant();
        }

        static void Fill(GameObject root, Component comp, int depth)
        {
            // Engine components take only what a named descendant gives them.
            bool engine = comp.GetType().Namespace?.StartsWith("UnityEngine") == true;
            foreach (var f in Instancer.SerializedFields(comp.GetType()))
            {
                var ft = f.FieldType;
                var cur = f.GetValue(comp);
                if (typeof(Object).IsAssignableFrom(ft))
                {
                    if (cur != null) continue;
                    // Unity leaves a reference field that the prefab does not set as null. Here an
                    // empty one is filled first from this object or below it, by an object whose
                    // name matches the field's name with a leading m_ or _ dropped and case
                    // ignored (m_Target finds "target"). Non-engine components then search
                    // anywhere under the root, and failing that, at most two levels deep, get a
                    // new child object or asset made for them.
                    f.SetValue(comp, Find(comp.go, f.Name, ft) ?? (engine ? null : Find(root, f.Name, ft)) ?? (!engine && depth < 2 && !ft.IsInstanceOfType(comp) ? Fresh(comp, f.Name, ft, depth) : null));
                }
                else if (engine) continue;
                else if (ElementType(ft) is Type et && typeof(Object).IsAssignableFrom(et))
                {
                    if (cur != null && ((IList)cur).Count > 0) continue;
                    var holder = Find(root, f.Name, typeof(GameObject)) as GameObject;
                    // Unity keeps an array or list as the prefab stored it. Here an empty or null
                    // one in a script is filled from the object named after the field, in child
                    // order: each child gives itself for GameObject, or else its component of the
                    // element type, and children with none are skipped.
                    var items = holder == null ? new List<Object>() : holder.transform.children.Select(c => Pick(c.go, et)).Where(x => x != null).ToList();
                    f.SetValue(comp, MakeList(ft, et, items));
                }
                else if (cur == null && (ft == typeof(string))) f.SetValue(comp, "");
                else if (cur == null && typeof(UnityEventBase).IsAssignableFrom(ft)) f.SetValue(comp, Activator.CreateInstance(ft));
            }
        }

        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        static object MakeList(Type listType, Type et, List<Object> items)
        {
            if (listType.IsArray) { var a = Array.CreateInstance(et, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); return a; }
            var l = (IList)Activator.CreateInstance(listType);
            foreach (var i in items) l.Add(i);
            return l;
        }

        static Object Pick(GameObject g, Type t) => t == typeof(GameObject) ? g : typeof(Component).IsAssignableFrom(t) ? g.GetComponent(t) : null;

        static Object Find(GameObject root, string field, Type t)
        {
            var bare = Bare(field);
            foreach (var tr in root.GetComponentsInChildren<Transform>(true))
                if (!fresh.Contains(tr.go) && Bare(tr.go.name) == bare && Pick(tr.go, t) is Object o) return o;
            return null;
        }

        static Object Fresh(Component owner, string field, Type t, int depth)
        {
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                if (t.IsAbstract || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
                var g = new GameObject(field);
                fresh.Add(g);
                g.transform.SetParent(owner.transform, false);
                if (t == typeof(GameObject)) return g;
                var c = g.GetComponent(t) ?? g.AddComponent(t);
                Fill(owner.go.transform.root.gameObject, c, depth + 1);
                return c;
            }
            if (t.IsAbstract || t == typeof(Object)) return null;
            var o = (Object)Activator.CreateInstance(t, true);
            o.name = field;
            return o;
        }
    }
}
