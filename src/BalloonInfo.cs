/*
 * Serializable data for one balloon: for each show size (10, 20, 40) a path, balloon and font
 * offsets, and an ABInfo, plus one shared font colour.
 */
using System;
using Beebyte.Obfuscator;

[Serializable]
[SkipRename]
public class BalloonInfo {
    public int ID;
    public string Size10; //show_size = 10的ab包路径
    public float Size10BalloonPosx;
    public float Size10BalloonPosy;
    public float Size10FontPosx;
    public float Size10FontPosy;
    public ABInfo Size10ABInfo;

    public string Size20; //show_size = 20的ab包路径
    public float Size20BalloonPosx;
    public float Size20BalloonPosy;
    public float Size20FontPosx;
    public float Size20FontPosy;
    public ABInfo Size20ABInfo;

    public string Size40; //show_size = 40的ab包路径
    public float Size40BalloonPosx;
    public float Size40BalloonPosy;
    public float Size40FontPosx;
    public float Size40FontPosy;
    public ABInfo Size40ABInfo;

    /// <summary>
    /// One font colour, stored as four floats in a, r, g, b order, serves all three sizes.
    /// </summary>
    public float FontColora;
    public float FontColorr;
    public float FontColorg;
    public float FontColorb;
    public int Acc_ID;
}
