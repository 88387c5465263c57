/*
 * Inspector-editable constants for note bubble visuals: colours, scales, arrow offsets, scale
 * animation curves, judge text start and end offsets, and sprite names for chain marks, judge
 * results, timing rings and long-note tails. These are public fields on a MonoBehaviour, so Unity
 * serializes them, and values saved in a scene or prefab replace the initializers below.
 */
using UnityEngine;

public class BubbleDefine : MonoBehaviour {

    public Color OriginalColor = new Color(1f, 1f, 1f);
    public Color HalfColor = new Color(0.5f, 0.5f, 0.5f);
    public Vector3 OriginalScale = new Vector3(1f, 1f, 1f);
    public Vector3 ZeroScale = new Vector3(0f, 0f, 0f);
    public Vector3 OriginalArrowPos = new Vector3(0f, 90f, 0f);
    public Vector3 LongNoteArrowPos = new Vector3(0f, 70f, 0f);

    /// <summary>
    /// Entry 0 is empty and entries 1 to 3 name the chain sprites.
    /// </summary>
    public string[] ChainSpriteNames = { string.Empty, "chain1", "chain2", "chain3" };

    /// <summary>
    /// Keyframe arguments are time, value, in-tangent and out-tangent. The scale starts at 1.5,
    /// dips to 0.8 at 0.7 and settles at 1 at time 1.
    /// </summary>
    public AnimationCurve ChainScaleCurve = new AnimationCurve(
            new Keyframe( 0f,   1.5f, 1f,  0f),
            new Keyframe( 0.7f, 0.8f, 1f,  1f),
            new Keyframe( 1f,   1f,   1f,  0f)
        );
    public string CrazySpriteName = "Key_Judge_CRAZY";
    public string WowSpriteName   = "Key_Judge_WOW";
    public string CoolSpriteName  = "Key_Judge_COOL";
    public string BadSpriteName   = "Key_Judge_BAD";
    public string MissSpriteName  = "Key_Judge_MISS";

    public Vector3 JudgeDefaultFrom = new Vector3(0f, 50f, 0f);
    public Vector3 JudgeDefaultTo = new Vector3(0f, 100f, 0f);
    /// <summary>
    /// The scale pops from 2.0 down to 0.8 at 0.7, bounces to 1.2 at 0.8 and ends at 1.
    /// </summary>
    public AnimationCurve JudgeScaleCurve = new AnimationCurve(
            new Keyframe( 0f,   2.0f, 0f,  1f),
            new Keyframe( 0.7f, 0.8f, 1f, -1f),
            new Keyframe( 0.8f, 1.2f, -1f, 1f),
            new Keyframe( 1f,   1f,   1f,  0f)
        );

    public Vector3 CrossRHS = new Vector3(0f, 0f, 1f);

    public string SingleRingSpriteName = "Key_Single_TimeLine1";
    public string DragRingSpriteName = "Key_Drag_TimeLine1";
    public string ChainRingSpriteName = "Key_Double_TimeLine1";

    public string LongTailSpriteName = "Key_Drag_End";
    public string MissTailSpriteName = "Key_Drag_MissEnd";
}
