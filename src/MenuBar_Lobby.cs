/*
 * Lobby menu bar that shows the server name and sends the shop, family shop and inventory buttons
 * to the shop scene. Before loading that scene it stores a ShopState value of 0, 3 or 1 in
 * PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

public class MenuBar_Lobby : MenuBar_Base
{
    public UILabel m_ServerName;        // 서버 명칭

    protected override void Start()
    {
        base.Start();

        m_ServerName.text = NetworkManager.ServerName;
    }

    public void RefreshServerName()
    {
        m_ServerName.text = NetworkManager.ServerName;
    }

    public override void ShopButton()
    {
        base.ShopButton();

        PlayerPrefs.SetInt("ShopState", 0);
        SceneManager.Inst.LoadScene(SCENE.SHOP);
    }

    public void ToFamShop()
    {
        // Runs the base shop handling, then stores 3 instead of the 0 that ShopButton uses.
        base.ShopButton();
        PlayerPrefs.SetInt("ShopState", 3);     // 가맹상점을 바로 열기위한 수치

        SceneManager.Inst.LoadScene(SCENE.SHOP);
    }

    public override void InvenButton()
    {
        base.InvenButton();

        PlayerPrefs.SetInt("ShopState", 1);
        // The inventory button also sets IsInven to 1 along with ShopState 1.
        PlayerPrefs.SetInt("IsInven", 1);
        
        SceneManager.Inst.LoadScene(SCENE.SHOP);
    }

    /// <summary> A tap on the lobby's notice banner opens the events, where the notices are told. </summary>
    public void NoticeTap(int _index)
    {
        EventButton();
    }

    public void ServerChange()
    {
        NetLoading.Inst.StartLoading();

        StartCoroutine(Open());
    }

    #region 코루틴
    /// <summary>
    /// Refreshes the server list, waits while it loads, closes any open slide menu, then creates
    /// the server list UI.
    /// </summary>
    IEnumerator Open()
    {
        Server.Inst.RefreshServer();

        while (Server.Inst.IsLoading)
        {
            yield return null;
        }

        if (UIManager.Inst.m_State != MenuState.NONE)
        {
            UIManager.Inst.CloseSlideMenu();
        }

        UIManager.Inst.CreateUI(UITYPE.SERVER_LIST);
    }
    #endregion
}
