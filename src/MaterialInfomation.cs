public class MaterialInfomation {}
