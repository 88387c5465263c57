/*
 * Maps packet type codes to ProtocalInfo; reading an unregistered type yields null instead of
 * throwing, and assigning replaces any earlier entry.
 */
using System.Collections.Generic;

public class Protocal
{
    // Members
    Dictionary<ushort, ProtocalInfo> _protocals = new Dictionary<ushort, ProtocalInfo>();

    // Constructors
    public Protocal() { }

    // Indexers
    public ProtocalInfo this[ushort type]
    {
        get
        {
            if (_protocals.ContainsKey(type))
            {
                return _protocals[type];
            }
            return null;
        }
        set { _protocals[type] = value; }
    }
}
