using UnityEngine;
using System;

public class TutorialManager : MonoBehaviour
{
    /// <summary> One step of a tutorial: the helper's sprite, the caption, the comment, and the function the step runs. </summary>
    [Serializable]
    public class TutorialCommmentInfo
    {
        public string LalabitSprite;
        public string CaptionSprite;
        public string Comment;
        public string FunctionName;
        public bool IsCommentWithFunction;
    }
}
