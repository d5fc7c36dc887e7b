// Stand-in for the Unity engine's scene and prefab loading. Scenes and prefabs are not shipped,
// so what they would hold is answered with blank objects: a component's unset inspector fields
// get placeholder objects named after the field (or the scene's registered instance of that
// type), and Instantiate copies an object with its children and serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Placeholder
    {
        private const int MaxDepth = 3;

        /// <summary>The scene's instance of a component type, handed to the fields of that type.</summary>
        public static readonly Dictionary<Type, Component> SceneInstances = new Dictionary<Type, Component>();

        /// <summary>Adds a component without Awake, as a scene being loaded holds it.</summary>
        public static Component Attach(GameObject go, Type type)
        {
            return go.Attach(type);
        }

        /// <summary>Awake and OnEnable, as after a scene is loaded.</summary>
        public static void Awaken(Component component)
        {
            Engine.Awaken(component);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            Component c = go.Attach(type);
            Fill(c, 0);
            Engine.Awaken(c, true);
            return c;
        }

        public static void Fill(Component component)
        {
            Fill(component, 0);
        }

        /// <summary>The fields the inspector shows: public ones and [SerializeField] ones.</summary>
        public static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly)
                        yield return f;
        }

        private static void Fill(Component component, int depth)
        {
            foreach (FieldInfo field in SerializedFields(component.GetType()))
            {
                object value = field.GetValue(component);
                if (value is Object ? (Object)value != null : value != null)
                    continue;
                Type type = field.FieldType;
                if (type == typeof(GameObject))
                    value = Child(component.gameObject, field.Name, field.Name.ToLowerInvariant().Contains("prefab"));
                else if (typeof(Component).IsAssignableFrom(type))
                    value = FieldComponent(component, field, depth);
                else if (type.IsArray && typeof(Object).IsAssignableFrom(type.GetElementType()))
                    value = Array.CreateInstance(type.GetElementType(), 0);
                else if (type == typeof(string))
                    value = string.Empty;
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                    value = Activator.CreateInstance(type);
                else if (typeof(UnityEventBase).IsAssignableFrom(type))
                    value = Activator.CreateInstance(type);
                else
                    continue;
                field.SetValue(component, value);
            }
        }

        private static Component FieldComponent(Component owner, FieldInfo field, int depth)
        {
            Type type = field.FieldType;
            Component registered = SceneInstances.Values.FirstOrDefault(c => type.IsInstanceOfType(c) && c != null);
            if (registered != null)
                return registered;
            // Every object has its transform; a field of the owner's own kind, or one past the
            // depth, stays unset.
            if (typeof(Transform).IsAssignableFrom(type))
                return Child(owner.gameObject, field.Name, false).transform;
            if (type.IsAbstract || type.IsAssignableFrom(owner.GetType()) || depth >= MaxDepth)
                return null;
            Component c = Child(owner.gameObject, field.Name, false).Attach(type);
            Fill(c, depth + 1);
            Engine.Awaken(c, true);
            return c;
        }

        private static GameObject Child(GameObject parent, string name, bool asset)
        {
            GameObject child = new GameObject(name, asset || parent.isAsset);
            child.transform.SetParent(parent.transform);
            return child;
        }
    }

    internal static class Cloner
    {
        private static readonly Type[] EngineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

        public static Object Clone(Object original, Transform parent)
        {
            GameObject go = original as GameObject;
            Component component = original as Component;
            if (go == null && component == null)
                return original.MemberwiseCopy();
            GameObject source = go != null ? go : component.gameObject;

            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject copy = CopyTree(source, map);
            foreach (KeyValuePair<object, object> pair in map.ToList())
                if (pair.Key is Component)
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent);
            copy.SetActive(source.activeSelf);
            return go != null ? (Object)copy : (Object)map[component];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name, false);
            copy.SetActiveQuietly(false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
                if (!(c is Transform) && !c.destroyed)
                    map[c] = copy.Attach(c.GetType());
            foreach (Transform child in source.transform.children)
            {
                if (child.destroyed)
                    continue;
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform);
                childCopy.SetActiveQuietly(child.gameObject.activeSelf);
            }
            return copy;
        }

        private static void CopyFields(Component source, Component copy, Dictionary<object, object> map)
        {
            bool engineType = source.GetType().Assembly == typeof(Object).Assembly;
            IEnumerable<FieldInfo> fields = engineType ? AllFields(source.GetType()) : Placeholder.SerializedFields(source.GetType());
            foreach (FieldInfo field in fields)
            {
                if (typeof(UnityEventBase).IsAssignableFrom(field.FieldType))
                {
                    if (field.GetValue(copy) == null)
                        field.SetValue(copy, Activator.CreateInstance(field.FieldType));
                    continue;
                }
                field.SetValue(copy, CopyValue(field.GetValue(source), map));
            }
            if (source is Behaviour)
                ((Behaviour)copy).enabled = ((Behaviour)source).enabled;
        }

        private static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (Type t = type; t != null && !EngineBases.Contains(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly)
                        yield return f;
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            object mapped;
            if (value is Object && map.TryGetValue(value, out mapped))
                return mapped;
            if (value is Array)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(value.GetType().GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                    copy.SetValue(CopyValue(source.GetValue(i), map), i);
                return copy;
            }
            if (value is IList && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value)
                    copy.Add(CopyValue(item, map));
                return copy;
            }
            return value;
        }
    }
}
