/*
 * Opens the manager's client connection to its IP and PORT, then reports the manager's IsConnected
 * through ConnectCallback once, whether the connect succeeded or threw.
 */
using System;
using System.Net.Sockets;

class NetworkConnet
{
    private NetworkManager m_Manager;
    private bool m_isStart;

    public NetworkConnet(NetworkManager _manager)
    {
        this.m_Manager = _manager;
    }

    public void Connect()
    {
        // If the client is null, this flag stays set and neither the callback nor m_isConnecting
        // is touched.
        this.m_isStart = true;

        if (this.m_Manager.m_client != null)
        {
            try
            {
                this.m_Manager.m_client.Connect(this.m_Manager.IP, this.m_Manager.PORT);
            }
            catch (Exception)
            {
                this.m_Manager.m_client.Close();
                this.m_isStart = false;
                this.m_Manager.ConnectCallback(this.m_Manager.IsConnected);
                this.m_Manager.m_isConnecting = false;
            }

            // The flag is still true only when Connect did not throw, so this branch cannot repeat
            // the failure path's callback.
            if (this.m_isStart)
            {
                this.m_isStart = false;
                this.m_Manager.ConnectCallback(this.m_Manager.IsConnected);
                this.m_Manager.m_isConnecting = false;
            }
        }
    }
} //class NetworkConnet
