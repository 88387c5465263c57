/*
 * In code that sits in the global namespace, Debug resolves to this static class rather than
 * UnityEngine.Debug. The ordinary log, warning, draw and assert calls carry
 * [Conditional("ENABLE_LOG")], so those calls, including evaluation of their arguments, are
 * dropped unless ENABLE_LOG is defined where the call is compiled. Error and exception logging
 * always forward to Unity.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using UnityEngine;

public static class Debug
{
	/// <summary>
	/// Hard-coded to false, so callers such as DEBUG.Init that check it always take the non-debug
	/// path.
	/// </summary>
	public static bool isDebugBuild { get { return false; } }

	[Conditional("ENABLE_LOG")]
	public static void Log (object message)
	{
		UnityEngine.Debug.Log (message);
	}
	
	[Conditional("ENABLE_LOG")]
	public static void Log (object message, UnityEngine.Object context)
	{
		UnityEngine.Debug.Log (message, context);
	}

	public static void LogError (object message)
	{
		UnityEngine.Debug.LogError (message);
	}

	public static void LogError (object message, UnityEngine.Object context)
	{
		UnityEngine.Debug.LogError (message, context);
	}

	[Conditional("ENABLE_LOG")]
	public static void LogWarning (object message)
	{
		// ToString is called on message, so a null message throws here instead of being logged.
		UnityEngine.Debug.LogWarning (message.ToString ());
	}

	[Conditional("ENABLE_LOG")]
	public static void LogWarning (object message, UnityEngine.Object context)
	{
		UnityEngine.Debug.LogWarning (message.ToString (), context);
	}

	[Conditional("ENABLE_LOG")]
	public static void DrawLine (Vector3 start, Vector3 end, [Optional] Color color, float duration = 0f, bool depthTest = true)
	{
		UnityEngine.Debug.DrawLine (start, end, color, duration, depthTest);
	}

	[Conditional("ENABLE_LOG")]
	public static void DrawRay (Vector3 start, Vector3 dir, [Optional] Color color, float duration = 0f, bool depthTest = true)
	{
		UnityEngine.Debug.DrawRay (start, dir, color, duration, depthTest);
	}

	[Conditional("ENABLE_LOG")]
	public static void Assert (bool condition)
	{
	}

	[Conditional("ENABLE_LOG")]
	public static void Assert (bool condition, string message)
	{
	}

	public static void LogException (Exception exception)
	{
		UnityEngine.Debug.LogException (exception);
	}
}
