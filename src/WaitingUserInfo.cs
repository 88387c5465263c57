public class WaitingUserInfo {}
