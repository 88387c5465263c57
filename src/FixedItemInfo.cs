/*
 * Bundles an item transform with a fixed position, a scale and a target bone name; ItemScale
 * defaults to zero.
 */
using UnityEngine;

class FixedItemInfo
{
    public Transform TR;
    public Vector3 FixedPos;
    public string TagetBone;
    public float ItemScale = 0;

    public FixedItemInfo(Transform _tr, Vector3 _pos, float _scale, string _tagetBone)
    {
        TR = _tr;
        FixedPos = _pos;
        ItemScale = _scale;
        TagetBone = _tagetBone;
    }
}
