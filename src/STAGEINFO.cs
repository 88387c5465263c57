public class STAGEINFO {}
