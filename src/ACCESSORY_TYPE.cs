/// <summary>
/// Where an accessory is worn. Read from the item sheet by name (XmlIO.StringToAccType); unknown
/// names give NONE.
/// </summary>
public enum ACCESSORY_TYPE
{
    NONE = 0,

    ARM_ARM,
    ARM_ELBOW,
    ARM_HAND,
    ARM_LEFT,
    ARM_LEFT_FINGER,
    ARM_RIGHT,
    ARM_WRIST_LEFT,
    BACK_BACK,
    BACK_WING,
    CHEST_CHEST,
    CHEST_BELLY,
    CHEST_NECK,
    BALLOON,
    COUPLE_NICKNAME,
    DESTINY,
    FOOTHOLD,
    FACE_EAR,
    FACE_EYE,
    FACE_MOUTH,
    FACE_NOSE,
    HEAD_HEAD,
    HEAD_FALL,
    HEAD_TOP,
    LEG_ANKLE_RIGHT,
    LEG_KNEE,
    LEG_LEG,
    LEG_THIGH_LEFT,
    PET,
    RARE_1,
    RARE_2,
    RIDING,
    DUALRIDING,
    SKIN,
    WAIST_WAIST,
    EFFECT,
    FOLLOW_TOP,
    FOLLOW_RIGHT,
    FOLLOW_LEFT,
    LEG_ANKLE_LEFT,
    FACE_AIR,
    BROOCH,
    EVENT,

    Table,      // 퀴즈 책상
    TeamTable,  // 퀴즈 팀 책상
}
