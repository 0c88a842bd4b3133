// Stand-in for Unity's message dispatch: finds a script method by name on any visibility (the most
// derived declaration wins) and calls it, as SendMessage and the lifecycle do.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Headless;

namespace UnityEngine
{
    internal static class Messages
    {
        private static readonly Dictionary<string, MethodInfo> _cache = new Dictionary<string, MethodInfo>();

        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // parameterCount: 0 = no parameters only; 1 = prefer one parameter, else none.
        public static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            string key = type.AssemblyQualifiedName + ":" + name + ":" + parameterCount;
            lock (_cache)
            {
                MethodInfo cached;
                if (_cache.TryGetValue(key, out cached)) { return cached; }
                MethodInfo found = null;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                {
                    MethodInfo fallback = null;
                    foreach (MethodInfo m in t.GetMethods(Flags))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition) { continue; }
                        int count = m.GetParameters().Length;
                        if (count == parameterCount)
                        {
                            found = m;
                            break;
                        }
                        if (count == 0 && fallback == null) { fallback = m; }
                    }
                    if (found == null) { found = fallback; }
                }
                _cache[key] = found;
                return found;
            }
        }

        // Calls methodName on every script of the object that has it; returns whether any had it.
        public static bool Send(GameObject go, string methodName, object value)
        {
            if (go == null) { return false; }
            bool received = false;
            foreach (Component c in go._components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb._destroyed) { continue; }
                received |= SendTo(mb, methodName, value);
            }
            return received;
        }

        public static bool SendTo(MonoBehaviour mb, string methodName, object value)
        {
            MethodInfo method = FindMethod(mb.GetType(), methodName, 1);
            if (method == null) { return false; }
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = null;
            if (parameters.Length == 1)
            {
                args = new[] { Convert(value, parameters[0].ParameterType) };
            }
            try
            {
                method.Invoke(mb, args);
            }
            catch (Exception e)
            {
                Engine.ReportException(e, mb.GetType().Name + "." + methodName);
            }
            return true;
        }

        private static object Convert(object value, Type target)
        {
            if (value == null) { return target.IsValueType ? Activator.CreateInstance(target) : null; }
            if (target.IsInstanceOfType(value)) { return value; }
            AnimationEvent animationEvent = value as AnimationEvent;
            if (animationEvent != null)
            {
                if (target == typeof(string)) { return animationEvent.stringParameter; }
                if (target == typeof(int)) { return animationEvent.intParameter; }
                if (target == typeof(float)) { return animationEvent.floatParameter; }
                if (target.IsEnum) { return Enum.ToObject(target, animationEvent.intParameter); }
                if (typeof(Object).IsAssignableFrom(target) && target.IsInstanceOfType(animationEvent.objectReferenceParameter))
                {
                    return animationEvent.objectReferenceParameter;
                }
                return target.IsValueType ? Activator.CreateInstance(target) : null;
            }
            try
            {
                return System.Convert.ChangeType(value, target);
            }
            catch (Exception)
            {
                return target.IsValueType ? Activator.CreateInstance(target) : null;
            }
        }
    }
}
