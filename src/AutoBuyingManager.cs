/*
 * Drives an automatic buying panel. Its button handlers do nothing while RunningBuyingProcess is
 * set, and otherwise hand the work to the assigned InventoryUI, which must be assigned before any
 * of them run. InitCount and SetCount feed progress back into the label and the bar. Failure
 * messages from EventHub are added to the text list and stop buying.
 */
using System;
using System.IO;
using UnityEngine;

public class AutoBuyingManager : MonoBehaviour
{
	public UIProgressBar Progress;
	public UILabel Percent;

	public UITextList TextList;
	public GameObject Container;

	[HideInInspector] public bool RunningBuyingProcess = false;
	[HideInInspector] public InventoryUI Inven = null;

	private int m_maxCount;
	private int m_currentCount;
	private string m_buyingListPath;

	void Start()
	{
		m_buyingListPath = Application.persistentDataPath + "/buyingList.txt";

		EventHub.Inst.OnItemBuyingFailResult += SetFailReason;
	}

	void OnDestroy()
	{
		EventHub.Inst.OnItemBuyingFailResult -= SetFailReason;
	}

	public void OnToggleContainer()
	{
		var toggle = UIToggle.current;
		
		if (toggle.value) Container.SetActive(true);
		else Container.SetActive(false);
	}

	public void SetFailReason(string str)
	{
		// While the panel is hidden, failures are neither logged nor used to stop buying.
		if (!Container.activeSelf) return;

		TextList.Add(str);
		Inven.StopBuying();
	}

	public void StartBuying()
	{
		if (RunningBuyingProcess) return;
		// The Start variants first delete the saved buying list under persistent data, while the
		// Continue variants leave that file in place.
		if (File.Exists(m_buyingListPath)) File.Delete(m_buyingListPath);

		Inven.AutoBuying();
	}

	public void ContinueBuying()
	{
		if (RunningBuyingProcess) return;
		Inven.AutoBuying();
	}

	public void StartBuyingAll()
	{
		if (RunningBuyingProcess) return;
		if (File.Exists(m_buyingListPath)) File.Delete(m_buyingListPath);

		Inven.AutoBuyingAll();
	}

	public void ContinueBuyingAll()
	{
		if (RunningBuyingProcess) return;
		Inven.AutoBuyingAll();
	}

	public void InitCount(int maxCount)
	{
		m_maxCount = maxCount;
		m_currentCount = 0;
		SetPercent();
	}

	public void SetCount(int currentCount)
	{
		m_currentCount = currentCount;
		SetPercent();
	}

	private void SetPercent()
	{
		Percent.text = string.Format("{0}/{1}", m_currentCount, m_maxCount);
		// With 3 of 12 done, the label reads "3/12" and the bar is set to 0.25.
		Progress.value = (float)m_currentCount/(float)m_maxCount; 
	}
}
