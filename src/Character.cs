using UnityEngine;

/// <summary>
/// A dancing character of an in-game scene, as EventHub's music-start event names it
/// (EventHub.2.cs). The event carries it only so a listener knows whose music started; the
/// character's own behaviour lives in the CharCtrl_* components beside it.
/// </summary>
public class Character : MonoBehaviour
{
}
