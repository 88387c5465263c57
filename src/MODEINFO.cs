public class MODEINFO {}
