/// <summary>
/// Kind of general item. Rows from a bone sheet are BONE; the others keep the default NONE.
/// </summary>
public enum GENERAL_TYPE
{
    NONE = 0,
    BONE,
}
