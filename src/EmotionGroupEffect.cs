/*
 * After Play, starts each configured particle system once at its scheduled time. An effect's frame
 * number is converted to seconds at standardFrame frames per second, and each effect is removed
 * from the list once it has fired.
 */
using UnityEngine;
using System.Collections.Generic;

public class EmotionGroupEffect : MonoBehaviour
{
	[System.Serializable]
	public class EffectInfo
	{
		public ParticleSystem effect;
		public int frame;
	}

	float m_Time;
	bool isPlay;

	public EffectInfo[] effects;

	public int standardFrame = 30;

	List<EffectInfo> listEffect;

	void Start()
	{
		listEffect = new List<EffectInfo>(this.effects);

		for (int i = 0; i < listEffect.Count; i++)
		{
			listEffect[i].effect.playOnAwake = false;
		}
	}

	void Update()
	{
		if (isPlay == false || listEffect.Count == 0)
			return;

		for (int i = listEffect.Count - 1; i >= 0; i--)
		{
			// Example: frame 45 at 30 fps fires once 1.5 s have passed; frame 0 fires on the first
			// Update after Play, because time is added after the check.
			if ((1f / this.standardFrame * listEffect[i].frame) <= m_Time)
			{
				listEffect[i].effect.Play();
				listEffect.RemoveAt(i);
			}
		}

		m_Time += Time.deltaTime;
	}

	public void Play()
	{
		m_Time = 0f;
		this.isPlay = true;
	}
}
