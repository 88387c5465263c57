public class MusicInfo_Classic {}
