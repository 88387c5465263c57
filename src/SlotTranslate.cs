/*
 * Switches the waiting room between the side slot panel and the top slot panel, hiding the unused
 * one by alpha; the top panel starts hidden.
 */
using UnityEngine;

public class SlotTranslate : MonoBehaviour
{
    UIPanel Slot;
    UIPanel Slot_Side;

    UIButton TransSprite;

    bool IsSideSlot = true;

    Camera Slot_Camera;

    void Start( )
    {
        Slot = GameObject.Find("Slot").GetComponentInChildren<UIPanel>();
        Slot.alpha = 0.0f;

        Slot_Camera = GameObject.Find("SlotCharWindow").GetComponentInChildren<Camera>();
        // A culling mask of 0 renders no layers, so the slot character camera draws nothing while
        // the side panel is in use; the value 1 used later enables only layer 0.
        Slot_Camera.cullingMask = 0;

        Slot_Side = GameObject.Find("Slot_Side").GetComponentInChildren<UIPanel>();
        TransSprite = gameObject.GetComponentInChildren<UIButton>();
    }

    public void TranslateSlot()
    {
        UIManager.Inst.CloseSlideMenu();

        IsSideSlot = !IsSideSlot;

        if (IsSideSlot)
        {
            Slot_Side.alpha = 1.0f;
            Slot.alpha = 0.0f;
            Slot_Camera.cullingMask = 0;
			TransSprite.normalSprite = "navi_wait_top";
        }
        else
        {
            Slot_Camera.cullingMask = 1;
            Slot.alpha = 1.0f;
            Slot_Side.alpha = 0.0f;
			TransSprite.normalSprite = "navi_wait_left";
        }
    }
}
