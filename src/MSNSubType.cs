/// <summary>
/// The sub-type byte of the messenger (friends and blocks) packets, CS_REQ_MSN / SC_ANS_MSN. The
/// login answer is 1: it comes first and the game-server login reads it too.
/// </summary>
public enum MSNSubType
{
	AnsLogin = 1,
	ReqUserList = 2,
	AnsUserList = 2,
	ReqBlockList = 3,
	AnsBlockList = 3,
	ReqAddBlock = 4,
	AnsAddBlock = 4,
	ReqRemoveBlock = 5,
	AnsRemoveBlock = 5,
	ReqAddFriend = 6,
	AnsAddFriend = 6,
	AnsRequest = 7,         // someone asks to be a friend
	ReqAccept = 8,
	AnsAccept = 8,
	ReqRemoveFriend = 9,
	AnsRemoveFriend = 9,
	AnsReqLogin = 10,       // a friend logged in
	AnsLoginCompleteFriend = 11,
	AnsLogoutUser = 12,
}
