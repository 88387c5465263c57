using UnityEngine;

/// <summary>
/// Carries an outfit to the shop across the scene change, so the shop can put its pieces into the
/// cart (ShopUI.CoordiAddCart).
/// </summary>
public class CoordinateObject : MonoBehaviour
{
    private FigureChar m_Figure;

    /// <summary> The outfit carried. </summary>
    public FigureChar Figure
    {
        get { return m_Figure; }
    }

    public void SetFigure(FigureChar _figure)
    {
        m_Figure = CustomFunction.CopyFigureChar(_figure);
    }
}
