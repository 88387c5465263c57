/*
 * Lists the wheel's items, each with an ID and the angle range between angleStart and angleEnd
 * that RouletteController lands inside.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RouletteItem
{
    public uint ID;
    public float angleStart;
    public float angleEnd;    
    public Vector2 direction = new Vector2(0, 1);
}

public class Roulette : MonoBehaviour
{
    [SerializeField] public List<RouletteItem> rouletInofs;

    Transform myTrans;

    void Awake()
    {
        myTrans = transform;
    }
}
