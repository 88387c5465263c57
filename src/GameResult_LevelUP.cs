public class GameResult_LevelUP {}
