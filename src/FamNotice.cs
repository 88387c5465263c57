public class FamNotice {}
