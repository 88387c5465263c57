/// <summary>
/// Which equipped item supplies the character's animation set (CharRnd.GetAniList); None means
/// the figure's own set.
/// </summary>
public enum AnimationOrder
{
    None,

    Part_Hair,
    Part_Tunic,
    Part_Pants,
    Part_Shoes,
    Set,

    Acc_Hand,
    Acc_Knee,
    Acc_Leg,
    Acc_Head,
    Acc_Back,
    Acc_Wing,
    Acc_Waist,
    Acc_Ride,
}
