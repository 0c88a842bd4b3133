/// <summary>
/// Bundles the handlers for one request outcome: a success action, an optional "no" action and an
/// error delegate. Each Fire method runs its handler only when it is set, so an unset handler is
/// skipped without error, including OnNo when the two-argument constructor is used.
/// </summary>
public class HttpRequestCallback
{
    public ActionRequestBase OnSuccess;
    public ActionRequestBase OnNo;
    public HttpRequest.ErrorDelegate OnError;

    public HttpRequestCallback(ActionRequestBase onSuccess, HttpRequest.ErrorDelegate onError)
    {
        OnSuccess = onSuccess;
        OnError = onError;
    }

    public HttpRequestCallback(ActionRequestBase onSuccess, HttpRequest.ErrorDelegate onError, ActionRequestBase onNo)
    {
        OnSuccess = onSuccess;
        OnError = onError;
        OnNo = onNo;
    }

    public void FireOnSuccess()
    {
        if (OnSuccess != null)
        {
            OnSuccess.RunAction();
        }
    }

    public void FireOnError(HttpError error)
    {
        if (OnError != null)
        {
            OnError(error);
        }
    }

    public void FireOnNo()
    {
        if (OnNo != null)
        {
            OnNo.RunAction();
        }
    }
}
