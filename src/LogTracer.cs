using UnityEngine;

/// <summary>
/// Keeps whether the log of the current scene has been sent yet. Loading a scene marks the log as
/// not sent.
/// </summary>
public class LogTracer : MonoBehaviour
{
	public bool IsSended;
}
