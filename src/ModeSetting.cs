public class ModeSetting {}
