/*
 * Container popup for the family event setup, with a single tab. The option object is shown each
 * time the popup is enabled. Close resets the contribution form before deactivating the popup, so
 * reopening starts blank.
 */
using UnityEngine;

public class FamEventPopup : MonoBehaviour {
    public enum Tap {
        Contribution,
    }

    public GameObject goOption;
    public GameObject goContribution;

    public FamEventContribution eventContribution;

    public UILabel lbPopupTitle;

    void Awake() {
        lbPopupTitle.text = TextManager.Inst.GetText(TextEnum.FamEvent_Contribution_Setting);
    }

    void OnEnable() {
        OptionShow();
    }

    public void OptionShow() {
        NGUITools.SetActive(goOption, true);
    }

    public void OptionHide() {
        NGUITools.SetActive(goOption, false);
    }

    public void Close() {
        eventContribution.Reset();
        NGUITools.SetActive(gameObject, false);
    }
}
