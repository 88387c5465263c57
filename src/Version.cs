/*
 * Holds static build identifiers and asset path roots, and VersionLabel displays m_Version.
 */
using UnityEngine;

public static class Version
{

    public static string m_Version = "K Q 1.55.1.20180814.1";
    public static string NowVersion = "2016-12-29 17:00:00";
    public static int NowBundleCode = 205;

    public static string LocalTablePath = "Assets/DataTable/";
    public static string RootPath = "lovebeatm";
}
