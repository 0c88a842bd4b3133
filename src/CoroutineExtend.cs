/*
 * Gives a coroutine a handle that can be started, stopped, paused or marked as errored, by
 * delegating to a CoroutineState from CoroutineExtendManager. Subclasses must call Init, which
 * creates the state, stores the arguments, subscribes to the state's error event and optionally
 * starts it. Until Init runs, every member works on a null state. When the state reports an error,
 * OnError receives the stored Args and the manual flag.
 */
using System.Collections;
using JetBrains.Annotations;

[PublicAPI]
public abstract class CoroutineExtendBase
{
    internal CoroutineExtendManager.CoroutineState _task;

    public bool HasStarted { get { return _task.HasStarted; } }
    public bool Running { get { return _task.Running; } }
    public bool Paused { get { return _task.Paused; } }

    public void Start()
    {
        _task.Start();
    }

    public void Stop()
    {
        _task.Stop();
    }

    public void Error()
    {
        _task.Error();
    }

    public void Pause()
    {
        _task.Pause();
    }

    public void Unpause()
    {
        _task.Unpause();
    }
}

[PublicAPI]
public abstract class CoroutineExtendBase<T> : CoroutineExtendBase
{
    public T Args;
    public FinishedHandler OnError;

    protected void Init(IEnumerator coroutine, T args, bool autoStart = true)
    {
        Args = args;
        _task = CoroutineExtendManager.CreateTask(coroutine);
        _task.OnError += TaskErrored;
        // With autoStart false the caller must call Start itself.
        if (autoStart)
        {
            Start();
        }
    }

    protected void TaskErrored(bool manual)
    {
        // OnError is checked when the error happens, so it can be assigned after Init.
        if (OnError != null)
        {
            HandleOnError(manual);
        }
    }

    protected void HandleOnError(bool manual)
    {
        OnError(Args, manual);
    }
    public delegate void FinishedHandler(T args, bool manual);
}

[PublicAPI]
public class CoroutineExtend : CoroutineExtendBase<object>
{
    public CoroutineExtend(IEnumerator coroutine, object obj, bool autoStart = true)
    {
        Init(coroutine, obj, autoStart);
    }
}

[PublicAPI]
public class CoroutineWWW<T> : CoroutineExtendBase<T>
{
    public CoroutineWWW(IEnumerator coroutine, T args, bool autoStart = true)
    {
        Init(coroutine, args, autoStart);
    }
}
