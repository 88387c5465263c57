/// <summary>
/// Category of a parts row; the facial ones are the face parts with their own animation.
/// </summary>
public enum PARTS_CATEGORY
{
    NONE = 0,
    F_FACE_FACIAL,
    M_FACE_FACIAL,
}
