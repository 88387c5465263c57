/*
 * Shows the observer's score. It subscribes to the event hub's score event when created, passes
 * each received score to the ScoreSlot on its "Score" child, and unsubscribes when destroyed.
 */
using UnityEngine;

public class Score_Observer : MonoBehaviour
{
	//=====================================
	// Private UnityEngine.Transform
	//=====================================
	Transform m_TR;
	ScoreSlot m_ScoreSlot;

	//=====================================
	// Private member
	//=====================================
	Vector3 m_InitPos;
	public int m_Slot;
	public UILabel m_NameLabel;
	public uint m_Score;

	void Awake()
	{
		m_TR = transform;
		// This requires a child named Score that carries a ScoreSlot component.
		m_ScoreSlot = m_TR.FindChild("Score").GetComponent<ScoreSlot>();
		m_NameLabel.text = PlayerInfo.Inst.NickName;
		EventHub.Inst.OnSendScore_Observer += SendScore_Observer;
		m_InitPos = m_TR.localPosition;
	}

	void OnDestroy()
	{
		// Unsubscribing stops the hub from calling into this destroyed object.
		EventHub.Inst.OnSendScore_Observer -= SendScore_Observer;
	}

	public void SetPos(float _y)
	{
		// Only y changes here, and x and z keep the values read in Awake. Setting the same y again
		// does nothing.
		if (m_InitPos.y == _y) return;
		m_InitPos.y = _y;
		m_TR.localPosition = m_InitPos;
	}

	void SendScore_Observer(uint _mission, uint _score, MISSION_JUDGE _judge, int _feverCount, uint _comboCount)
	{
		m_Score = _score;
		ScoreUpdate();
	}

	void ScoreUpdate()
	{
		m_ScoreSlot.AddScore(m_Score);
	}
}
