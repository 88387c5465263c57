using System.Text;
using Xunit;

public class ARCFourTests
{
    [Fact]
    public void EncryptsWithTheKnownKeystreamAndDecryptsBack()
    {
        var data = Encoding.ASCII.GetBytes("Plaintext");
        var cipher = new ARCFour(Encoding.ASCII.GetBytes("Key"));
        cipher.Encrypt(data, data, data.Length);
        Assert.Equal(new byte[] { 0xBB, 0xF3, 0x16, 0xE8, 0xD9, 0x40, 0xAF, 0x0A, 0xD3 }, data);
        var decipher = new ARCFour(Encoding.ASCII.GetBytes("Key"));
        decipher.Decrypt(data, data, data.Length);
        Assert.Equal("Plaintext", Encoding.ASCII.GetString(data));
    }
}
