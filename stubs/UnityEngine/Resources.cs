/*
 * Stand-in for Unity's Resources.Load: builds a prefab GameObject from the layout file shipped for
 * that path (Resources/<path>.json beside the program). A layout gives a name and, optionally, a
 * tag, a layer, "active": false, the component type names and the children.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, GameObject> s_Loaded = new Dictionary<string, GameObject>();

        /// <summary>
        /// A component name in the layout that no loaded type matches makes this throw
        /// TypeLoadException, whereas Unity's Load reports a missing asset only by returning null.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (!s_Loaded.TryGetValue(path, out GameObject prefab))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                if (!File.Exists(file))
                {
                    return null;
                }
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                {
                    prefab = Build(doc.RootElement, null);
                }
                s_Loaded[path] = prefab;
            }
            if (systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(Object))
            {
                return prefab;
            }
            return prefab.GetComponent(systemTypeInstance);
        }

        private static GameObject Build(JsonElement layout, Transform parent)
        {
            string name = layout.GetProperty("name").GetString();
            bool rect = layout.TryGetProperty("components", out JsonElement comps) && comps.EnumerateArray().Any(c => c.GetString() == "RectTransform");
            GameObject go = GameObject.CreateAsset(name, rect);
            if (parent != null)
            {
                go.transform.SetParentLocal(parent);
            }
            if (layout.TryGetProperty("tag", out JsonElement tag))
            {
                go.tag = tag.GetString();
            }
            if (layout.TryGetProperty("layer", out JsonElement layer))
            {
                go.layer = layer.GetInt32();
            }
            if (layout.TryGetProperty("active", out JsonElement active))
            {
                go.SetActiveQuiet(active.GetBoolean());
            }
            if (rect || layout.TryGetProperty("components", out comps))
            {
                foreach (JsonElement c in comps.EnumerateArray())
                {
                    if (c.GetString() != "RectTransform")
                    {
                        go.AddComponentQuiet(Types.Find(c.GetString()));
                    }
                }
            }
            if (layout.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray())
                {
                    Build(child, go.transform);
                }
            }
            return go;
        }
    }

    // Finds a type by name in the program's assemblies, loading those beside it when needed.
    internal static class Types
    {
        private static bool s_LoadedAll;

        internal static Type Find(string name)
        {
            Type type = Search(name);
            if (type == null && !s_LoadedAll)
            {
                s_LoadedAll = true;
                foreach (string dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                {
                    try
                    {
                        AssemblyName assemblyName = AssemblyName.GetAssemblyName(dll);
                        if (!AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == assemblyName.Name))
                        {
                            Assembly.Load(assemblyName);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                type = Search(name);
            }
            if (type == null)
            {
                throw new TypeLoadException("No type " + name);
            }
            return type;
        }

        private static Type Search(string name)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                Type found = types.FirstOrDefault(t => t.FullName == name) ?? types.FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
