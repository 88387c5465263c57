/*
 * Asks the server to change a penalized family name through a guild request, and reports the
 * answer through Success or FailureCallbackResult.
 */
using UnityEngine;

public class NetComponent_PenaltyFamname : EventComponent_SuccessOrFailure
{
    public NetComponent_PenaltyFamname() 
    {
        m_PacketListner.AddPacketProc(PacketType.SC_ANS_GUILD, RecvPenaltyFamname);
    }

    public void ReqPenaltyFamname(string famName)
    {
        Packet pac = new Packet();
        pac.Refresh();
        pac.Type = (ushort)PacketType.CS_REQ_GUILD;
        pac.Write(NetworkManager.Network_Key);
        pac.Write((byte)GUILDMASTER_TYPE.CHANGE_PENALTY_FAMNAME);
        pac.Write(famName, 60);
        pac.Send();
    }

    void RecvPenaltyFamname(Packet pac)
    {
        pac.Refresh();
        int guildMasterType = pac.ReadAsUInt08();

        // SC_ANS_GUILD carries several guild answers, and only the CHANGE_PENALTY_FAMNAME sub-type
        // is handled here.
        if (guildMasterType == (int)GUILDMASTER_TYPE.CHANGE_PENALTY_FAMNAME)
        {
            int resultType = pac.ReadAsUInt08();

            switch (resultType)
            {
                // On success the new name is read at width 60 and logged; every other result code
                // goes to FailureCallbackResult.
                case (int)CHANGE_PENALTY_FAMNAME_RESULT.SUCCESS:
					{
                        string penaltyFamname = pac.ReadAsString(60);
                        DEBUG.Log(penaltyFamname);

						Success();
					}
					break;

                default:
					{
						FailureCallbackResult(resultType);
					}
					break;
            }
        }
    }
}
