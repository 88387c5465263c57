/*
 * Property bag describing one protocol message type: its size, whether that size is fixed, and its
 * secure level.
 */
using System;
using UnityEngine;

public class ProtocalInfo {
    public string Name { get; set; }
    public ushort Type { get; set; }
    public ushort Size { get; set; }
    public bool FixedSize { get; set; }
    public int SecureLevel { get; set; }
}
