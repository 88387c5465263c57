public class KeynoteDataObj {}
