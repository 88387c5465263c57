public class FreeBBSCommentData {}
