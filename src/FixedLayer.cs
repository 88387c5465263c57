/*
 * Keeps the GameObject on the layer named in Layer by resolving the name once in Awake and calling
 * CustomFunction.ChangeLayer whenever Update finds the object's layer has drifted.
 */
using UnityEngine;

public class FixedLayer : MonoBehaviour
{
	public string Layer;

	private GameObject m_Obj;
	private int m_Layer;

	private void Awake()
	{
		m_Obj = gameObject;
		m_Layer = LayerMask.NameToLayer(Layer);
	}

	private void Update()
	{
		if (gameObject.layer != m_Layer)
		{
			CustomFunction.ChangeLayer(m_Obj, m_Layer);
		}
	}
}
