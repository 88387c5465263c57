// Stand-in for NGUI: marks the root of a UI hierarchy (found with FindObjectOfType and NGUITools.GetRoot); written from the callers in src/.

using UnityEngine;

public class UIRoot : MonoBehaviour
{
}
