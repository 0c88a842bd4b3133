/*
 * Base for callback-style tasks: the caller fills Args and the worker sets ReturnData. OnSuccess
 * or OnError then sets WasSuccessful and runs the callback. FireCallback leaves the flag alone and
 * does nothing when no callback is set.
 */
using UnityEngine;

public abstract class TaskArgs
{
  public bool WasSuccessful = true;
}

public abstract class AsyncTask<T1, T2> where T2 : TaskArgs
{
  public delegate void OnFinishedCallback(T1 returnData, T2 args);

  public event OnFinishedCallback Callback;

  public T1 ReturnData;
  public T2 Args;

  protected AsyncTask(OnFinishedCallback callback, T2 args)
  {
    Callback = callback;
    Args = args;
  }

  public void OnSuccess()
  {
    Args.WasSuccessful = true;
    FireCallback();
  }

  public virtual void OnError()
  {
    Args.WasSuccessful = false;
    FireCallback();
  }

  public void FireCallback()
  {
    if (Callback != null)
    {
      Callback(ReturnData, Args);
    }
  }
}
