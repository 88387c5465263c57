/*
 * Requests the server list on Start, then destroys its own GameObject when the next callback
 * fires, which disposes the component.
 */
using UnityEngine;

public class NetScenario_Req_Server : MonoBehaviour
{
    NetComponent_ReqServerList com;

    void Start()
    {
        com = new NetComponent_ReqServerList();
        com.NextCallback += Next;
        com.OnEvent();
    }

    void OnDestroy()
    {
        com.Dispose();
    }

    void Next()
    {
        Destroy(gameObject);
    }
}
