using UnityEngine;

/// <summary>
/// Base of the scenarios: a MonoBehaviour that runs one or more components in order and reports
/// the outcome through SuccessCallback, FailureCallback and FailureCallbackResult.
/// </summary>
public class NetScenario : MonoBehaviour
{
	public delegate void Callback();
	public delegate void CallbackResult(int _result);

	public Callback SuccessCallback;
	public Callback FailureCallback;
	public CallbackResult FailureCallbackResult;

	protected void CallSuccess()
	{
		if (SuccessCallback != null)
			SuccessCallback();
	}

	protected void CallFailure(int _result)
	{
		if (FailureCallbackResult != null)
			FailureCallbackResult(_result);
		if (FailureCallback != null)
			FailureCallback();
	}
}
