/*
 * Shows one selectable user row, keeping its check mark in step with a flag, and forwards toggles
 * to the parent ConnectionsWrapInterface found in Awake.
 */
using UnityEngine;

public class ConnectionsUser : MonoBehaviour {

    private ConnectionsWrapInterface m_wrapContent;

    public UILabel UserName;
    public UISprite Checker;

    bool m_isChecked;

    // Use this for initialization
    private void Awake() {
        m_wrapContent = GetComponentInParent<ConnectionsWrapInterface>();
    }

    public void SetUser(string userName, bool isSelected) {
        UserName.text = userName;
        m_isChecked = isSelected;
        if (m_isChecked) {
            // The check mark is shown or hidden through alpha, so the row stays active either way.
            Checker.alpha = 1.0f;
        }
        else {
            Checker.alpha = 0f;
        }
    }

    public void OnClick() {
        m_isChecked = !m_isChecked;

        // The flag is flipped first and reverted if the parent reports the selection full, so the
        // mark stays off and nothing is selected.
        if (m_isChecked) {
            // 선택 인원 확인
            if (m_wrapContent.CheckSelectedUserIsFull()) {
                m_isChecked = false;
                return;
            }
            m_wrapContent.SelectUser(UserName.text);

            Checker.alpha = 1.0f;
        }
        else {
            m_wrapContent.UnselectUser(UserName.text);
            Checker.alpha = 0.0f;
        }
    }

    public void Uncheck() {
        m_isChecked = false;
        Checker.alpha = 0.0f;
    }

    public void SetOff() {
        NGUITools.SetActive(gameObject, false);
    }
}
