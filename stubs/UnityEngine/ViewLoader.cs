// Reads a view (a prefab kept as plain text under Resources/) into a GameObject tree outside the scene.
//
// One line per GameObject, indented under its parent ('#' starts a comment line):
//   name [key=value ...] [Component | Component(member=value, ...) ...]
// Object keys: pos=x,y,z (local position), rot=x,y,z (local Euler angles), scale=x,y,z or scale=s,
// tag=Name, layer=Name (a layer name) and active=0.
// A component's members (fields or settable properties) take: numbers, words, "quoted text",
// vectors, colours and rects as numbers separated by spaces, #name (an object of this view, or its
// component of the member's type), @path (another view, or the placeholder sprite, texture,
// material or sound of that path), or a list of those for an array.
// An Animation's clips (an Animator's states) are a list of name:length[:loop][>event]: the clip
// plays for length seconds (again and again with loop) and calls the event on the object's scripts
// at its end. A clip of an Animation may end in +object for each object of the view it shows while
// it plays (+object! for one it leaves shown after its end).
// The serialized fields of the game's scripts that are left empty are wired by name: to the object
// named like the field (under the script's object first, then anywhere in the view): its component of
// the field's type, its GameObject or its Transform; an array takes every object of that name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    internal static class ViewLoader
    {
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static GameObject Load(string file)
        {
            var objects = new List<GameObject>();
            var stack = new List<KeyValuePair<int, GameObject>>();
            var settings = new List<Action>();
            bool was = Engine.BuildingPrefab;
            Engine.BuildingPrefab = true;
            try
            {
                int number = 0;
                foreach (string raw in File.ReadAllLines(file))
                {
                    number++;
                    string line = raw.TrimEnd();
                    string text = line.TrimStart();
                    if (text.Length == 0 || text.StartsWith("#")) continue;
                    int indent = line.Length - text.Length;
                    while (stack.Count > 0 && stack[stack.Count - 1].Key >= indent) stack.RemoveAt(stack.Count - 1);
                    if (stack.Count == 0 && objects.Count > 0) throw new FormatException("a view has one root object");
                    string where = file + ":" + number;
                    GameObject go = ParseObject(text, where, objects, settings);
                    if (stack.Count > 0)
                    {
                        go.transform.m_parent = stack[stack.Count - 1].Value.transform;
                        go.transform.m_parent.m_children.Add(go.transform);
                    }
                    stack.Add(new KeyValuePair<int, GameObject>(indent, go));
                    objects.Add(go);
                }
            }
            finally { Engine.BuildingPrefab = was; }
            foreach (Action set in settings) set();
            foreach (GameObject go in objects)
                foreach (Component c in go.m_components)
                    if (c.GetType().Assembly != typeof(Object).Assembly) Wire(c, objects);
            return objects[0];
        }

        static GameObject ParseObject(string text, string where, List<GameObject> objects, List<Action> settings)
        {
            List<string> tokens = Split(text, ' ');
            var go = new GameObject(Unquote(tokens[0]));
            foreach (string token in tokens.Skip(1))
            {
                int paren = token.IndexOf('('), eq = token.IndexOf('=');
                if (eq > 0 && (paren < 0 || eq < paren))
                {
                    string key = token.Substring(0, eq), value = token.Substring(eq + 1);
                    float[] n = key == "tag" || key == "layer" ? null : Numbers(value.Replace(',', ' '));
                    switch (key)
                    {
                        case "pos": go.transform.localPosition = new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0f); break;
                        case "rot": go.transform.localRotation = Quaternion.Euler(n[0], n[1], n[2]); break;
                        case "scale": go.transform.localScale = n.Length == 1 ? Vector3.one * n[0] : new Vector3(n[0], n[1], n[2]); break;
                        case "tag": go.tag = value; break;
                        case "layer": go.layer = LayerMask.NameToLayer(value); break;
                        case "active": go.m_activeSelf = value != "0"; break;
                        default: throw new FormatException(where + ": unknown key " + key);
                    }
                    continue;
                }
                string typeName = paren < 0 ? token : token.Substring(0, paren);
                Component c = go.AddComponentInternal(FindType(typeName, where));
                if (paren < 0) continue;
                foreach (string arg in Split(token.Substring(paren + 1, token.Length - paren - 2), ','))
                {
                    int e = arg.IndexOf('=');
                    if (e < 0) throw new FormatException(where + ": expected member=value in " + arg);
                    string member = arg.Substring(0, e).Trim(), value = arg.Substring(e + 1).Trim();
                    settings.Add(() => SetMember(c, member, value, objects, where));
                }
            }
            return go;
        }

        static void SetMember(Component c, string member, string value, List<GameObject> objects, string where)
        {
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(member, Members | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(c, Parse(value, f.FieldType, objects, where)); return; }
                PropertyInfo p = t.GetProperty(member, Members | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite) { p.SetValue(c, Parse(value, p.PropertyType, objects, where), null); return; }
            }
            throw new FormatException(where + ": " + c.GetType().Name + " has no member " + member);
        }

        static object Parse(string value, Type type, List<GameObject> objects, string where)
        {
            if (type.IsArray)
            {
                List<string> items = Split(value, ' ');
                Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(Parse(items[i], type.GetElementType(), objects, where), i);
                return array;
            }
            if (typeof(Object).IsAssignableFrom(type)) return Reference(value, type, objects, where);
            if (type == typeof(string)) return Unquote(value);
            if (type == typeof(bool)) return value == "1" || value == "true";
            if (type.IsEnum) return Enum.Parse(type, value);
            if (type.IsPrimitive) return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            float[] n = Numbers(value);
            if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0f);
            if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
            if (type == typeof(Color)) return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f);
            if (type == typeof(Rect)) return new Rect(n[0], n[1], n[2], n[3]);
            if (type == typeof(Quaternion)) return Quaternion.Euler(n[0], n[1], n[2]);
            throw new FormatException(where + ": cannot read a " + type.Name + " from " + value);
        }

        static Object Reference(string value, Type type, List<GameObject> objects, string where)
        {
            GameObject go;
            if (value.StartsWith("@") && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
                return Resources.Load(value.Substring(1), type);
            if (value.StartsWith("@"))
            {
                go = Resources.Load<GameObject>(value.Substring(1));
                if (go == null) throw new FileNotFoundException(where + ": no view " + value);
            }
            else
            {
                go = objects.FirstOrDefault(o => o.name == value.TrimStart('#'));
                if (go == null) throw new FormatException(where + ": no object " + value);
            }
            return Pick(go, type);
        }

        static Object Pick(GameObject go, Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Object)) return go;
            return go.GetComponent(type);
        }

        /// <summary>Fills the script's empty serialized fields from the objects named like them.</summary>
        static void Wire(Component c, List<GameObject> objects)
        {
            List<GameObject> own = objects.Where(o => o != c.gameObject && o.transform.IsChildOf(c.transform)).ToList();
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Members | BindingFlags.DeclaredOnly))
                {
                    if (!Cloner.Serialized(f)) continue;
                    Type element = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
                    if (!typeof(Object).IsAssignableFrom(element)) continue;
                    object current = f.GetValue(c);
                    var array = current as Array;
                    if (array == null ? (Object)current != null : array.Cast<Object>().Any(o => o != null)) continue;
                    List<GameObject> named = own.Where(o => o.name == f.Name).ToList();
                    if (named.Count == 0) named = objects.Where(o => o.name == f.Name).ToList();
                    if (named.Count == 0) continue;
                    if (!f.FieldType.IsArray) { f.SetValue(c, Pick(named[0], element)); continue; }
                    Array items = Array.CreateInstance(element, named.Count);
                    for (int i = 0; i < named.Count; i++) items.SetValue(Pick(named[i], element), i);
                    f.SetValue(c, items);
                }
        }

        static Type FindType(string name, string where)
        {
            Type type;
            if (s_types.TryGetValue(name, out type)) return type;
            type = Type.GetType("UnityEngine." + name) ?? AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(name)).FirstOrDefault(t => t != null && typeof(Component).IsAssignableFrom(t));
            if (type == null) throw new FormatException(where + ": no component type " + name);
            return s_types[name] = type;
        }

        static float[] Numbers(string value)
        {
            return value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        }

        static string Unquote(string s) { return s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2).Replace("\\n", "\n") : s; }

        /// <summary>Splits at the separator outside quotes and parentheses.</summary>
        static List<string> Split(string text, char separator)
        {
            var parts = new List<string>();
            var current = new StringBuilder();
            int depth = 0;
            bool quoted = false;
            foreach (char ch in text)
            {
                if (ch == '"') quoted = !quoted;
                else if (!quoted && ch == '(') depth++;
                else if (!quoted && ch == ')') depth--;
                if (ch == separator && !quoted && depth == 0)
                {
                    if (current.ToString().Trim().Length > 0) parts.Add(current.ToString().Trim());
                    current.Clear();
                }
                else current.Append(ch);
            }
            if (current.ToString().Trim().Length > 0) parts.Add(current.ToString().Trim());
            return parts;
        }
    }
}
