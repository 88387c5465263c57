/*
 * Plain records that pair a time with either a float or a Vector3, plus an optional attached
 * object.
 */
using UnityEngine;


public class TransformerEvent
{
    public float _Time;
    /// <summary>
    /// Left null by the constructors that take no object argument.
    /// </summary>
    public object _object;
}

public class TransformerEvent_Scalar : TransformerEvent
{
    public float _scalar;
    public TransformerEvent_Scalar(float time, float scalar)
    {
        _Time = time;
        _scalar = scalar;
    }

    public TransformerEvent_Scalar(float time, float scalar, object ob)
    {
        _Time = time;
        _scalar = scalar;
        _object = ob;
    }
}

public class TransformerEvent_Scalar3 : TransformerEvent
{
    public Vector3 _scalar3;
    public TransformerEvent_Scalar3(float time, Vector3 scalar3)
    {
        _Time = time;
        _scalar3 = scalar3;
    }
    public TransformerEvent_Scalar3(float time, Vector3 scalar3, object ob)
    {
        _Time = time;
        _scalar3 = scalar3;
        _object = ob;
    }
}
