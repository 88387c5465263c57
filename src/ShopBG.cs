/*
 * Creates the shop and closet backgrounds from prefabs, registers both with the scene, and shows
 * one of them on each EventHub shop or inventory event; OnShop shows the shop background directly.
 */
using UnityEngine;

public class ShopBG : MonoBehaviour
{
	GameObject Shop;
	GameObject Closet;
	
	void Awake()
	{
	    Shop = Instantiate( Resources.Load("Prefab/BG/M_Shop_bg") ) as GameObject;
		SceneManager.Inst.GameObject_AddScene(Shop);
		
		Closet = Instantiate( Resources.Load("Prefab/BG/M_Closet_bg") ) as GameObject;
		SceneManager.Inst.GameObject_AddScene(Closet);
		
		EventHub.Inst.OnShopButton += OnShopButton;
		EventHub.Inst.OnInvenButton += OnClosetButton;
	}

	/// <summary>
	/// Removes the Awake handlers so later events no longer reach this component.
	/// </summary>
	void OnDestroy()
	{
		EventHub.Inst.OnShopButton -= OnShopButton;
		EventHub.Inst.OnInvenButton -= OnClosetButton;
	}
	
	public void OnShop()
	{
		OnShopButton();
	}

	void OnShopButton()
	{
		Shop.SetActive(true);
		Closet.SetActive(false);
	}
	
	void OnClosetButton()
	{
		Shop.SetActive(false);
		Closet.SetActive(true);
	}
}
