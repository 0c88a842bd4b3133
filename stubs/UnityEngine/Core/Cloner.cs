// Stand-in for Unity's Instantiate: copies a GameObject hierarchy with its components' fields the way
// Unity's serializer does (engine components: all their state; scripts: public and [SerializeField]
// fields of serializable types). References to objects inside the copied hierarchy are remapped to
// the copies; delegates bound to them are re-bound; lists, arrays and [Serializable] objects are
// copied deeply.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Headless;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Assembly EngineAssembly = typeof(Object).Assembly;
        private static readonly Dictionary<Type, List<FieldInfo>> _fieldCache = new Dictionary<Type, List<FieldInfo>>();

        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
        }

        public static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original._destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceRoot = original as GameObject;
            Component sourceComponent = original as Component;
            if (sourceComponent != null) { sourceRoot = sourceComponent.gameObject; }
            if (sourceRoot == null)
            {
                Object asset = original.CloneAsset();
                asset.name = original.name + "(Clone)";
                return asset;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(new ReferenceComparer());
            List<Component> sources = new List<Component>();
            GameObject copyRoot = CopyObjects(sourceRoot.transform, map, sources);
            foreach (Component source in sources)
            {
                CopyFields(source, (Component)map[source], map);
            }

            Transform t = copyRoot.transform;
            t._localPosition = sourceRoot.transform._localPosition;
            copyRoot.name = sourceRoot.name + "(Clone)";
            if (parent != null)
            {
                t._parent = parent;
                parent._children.Add(t);
            }
            else
            {
                Engine.AddRoot(copyRoot);
            }
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            else if (parent != null && worldSpace)
            {
                Transform source = sourceRoot.transform;
                t.rotation = source.rotation;
                t.position = source.position;
            }
            Engine.UpdateState(copyRoot);
            return (Object)map[original];
        }

        private static GameObject CopyObjects(Transform source, Dictionary<object, object> map, List<Component> sources)
        {
            GameObject go = source._gameObject;
            GameObject copy = new GameObject(go.name, false);
            copy._activeSelf = go._activeSelf;
            copy.layer = go.layer;
            copy.tag = go.tag;
            copy.hideFlags = go.hideFlags;
            map[go] = copy;
            if (source is RectTransform)
            {
                copy.AddComponent<RectTransform>();
            }
            map[source] = copy._transform;
            sources.Add(source);
            foreach (Component c in go._components)
            {
                if (c is Transform || c._destroyed) { continue; }
                Component componentCopy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(componentCopy);
                map[c] = componentCopy;
                sources.Add(c);
            }
            foreach (Transform child in source._children)
            {
                GameObject childCopy = CopyObjects(child, map, sources);
                childCopy._transform._parent = copy._transform;
                copy._transform._children.Add(childCopy._transform);
            }
            return copy;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (FieldInfo field in Fields(source.GetType()))
            {
                field.SetValue(target, CopyValue(field.GetValue(source), map));
            }
        }

        // Fields Unity would serialize: all state of engine types; public / [SerializeField] fields of others.
        private static List<FieldInfo> Fields(Type type)
        {
            lock (_fieldCache)
            {
                List<FieldInfo> fields;
                if (_fieldCache.TryGetValue(type, out fields)) { return fields; }
                fields = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(Flags))
                    {
                        if (f.IsLiteral || f.IsInitOnly && !t.IsValueType) { continue; }
                        if (f.IsDefined(typeof(NoCopyAttribute), false)) { continue; }
                        if (t.Assembly != EngineAssembly)
                        {
                            if ((f.Attributes & FieldAttributes.NotSerialized) != 0) { continue; }
                            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) { continue; }
                        }
                        fields.Add(f);
                    }
                }
                _fieldCache[type] = fields;
                return fields;
            }
        }

        private static bool IsPlain(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type.IsPointer;
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) { return null; }
            Type type = value.GetType();
            if (IsPlain(type)) { return value; }
            if (type.IsValueType) { return value; }
            object mapped;
            // Through this map an object reached from several fields is copied once and shared by
            // them, whereas Unity's serializer gives each field its own copy of a plain
            // [Serializable] class that is not marked SerializeReference.
            if (map.TryGetValue(value, out mapped)) { return mapped; }
            if (value is Object) { return value; }
            Delegate d = value as Delegate;
            // Unity does not serialize plain delegate fields, so its copy keeps what the script's
            // own initializer gives; here the delegate is carried over and, where its target is in
            // the copied hierarchy, bound to the copy of that target.
            if (d != null) { return Rebind(d, map); }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++) { copy.SetValue(CopyValue(array.GetValue(i), map), i); }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                map[value] = list;
                foreach (object item in (IList)value) { list.Add(CopyValue(item, map)); }
                return list;
            }
            // Dictionary fields are copied entry by entry here, while Unity's serializer skips
            // Dictionary fields and leaves the clone's field as its initializer made it.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>) && type.Assembly == typeof(object).Assembly)
            {
                IDictionary dict = (IDictionary)Activator.CreateInstance(type);
                map[value] = dict;
                foreach (DictionaryEntry entry in (IDictionary)value) { dict[CopyValue(entry.Key, map)] = CopyValue(entry.Value, map); }
                return dict;
            }
            if (type.Assembly == EngineAssembly || type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
            {
                object copy = RuntimeHelpers.GetUninitializedObject(type);
                map[value] = copy;
                if (type.Assembly != EngineAssembly)
                {
                    ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                    if (ctor != null) { ctor.Invoke(copy, null); }
                }
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }

        private static Delegate Rebind(Delegate d, Dictionary<object, object> map)
        {
            Delegate[] list = d.GetInvocationList();
            if (list.Length > 1)
            {
                Delegate combined = null;
                foreach (Delegate single in list) { combined = Delegate.Combine(combined, Rebind(single, map)); }
                return combined;
            }
            object target;
            if (d.Target != null && map.TryGetValue(d.Target, out target))
            {
                return Delegate.CreateDelegate(d.GetType(), target, d.Method);
            }
            return d;
        }
    }
}
