public class ResultSlot {}
