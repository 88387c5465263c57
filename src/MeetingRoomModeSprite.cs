/*
 * Keeps a UISprite in step with the player's ranking match mode. The sprite is set once in Awake
 * from PlayerInfo and again on each mode-change event until the object is destroyed.
 */
using UnityEngine;

public class MeetingRoomModeSprite : MonoBehaviour
{
    private UISprite sprite;

    private void Awake()
    {
        sprite = GetComponent<UISprite>();
        SetMeetingModeSprite(PlayerInfo.Inst.RankingMode);

        EventHub.Inst.OnChangeRankingMatchModeType += SetMeetingModeSprite;
    }

    private void OnDestroy()
    {
        EventHub.Inst.OnChangeRankingMatchModeType -= SetMeetingModeSprite;
    }

    void SetMeetingModeSprite(GAMEMODE mode)
    {
        // Both ranking modes pick the same sprite, and any other mode leaves the sprite name
        // unchanged.
        switch(mode)
        {
            case GAMEMODE.RANK_BUBBLE:
                
                sprite.spriteName = "lobby_slot_meeting_base";

                break;
            case GAMEMODE.RANK_CLASSIC:
                
                sprite.spriteName = "lobby_slot_meeting_base";

                break;
        }
    }
}
