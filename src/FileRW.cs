public class FileRW {}
