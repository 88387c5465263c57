public class MusicOption {}
