/*
 * Each frame, including in edit mode, writes the public color into _Color on this object's
 * MeshRenderer through a property block rather than the material.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TestMaterialProperty : MonoBehaviour
{
    public Color color;
    private MaterialPropertyBlock matProBlock;
    private int shaderPropertyID;
    private MeshRenderer meshRen;
    private void Update ()
    {
        // The block, ID and renderer are created once and then reused every frame.
        if (matProBlock == null)
        {
            matProBlock = new MaterialPropertyBlock ();
            shaderPropertyID = Shader.PropertyToID ("_Color");
        }
        matProBlock.Clear ();
        matProBlock.SetColor (shaderPropertyID, color);
        if (meshRen == null)
        {
            meshRen = GetComponent<MeshRenderer> ();
        }
        meshRen.SetPropertyBlock (matProBlock);
    }
}
