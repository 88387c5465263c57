/*
 * At Start, shows Version.m_Version in white on this object's UILabel.
 */
using UnityEngine;
using System;

public class VersionLabel : MonoBehaviour {
    void Start () {
        GetComponent<UILabel>().color = new Color(1.0f, 1.0f, 1.0f);
        GetComponent<UILabel>().text = Version.m_Version;
    }
}
