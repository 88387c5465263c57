/*
 * Keeps downloading a text file through a cache-busting URL from AntiCache and shows the response
 * text, followed by a second randomizer result, in a screen label.
 */
using UnityEngine;
using System.Collections;

public class CasheTest : MonoBehaviour
{

    string data;
    string dataPath = "http://203.0.113.10/updateinfo2.txt";
    // Use this for initialization
    IEnumerator Start()
    {
        while (true)
        {
            WWW www = new WWW(AntiCache.URLAntiCacheRandomizer(dataPath));
            yield return www;
            data = www.text + "\n" + AntiCache.URLAntiCacheRandomizer(dataPath);
            // A zero-second wait still pauses until a later frame before the next request.
            yield return new WaitForSeconds(0f);
        }
    }

    void OnGUI()
    {
        GUI.Label(new Rect(0, 0, 500, 500), data);
    }

}
