/*
 * Action requests whose first delegate argument is ReturnData, a field these classes never set
 * themselves. Code holding the request fills it in before calling RunAction. Any further
 * arguments, fixed at construction, follow it in order.
 */
using System;
using JetBrains.Annotations;

[PublicAPI]
public abstract class ActionRequestDataBase<T1> : ActionRequestBase
{
    /// <summary>
    /// Filled in by whoever produces the result; if it is never assigned, the delegate gets
    /// default(T1).
    /// </summary>
    public T1 ReturnData;
}

public class ActionRequestData<T1> : ActionRequestDataBase<T1>
{
    public Action<T1> Action;

    public ActionRequestData(Action<T1> action)
    {
        Action = action;
    }

    public override void RunAction()
    {
        // Only ReturnData is passed, as it stands when RunAction runs.
        Action(ReturnData);
    }
}

public class ActionRequestData<T1, T2> : ActionRequestDataBase<T1>
{
    public Action<T1, T2> Action;
    public T2 Data;

    public ActionRequestData(Action<T1, T2> action, T2 data)
    {
        Action = action;
        Data = data;
    }

    public override void RunAction()
    {
        // ReturnData comes first and Data second, matching the Action<T1, T2> parameter order.
        Action(ReturnData, Data);
    }
}

public class ActionRequestData<T1, T2, T3> : ActionRequestDataBase<T1>
{
    public Action<T1, T2, T3> Action;
    public T2 Data1;
    public T3 Data2;

    public ActionRequestData(Action<T1, T2, T3> action, T2 data1, T3 data2)
    {
        Action = action;
        Data1 = data1;
        Data2 = data2;
    }

    public override void RunAction()
    {
        Action(ReturnData, Data1, Data2);
    }
}

public class ActionRequestData<T1, T2, T3, T4> : ActionRequestDataBase<T1>
{
    public Action<T1, T2, T3, T4> Action;
    public T2 Data1;
    public T3 Data2;
    public T4 Data3;

    public ActionRequestData(Action<T1, T2, T3, T4> action, T2 data1, T3 data2, T4 data3)
    {
        Action = action;
        Data1 = data1;
        Data2 = data2;
        Data3 = data3;
    }

    public override void RunAction()
    {
        Action(ReturnData, Data1, Data2, Data3);
    }
}
