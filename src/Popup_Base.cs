/*
 * Base for popups: every time a popup is enabled, LayerCheck moves it to the top layer and calls
 * MoveUpperUIRoot with a flag for whether the upper UI is active.
 */
using UnityEngine;

public class Popup_Base : MonoBehaviour
{
    #region monobehaviour
    virtual protected void OnEnable()
    {
        LayerCheck();
    }
    #endregion
    #region function

    protected void LayerCheck()
    {
        // Placement is skipped while no UIManager exists.
        if (UIManager.Inst == null)
        {
            return;
        }

        CustomFunction.ChangeTopLayer(gameObject);

        if (CustomFunction.IsActiveUpperUI())
        {
            CustomFunction.MoveUpperUIRoot(transform, true, Vector3.zero);
        }
        else
        {
            CustomFunction.MoveUpperUIRoot(transform, false, Vector3.zero);
        }
    }
    #endregion
}
