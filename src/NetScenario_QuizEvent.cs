/*
 * Holds a quiz event info network component and has no behaviour.
 */
using UnityEngine;

public class NetScenario_QuizEvent : MonoBehaviour
{
    NetComponent_RecvQuizEventInfo m_Net;
}
