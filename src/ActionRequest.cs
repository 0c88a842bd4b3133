/*
 * Stores a delegate together with the arguments it will get, so the call can be built now and run
 * later through the shared RunAction. Arguments are captured when the request is built. The public
 * fields can still be changed before RunAction, which reads them at call time.
 */
using System;
using JetBrains.Annotations;

[PublicAPI]
public abstract class ActionRequestBase
{
    /// <summary>
    /// Each subclass calls its stored delegate with its stored arguments.
    /// </summary>
    public abstract void RunAction();
}

[PublicAPI]
public class ActionRequestBasic : ActionRequestBase
{
    /// <summary>
    /// Read only when RunAction runs, so replacing it after construction changes what is called.
    /// </summary>
    public Action Action;

    public ActionRequestBasic(Action action)
    {
        Action = action;
    }

    public override void RunAction()
    {
        Action();
    }
}

[PublicAPI]
public class ActionRequest<T1> : ActionRequestBase
{
    public Action<T1> Action;
    public T1 Data;

    public ActionRequest(Action<T1> action, T1 data)
    {
        Action = action;
        Data = data;
    }

    public override void RunAction()
    {
        // Data is read at call time, so a value assigned to the field after construction is the
        // one passed.
        Action(Data);
    }
}

[PublicAPI]
public class ActionRequest<T1, T2> : ActionRequestBase
{
    public Action<T1, T2> Action;
    public T1 Data1;
    public T2 Data2;

    public ActionRequest(Action<T1, T2> action, T1 data1, T2 data2)
    {
        Action = action;
        Data1 = data1;
        Data2 = data2;
    }

    public override void RunAction()
    {
        // Arguments go in declaration order: Data1 to the first parameter, Data2 to the second.
        Action(Data1, Data2);
    }
}

[PublicAPI]
public class ActionRequest<T1, T2, T3> : ActionRequestBase
{
    public Action<T1, T2, T3> Action;
    public T1 Data1;
    public T2 Data2;
    public T3 Data3;

    public ActionRequest(Action<T1, T2, T3> action, T1 data1, T2 data2, T3 data3)
    {
        Action = action;
        Data1 = data1;
        Data2 = data2;
        Data3 = data3;
    }

    public override void RunAction()
    {
        Action(Data1, Data2, Data3);
    }
}

[PublicAPI]
public class ActionRequest<T1, T2, T3, T4> : ActionRequestBase
{
    public Action<T1, T2, T3, T4> Action;
    public T1 Data1;
    public T2 Data2;
    public T3 Data3;
    public T4 Data4;

    public ActionRequest(Action<T1, T2, T3, T4> action, T1 data1, T2 data2, T3 data3, T4 data4)
    {
        Action = action;
        Data1 = data1;
        Data2 = data2;
        Data3 = data3;
        Data4 = data4;
    }

    public override void RunAction()
    {
        Action(Data1, Data2, Data3, Data4);
    }
}
