public class FamMemberInfo {}
