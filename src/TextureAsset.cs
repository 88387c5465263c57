public class TextureAsset {}
