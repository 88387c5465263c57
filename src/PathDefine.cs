/*
 * Calls Resources.Load for DataTable/TextTable on every read of TextTable.
 */
using System;
using UnityEngine;

public struct PathDefine
{
    public static TextAsset TextTable {
        get {
            return (TextAsset)Resources.Load("DataTable/TextTable", typeof(UnityEngine.Object));
        }
    }
}
