// Stand-in for the Unity engine: reads the plain JSON files that replace Unity's prefab and scene files.
//
// A prefab, Resources/<path>.json, is one GameObject node:
//   {
//     "name": "HealthBar",                 (default "GameObject")
//     "active": true,                      (activeSelf, default true)
//     "layer": 0,                          (default 0)
//     "position": [x, y, z],               (localPosition, z optional, default 0)
//     "scale": [x, y, z] or s,             (localScale, default 1; one number = uniform)
//     "rotation": z,                       (localEulerAngles.z in degrees, default 0)
//     "components": [ { "type": "HealthBar", "enabled": true, "fieldName": value, ... } ],
//     "children": [ ...nodes... ]
//   }
// A scene, Resources/Scenes/<name>.json, is a JSON array of root nodes, or { "objects": [ ...nodes... ] }.
//
// Component "type" is a class name (simple, or full name for nested/ambiguous ones) looked up in the game's
// assembly "Game", then in the engine stand-in, then in every loaded assembly. A Transform-derived type (for
// example "RectTransform") replaces the node's Transform. Every other key of a component (and of a plain object)
// sets the field of that name (public or private, through the class hierarchy), else a settable property.
// Values:
//   number, string, true/false         numbers into any numeric field (or a type with an implicit conversion from
//                                      double/float/long/int), enums by name (or number)
//   [a, b, ...]                        array or List<T>; into a struct it fills its fields in order ([x, y, z],
//                                      [r, g, b, a])
//   {"ref": "a/b"}                     an object of the same file: in a prefab a child path from the root as
//                                      Transform.Find takes it ("" is the root); in a scene the first name is the
//                                      root object's. Gives the GameObject, or the component of the field's type.
//   {"res": "path"}                    Resources.Load(path) as the field's type (a prefab, a component on it, a
//                                      TextAsset, a Sprite: blank when there is no file)
//   {"type": "ClassName", ...}         a new object of that class (ScriptableObject, [Serializable] class or
//   { ...fields... }                   struct) with those fields; without "type" the field's own type
//   null                               null / default
//   [{"ref": "a/b", "method": "M"}, …]   into a UnityEvent (a Button's "onClick", an EventTrigger entry's
//                                      "callback"): its persistent calls, each the method M of the component on
//                                      that object that has it, with no argument, or with "arg": a string, number
//                                      or bool (for example {"ref": "Canvas/Controls", "method": "OnMouseDown",
//                                      "arg": "leftbtn"}). EventTrigger: "triggers": [{"eventID": "PointerDown",
//                                      "callback": [ …calls… ]}, …]
// A class with a field named "type" gives its class name as "class" instead (a component: {"class": "X", "type": 1});
// then "type" sets the field.
// All objects and components of a file exist before any value is set, so references may point forward.
// A prefab stays an inactive template (no Awake) until instantiated; a scene's objects enter the scene, and the
// active ones get Awake/OnEnable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class PrefabLoader
    {
        private sealed class Context
        {
            public string file;
            public GameObject root;
            public List<GameObject> sceneRoots;
            public readonly List<KeyValuePair<object, JsonElement>> pending = new List<KeyValuePair<object, JsonElement>>();
        }

        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static GameObject LoadPrefab(string file)
        {
            using (JsonDocument doc = Parse(file))
            {
                Context ctx = new Context { file = file };
                ctx.root = Build(doc.RootElement, null, ctx);
                ApplyPending(ctx);
                return ctx.root;
            }
        }

        internal static void LoadScene(string file)
        {
            using (JsonDocument doc = Parse(file))
            {
                JsonElement list = doc.RootElement;
                if (list.ValueKind == JsonValueKind.Object)
                {
                    list = list.GetProperty("objects");
                }
                Context ctx = new Context { file = file, sceneRoots = new List<GameObject>() };
                foreach (JsonElement node in list.EnumerateArray())
                {
                    ctx.sceneRoots.Add(Build(node, null, ctx));
                }
                ApplyPending(ctx);
                foreach (GameObject go in ctx.sceneRoots)
                {
                    EngineHost.AddToScene(go);
                }
            }
        }

        internal static Object LoadObject(string file, Type type)
        {
            using (JsonDocument doc = Parse(file))
            {
                return (Object)Convert(doc.RootElement, type, new Context { file = file });
            }
        }

        private static JsonDocument Parse(string file)
        {
            JsonDocumentOptions options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            return JsonDocument.Parse(File.ReadAllBytes(file), options);
        }

        private static GameObject Build(JsonElement node, Transform parent, Context ctx)
        {
            JsonElement value;
            JsonElement components = node.TryGetProperty("components", out value) ? value : default(JsonElement);
            Type transformType = typeof(Transform);
            List<KeyValuePair<Type, JsonElement>> parts = new List<KeyValuePair<Type, JsonElement>>();
            if (components.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement entry in components.EnumerateArray())
                {
                    string typeName = (entry.TryGetProperty("class", out value) ? value : entry.GetProperty("type")).GetString();
                    Type type = FindType(typeName);
                    if (type == null || !typeof(Component).IsAssignableFrom(type))
                    {
                        Debug.LogError(ctx.file + ": no component type " + typeName);
                        continue;
                    }
                    if (typeof(Transform).IsAssignableFrom(type))
                    {
                        transformType = type;
                    }
                    parts.Add(new KeyValuePair<Type, JsonElement>(type, entry));
                }
            }
            GameObject go = new GameObject(node.TryGetProperty("name", out value) ? value.GetString() : "GameObject", transformType);
            go.activeFlag = !node.TryGetProperty("active", out value) || value.GetBoolean();
            go.layer = node.TryGetProperty("layer", out value) ? value.GetInt32() : 0;
            Transform t = go.transform;
            if (node.TryGetProperty("position", out value))
            {
                t.localPosition = ToVector(value, 0f);
            }
            if (node.TryGetProperty("scale", out value))
            {
                t.localScale = value.ValueKind == JsonValueKind.Number ? new Vector3(value.GetSingle(), value.GetSingle(), value.GetSingle()) : ToVector(value, 1f);
            }
            if (node.TryGetProperty("rotation", out value))
            {
                t.localEulerAngles = new Vector3(0f, 0f, value.GetSingle());
            }
            if (parent != null)
            {
                t.AttachTo(parent);
            }
            foreach (KeyValuePair<Type, JsonElement> part in parts)
            {
                Component c = typeof(Transform).IsAssignableFrom(part.Key) ? t : go.AttachComponent(part.Key);
                if (part.Value.TryGetProperty("enabled", out value) && c is Behaviour)
                {
                    ((Behaviour)c).enabled = value.GetBoolean();
                }
                ctx.pending.Add(new KeyValuePair<object, JsonElement>(c, part.Value));
            }
            if (node.TryGetProperty("children", out value))
            {
                foreach (JsonElement child in value.EnumerateArray())
                {
                    Build(child, t, ctx);
                }
            }
            return go;
        }

        private static Vector3 ToVector(JsonElement array, float defaultZ)
        {
            float[] v = { 0f, 0f, defaultZ };
            int i = 0;
            foreach (JsonElement e in array.EnumerateArray())
            {
                v[i++] = e.GetSingle();
            }
            return new Vector3(v[0], v[1], v[2]);
        }

        private static void ApplyPending(Context ctx)
        {
            foreach (KeyValuePair<object, JsonElement> item in ctx.pending)
            {
                SetMembers(item.Key, item.Value, ctx);
            }
        }

        private static void SetMembers(object target, JsonElement obj, Context ctx)
        {
            foreach (JsonProperty p in obj.EnumerateObject())
            {
                if (p.Name == "class" || (p.Name == "type" && !obj.TryGetProperty("class", out _)) || (p.Name == "enabled" && target is Component))
                {
                    continue;
                }
                SetMember(target, p.Name, p.Value, ctx);
            }
        }

        private static void SetMember(object target, string name, JsonElement value, Context ctx)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Members);
                if (f != null)
                {
                    f.SetValue(target, Convert(value, f.FieldType, ctx));
                    return;
                }
                PropertyInfo p = t.GetProperty(name, Members);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(target, Convert(value, p.PropertyType, ctx));
                    return;
                }
            }
            Debug.LogWarning(ctx.file + ": " + target.GetType().Name + " has no field or property " + name);
        }

        private static object Convert(JsonElement e, Type type, Context ctx)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Null:
                    return type.IsValueType ? Activator.CreateInstance(type) : null;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return e.GetBoolean();
                case JsonValueKind.String:
                    if (type.IsEnum)
                    {
                        return Enum.Parse(type, e.GetString());
                    }
                    return type == typeof(string) || type == typeof(object) ? e.GetString() : System.Convert.ChangeType(e.GetString(), type, CultureInfo.InvariantCulture);
                case JsonValueKind.Number:
                    return ConvertNumber(e, type, ctx);
                case JsonValueKind.Array:
                    return ConvertArray(e, type, ctx);
                default:
                    return ConvertObject(e, type, ctx);
            }
        }

        private static object ConvertNumber(JsonElement e, Type type, Context ctx)
        {
            if (type.IsEnum)
            {
                return Enum.ToObject(type, e.GetInt64());
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                long whole;
                object number = e.TryGetInt64(out whole) ? whole : (object)e.GetDouble();
                return System.Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
            }
            if (type == typeof(object))
            {
                return e.GetDouble();
            }
            foreach (Type from in new[] { typeof(double), typeof(float), typeof(long), typeof(int) })
            {
                MethodInfo op = type.GetMethod("op_Implicit", BindingFlags.Public | BindingFlags.Static, null, new[] { from }, null);
                if (op != null && op.ReturnType == type)
                {
                    return op.Invoke(null, new[] { System.Convert.ChangeType(e.GetDouble(), from, CultureInfo.InvariantCulture) });
                }
            }
            throw new InvalidDataException(ctx.file + ": a number can't be a " + type.Name);
        }

        private static object ConvertArray(JsonElement e, Type type, Context ctx)
        {
            int length = e.GetArrayLength();
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                return ConvertEvent(e, type, ctx);
            }
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(type.GetElementType(), length);
                int i = 0;
                foreach (JsonElement item in e.EnumerateArray())
                {
                    array.SetValue(Convert(item, type.GetElementType(), ctx), i++);
                }
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in e.EnumerateArray())
                {
                    list.Add(Convert(item, type.GetGenericArguments()[0], ctx));
                }
                return list;
            }
            if (type.IsValueType)
            {
                object boxed = Activator.CreateInstance(type);
                FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
                int i = 0;
                foreach (JsonElement item in e.EnumerateArray())
                {
                    fields[i].SetValue(boxed, Convert(item, fields[i].FieldType, ctx));
                    i++;
                }
                return boxed;
            }
            throw new InvalidDataException(ctx.file + ": an array can't be a " + type.Name);
        }

        private static object ConvertEvent(JsonElement e, Type type, Context ctx)
        {
            UnityEventBase unityEvent = (UnityEventBase)Activator.CreateInstance(type);
            foreach (JsonElement call in e.EnumerateArray())
            {
                string path = call.GetProperty("ref").GetString();
                string method = call.GetProperty("method").GetString();
                JsonElement arg;
                bool hasArg = call.TryGetProperty("arg", out arg);
                GameObject go = (GameObject)ResolveRef(path, typeof(GameObject), ctx);
                MethodInfo m = null;
                foreach (Component c in go == null ? new List<Component>() : go.components)
                {
                    m = EngineHost.FindMethod(c.GetType(), method, hasArg ? 1 : 0);
                    if (m != null)
                    {
                        object[] args = hasArg ? new[] { Convert(arg, m.GetParameters()[0].ParameterType, ctx) } : null;
                        unityEvent.AddPersistentCall(c, m, args);
                        break;
                    }
                }
                if (m == null)
                {
                    Debug.LogWarning(ctx.file + ": no method " + method + " on " + path);
                }
            }
            return unityEvent;
        }

        private static object ConvertObject(JsonElement e, Type type, Context ctx)
        {
            JsonElement value;
            if (e.TryGetProperty("ref", out value))
            {
                return ResolveRef(value.GetString(), type, ctx);
            }
            if (e.TryGetProperty("res", out value))
            {
                return Resources.Load(value.GetString(), type);
            }
            Type actual = type;
            if (e.TryGetProperty("class", out value) || e.TryGetProperty("type", out value))
            {
                actual = FindType(value.GetString());
                if (actual == null)
                {
                    throw new InvalidDataException(ctx.file + ": no type " + value.GetString());
                }
            }
            object instance = typeof(ScriptableObject).IsAssignableFrom(actual) ? ScriptableObject.CreateInstance(actual) : Activator.CreateInstance(actual, true);
            SetMembers(instance, e, ctx);
            return instance;
        }

        private static object ResolveRef(string path, Type type, Context ctx)
        {
            GameObject go = null;
            if (ctx.sceneRoots != null)
            {
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject candidate in ctx.sceneRoots)
                {
                    if (candidate.name == rootName)
                    {
                        Transform found = slash < 0 ? candidate.transform : candidate.transform.Find(path.Substring(slash + 1));
                        go = found == null ? null : found.gameObject;
                        break;
                    }
                }
            }
            else if (ctx.root != null)
            {
                Transform found = path.Length == 0 || path == "." ? ctx.root.transform : ctx.root.transform.Find(path);
                go = found == null ? null : found.gameObject;
            }
            if (go == null)
            {
                Debug.LogWarning(ctx.file + ": no object at " + path);
                return null;
            }
            if (type.IsAssignableFrom(typeof(GameObject)))
            {
                return go;
            }
            Component c = go.GetComponent(type);
            if (c == null)
            {
                Debug.LogWarning(ctx.file + ": no " + type.Name + " on " + path);
            }
            return c;
        }

        // A class by full name, else by simple name: the game's assembly first, then the stand-ins, then the rest.
        internal static Type FindType(string name)
        {
            Type found;
            if (types.TryGetValue(name, out found))
            {
                return found;
            }
            List<Assembly> assemblies = new List<Assembly>();
            try
            {
                assemblies.Add(Assembly.Load("Game"));
            }
            catch (IOException)
            {
            }
            assemblies.Add(typeof(GameObject).Assembly);
            assemblies.AddRange(AppDomain.CurrentDomain.GetAssemblies());
            foreach (Assembly a in assemblies)
            {
                found = a.GetType(name);
                if (found != null)
                {
                    break;
                }
            }
            for (int i = 0; found == null && i < 2 && i < assemblies.Count; i++)
            {
                Type[] all;
                try
                {
                    all = assemblies[i].GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    all = ex.Types;
                }
                foreach (Type t in all)
                {
                    if (t != null && t.Name == name)
                    {
                        found = t;
                        break;
                    }
                }
            }
            types[name] = found;
            return found;
        }
    }
}
