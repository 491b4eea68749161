// A stand-in of the Unity engine: builds scenes and prefabs from their plain text form and does
// what Unity's deserialisation would (blank placeholders for serialised references left empty).
//
// The text form, one statement a line ('#' starts a comment):
//   object PATH [inactive] [tag=TAG]   a new object (a prefab's lines before any 'object' are its
//                                      root; in a prefab, a PATH starting with its name is below it)
//   + TYPE                             a component on the current object
//   FIELD = VALUE                      a field of the last component that has it: a number, a word
//                                      of an enum, true/false, text, a vector (x,y[,z]), an array's length,
//                                      @Resources/path (a prefab or asset), #object/path or None (a
//                                      reference left empty, as the inspector's None)
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class Assets
    {
        static Dictionary<string, Type> types;

        internal static Type FindType(string name)
        {
            if (types == null)
            {
                types = new Dictionary<string, Type>();
                try { Assembly.Load("Game"); } catch (System.IO.FileNotFoundException) { }  // the scripts' assembly, as Unity's Assembly-CSharp
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] all;
                    try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(t => t != null).ToArray(); }
                    foreach (Type t in all)
                        if (typeof(Component).IsAssignableFrom(t))
                        {
                            types[t.FullName] = t;
                            if (!types.ContainsKey(t.Name) || t.Namespace == null) types[t.Name] = t;
                        }
                }
            }
            if (types.TryGetValue(name, out Type found)) return found;
            types = null;
            throw new InvalidDataException("No component type " + name);
        }

        /// <summary>Builds the objects that a scene or prefab text describes; returns the roots.</summary>
        internal static List<GameObject> Build(string text, string rootName, bool asset)
        {
            var built = new List<GameObject>();
            var roots = new List<GameObject>();
            var arrays = new Dictionary<string, int>();
            var refs = new List<Action>();
            GameObject current = null;
            Component last = null;
            if (rootName != null)
            {
                current = new GameObject(rootName, asset);
                roots.Add(current); built.Add(current);
            }
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line.StartsWith("object "))
                {
                    string[] words = line.Substring(7).Trim().Split(' ');
                    current = Path(words[0], roots, built, asset, rootName != null);
                    last = null;
                    foreach (string w in words.Skip(1))
                    {
                        if (w == "inactive") current.activeSelfValue = false;
                        else if (w.StartsWith("tag=")) current.tag = w.Substring(4);
                    }
                }
                else if (line.StartsWith("+"))
                    last = Objects.NewComponent(FindType(line.Substring(1).Trim()), current);
                else
                {
                    int eq = line.IndexOf('=');
                    string field = line.Substring(0, eq).Trim(), value = line.Substring(eq + 1).Trim();
                    Component target = last;
                    FieldInfo f = null;
                    foreach (Component c in current.components.AsEnumerable().Reverse())
                        if ((f = Serialized.Field(c.GetType(), field)) != null) { target = c; break; }
                    if (f == null) throw new InvalidDataException("No field " + field + " on " + current.name);
                    if (value.StartsWith("#")) refs.Add(() => f.SetValue(target, Reference(value.Substring(1), f.FieldType, roots, rootName != null)));
                    else if (value == "None") arrays[Serialized.Key(target, f)] = -1;
                    else if (f.FieldType.IsArray || IsList(f.FieldType)) arrays[Serialized.Key(target, f)] = int.Parse(value);
                    else f.SetValue(target, Parse(value, f.FieldType));
                }
            }
            foreach (Action a in refs) a();
            foreach (GameObject go in built.ToArray())
                foreach (Component c in go.components.ToArray())
                    Serialized.Fill(c, arrays, built);
            return roots;
        }

        static GameObject Path(string path, List<GameObject> roots, List<GameObject> built, bool asset, bool prefab)
        {
            string[] parts = path.Split('/');
            GameObject go = prefab ? roots[0] : roots.FirstOrDefault(r => r.name == parts[0]);
            int start = prefab && parts[0] != roots[0].name ? 0 : 1;
            if (go == null)
            {
                go = new GameObject(parts[0], asset);
                roots.Add(go); built.Add(go);
            }
            for (int i = start; i < parts.Length; i++)
            {
                Transform t = go.transform.Find(parts[i]);
                if (t == null)
                {
                    var child = new GameObject(parts[i], asset);
                    child.transform.SetParent(go.transform, false);
                    built.Add(child);
                    t = child.transform;
                }
                go = t.gameObject;
            }
            return go;
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static object Reference(string path, Type type, List<GameObject> roots, bool prefab)
        {
            string[] parts = prefab ? new[] { roots[0].name, path } : path.Split(new[] { '/' }, 2);
            GameObject root = roots.FirstOrDefault(r => r.name == parts[0]);
            Transform t = root == null ? null : parts.Length == 1 || parts[1] == "" ? root.transform : root.transform.Find(parts[1]);
            if (t == null) throw new InvalidDataException("No object " + path);
            return type == typeof(GameObject) ? (object)t.gameObject : t.gameObject.GetComponent(type);
        }

        internal static object Parse(string value, Type type)
        {
            if (value.StartsWith("@")) return Resources.Load(value.Substring(1), type);
            if (type.IsEnum) return Enum.Parse(type, value);
            if (type == typeof(string)) return value.Trim('"');
            if (type == typeof(bool)) return bool.Parse(value);
            if (type == typeof(Vector2) || type == typeof(Vector3))
            {
                float[] v = value.Split(',').Select(x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                return type == typeof(Vector2) ? (object)new Vector2(v[0], v[1]) : new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0);
            }
            return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>A blank asset of the type asked for: missing art stands as a placeholder.</summary>
        internal static Object Blank(Type type, string name)
        {
            if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(2, 2) { name = name }, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(2, 2) { name = name };
            if (type == typeof(AudioClip)) return new AudioClip(name, 1f);
            if (type == typeof(AnimationClip) || type == typeof(Material) || type == typeof(Font) || type == typeof(Shader))
            {
                var o = (Object)Activator.CreateInstance(type, true);
                o.name = name;
                return o;
            }
            return null;
        }

        internal static Object Copy(Object original)
        {
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            foreach (FieldInfo f in original.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsInitOnly) f.SetValue(copy, f.GetValue(original));
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }

    internal static class Serialized
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static string Key(Component c, FieldInfo f) { return c.GetHashCode() + ":" + f.Name; }

        internal static FieldInfo Field(Type type, string name)
        {
            return Fields(type).FirstOrDefault(f => f.Name == name);
        }

        /// <summary>The fields Unity serialises: public or [SerializeField], not static, const or [NonSerialized].</summary>
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
                        && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null)
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.Name.Contains("<"))
                        yield return f;
        }

        static bool OwnType(Type t) { return t.Assembly != typeof(Object).Assembly; }

        /// <summary>Fills what Unity's deserialisation would: placeholders, arrays, events, "" strings.</summary>
        internal static void Fill(Component c, Dictionary<string, int> arrays, List<GameObject> built)
        {
            if (!OwnType(c.GetType())) return;
            foreach (FieldInfo f in Fields(c.GetType()))
            {
                Type ft = f.FieldType;
                object value = f.GetValue(c);
                if (ft == typeof(string)) { if (value == null) f.SetValue(c, ""); continue; }
                if (value != null && !(value is Object o && o == null) || arrays.TryGetValue(Key(c, f), out int n) && n < 0) continue;
                // Each element of a sized array or list is filled with a placeholder too, where
                // Unity leaves an empty reference element null.
                if (ft.IsArray)
                {
                    Array arr = Array.CreateInstance(ft.GetElementType(), n);
                    for (int i = 0; i < n; i++) arr.SetValue(Placeholder(c, ft.GetElementType(), f.Name + i, built), i);
                    f.SetValue(c, arr);
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var list = (IList)Activator.CreateInstance(ft);
                    for (int i = 0; i < n; i++) list.Add(Placeholder(c, ft.GetGenericArguments()[0], f.Name + i, built));
                    f.SetValue(c, list);
                }
                else if (typeof(Events.UnityEventBase).IsAssignableFrom(ft)) f.SetValue(c, Activator.CreateInstance(ft));
                else if (typeof(Object).IsAssignableFrom(ft)) f.SetValue(c, Placeholder(c, ft, f.Name, built));
            }
        }

        static object Placeholder(Component owner, Type type, string name, List<GameObject> built)
        {
            if (!typeof(Object).IsAssignableFrom(type))
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            // An empty reference to a GameObject or an engine component gets a new child object
            // made under the owner (a GameObject one inactive), where Unity leaves such a
            // reference null.
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) && !OwnType(type))
            {
                var child = new GameObject(name, owner.gameObject.isAsset);
                child.transform.SetParent(owner.transform, false);
                built.Add(child);
                if (type == typeof(GameObject)) { child.activeSelfValue = false; return child; }
                if (typeof(Transform).IsAssignableFrom(type)) return child.transform;
                if (type == typeof(UI.Button)) Objects.NewComponent(typeof(UI.Image), child);  // a button shows an image
                return Objects.NewComponent(type, child);
            }
            // An empty reference to a script type takes the first such component among the objects
            // just built and then all live ones, where Unity leaves it null.
            if (typeof(Component).IsAssignableFrom(type))
            {
                foreach (GameObject g in built.Concat(Objects.Live()))
                {
                    Component found = g.GetComponent(type);
                    if (found != null) return found;
                }
                return null;
            }
            // Textures, sprites, audio clips and the other types Blank names come back as blank
            // assets named after the field, where Unity leaves an empty asset reference null.
            return Assets.Blank(type, name);
        }

        /// <summary>Instantiate's copy of a component's serialised fields.</summary>
        internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                object v = f.GetValue(from);
                if (v is Object o) v = o != null && map.TryGetValue(o, out Object m) ? m : v;
                else if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
                {
                    Array copy = (Array)a.Clone();
                    for (int i = 0; i < copy.Length; i++)
                        if (copy.GetValue(i) is Object e && e != null && map.TryGetValue(e, out Object me)) copy.SetValue(me, i);
                    v = copy;
                }
                else if (v is Events.UnityEventBase) v = Activator.CreateInstance(f.FieldType);
                // A List, or any other value not handled above, is set as the same object, shared
                // by both components and with no references remapped; Unity's Instantiate gives
                // the copy its own list, with references into the copied tree pointing at their
                // copies.
                f.SetValue(to, v);
            }
            if (from is Behaviour fb) ((Behaviour)to).enabledValue = fb.enabledValue;
        }
    }
}
