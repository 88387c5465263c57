using UnityEngine;

/// <summary>
/// Camera effect that turns the picture grey (IQ tower resurrection): the shader draws with
/// rampOffset, 0 for full grey and 1 for the colours back.
/// </summary>
public class CustomGrayscale : MonoBehaviour
{
    public Shader shader;
    public float rampOffset;
}
