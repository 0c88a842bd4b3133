using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

/// <summary>
/// App-wide event hub: receivers register themselves (forms and managers in their Awake) and are
/// then told about downloads, models, canvas changes, leaving a catalog and logging out. Named
/// events call a method of that name on every receiver that has one, whatever its visibility.
/// </summary>
public class EventManager : MonoBehaviour
{
    private const BindingFlags EventMethodFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    private static EventManager _instance;

    private List<MonoBase> _receivers = new List<MonoBase>();

    public static EventManager Instance
    {
        get
        {
            // Lazily finds or creates the instance, as the forms register from their own Awake,
            // which may run before this object's.
            if (_instance == null)
            {
                _instance = FindObjectOfType<EventManager>();

                if (_instance == null)
                {
                    GameObject go = new GameObject("EventManager");
                    _instance = go.AddComponent<EventManager>();
                }
            }

            return _instance;
        }
    }

    private void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Registering twice keeps a single entry, so a receiver is never called twice per event.
    /// </summary>
    public void RegisterForEvents(MonoBase receiver)
    {
        if (!_receivers.Contains(receiver))
        {
            _receivers.Add(receiver);
        }
    }

    public void RemoveFromEvents(MonoBase receiver)
    {
        _receivers.Remove(receiver);
    }

    public void SignalEvent(string eventName)
    {
        SignalEvent(eventName, null, false);
    }

    /// <summary>
    /// The argument is passed to receivers whose method takes one parameter; methods without
    /// parameters are called without it.
    /// </summary>
    public void SignalEvent(string eventName, object arg)
    {
        SignalEvent(eventName, arg, true);
    }

    public void SignalDownloadProgress(Int64 id, Single progress)
    {
        SignalAll(receiver => receiver.OnDownloadProgress(id, progress));
    }

    public void SignalModelLoaded(EntityObject3D entity)
    {
        SignalAll(receiver => receiver.OnModelLoaded(entity));
    }

    public void SignalModelDestroyed()
    {
        SignalAll(receiver => receiver.OnModelDestroyed());
    }

    public void SignalNewModelShown(EntityObject3D entity)
    {
        SignalAll(receiver => receiver.OnNewModelShown(entity));
    }

    public void SignalOnCanvasUpdateSize()
    {
        SignalAll(receiver => receiver.OnCanvasUpdateSize());
    }

    public void SignalOnExitCatalog()
    {
        SignalAll(receiver => receiver.OnExitCatalog());
    }

    public void SignalOnLogout()
    {
        SignalAll(receiver => receiver.OnLogout());
    }

    // Private

    private void SignalEvent(string eventName, object arg, bool hasArg)
    {
        SignalAll(receiver =>
        {
            MethodInfo method = FindEventMethod(receiver.GetType(), eventName);
            if (method == null)
                return;

            // A one-parameter method gets the argument (null when none was given).
            object[] parameters = method.GetParameters().Length == 0 ? null : new object[] { hasArg ? arg : null };
            try
            {
                method.Invoke(receiver, parameters);
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the receiver's own exception rather than the reflection wrapper.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        });
    }

    /// <summary>
    /// Runs over a copy, so receivers may register or unregister while an event runs; receivers
    /// destroyed before or during the event are skipped.
    /// </summary>
    private void SignalAll(Action<MonoBase> signal)
    {
        _receivers.RemoveAll(receiver => receiver == null);

        foreach (MonoBase receiver in new List<MonoBase>(_receivers))
        {
            if (receiver != null)
                signal(receiver);
        }
    }

    /// <summary>
    /// Walks up the class hierarchy, since private methods of a base class are not returned for
    /// the derived type. Only methods with at most one parameter count as event methods.
    /// </summary>
    private static MethodInfo FindEventMethod(Type type, string eventName)
    {
        for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
        {
            foreach (MethodInfo method in type.GetMethods(EventMethodFlags))
            {
                if (method.Name == eventName && method.GetParameters().Length <= 1)
                    return method;
            }
        }

        return null;
    }
}
