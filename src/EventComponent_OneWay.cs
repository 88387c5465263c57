/// <summary>
/// A component whose answer only moves the caller on: Next raises NextCallback (and
/// NextCallbackResult with a result code).
/// </summary>
public class EventComponent_OneWay : EventComponent
{
	public delegate void Callback();
	public delegate void CallbackResult(int _result);

	public Callback NextCallback;
	public CallbackResult NextCallbackResult;

	protected void Next()
	{
		Complete = true;
		if (NextCallback != null)
			NextCallback();
	}

	protected void Next(int _result)
	{
		Complete = true;
		if (NextCallbackResult != null)
			NextCallbackResult(_result);
		if (NextCallback != null)
			NextCallback();
	}
}
