/// <summary>
/// A component whose answer succeeds or fails. The callbacks start as empty delegates, so
/// subclasses may raise them directly; Failure(result) raises FailureCallbackResult and then
/// FailureCallback.
/// </summary>
public class EventComponent_SuccessOrFailure : EventComponent
{
	public delegate void Callback();
	public delegate void CallbackResult(int _result);

	public Callback SuccessCallback = delegate { };
	public Callback FailureCallback = delegate { };
	public CallbackResult FailureCallbackResult = delegate { };

	public virtual void Success()
	{
		Complete = true;
		if (SuccessCallback != null)
			SuccessCallback();
	}

	public virtual void Failure()
	{
		Failure(0);
	}

	public void Failure(int _result)
	{
		Complete = true;
		if (FailureCallbackResult != null)
			FailureCallbackResult(_result);
		if (FailureCallback != null)
			FailureCallback();
	}
}
