/*
 * Checks ARC4 against a known result, then runs both halves of the key exchange in one process and
 * shows a message encrypted under the client's key decrypts under the server's.
 */
using System;
using System.Text;
using Xunit;

// The key exchange of SecureKey/DrmCrypto and the ARC4 stream cipher the connection is encrypted with.
public class SecureTests
{
    [Fact]
    public void ARCFourEncryptsWithTheKnownKeystreamAndDecryptsBack()
    {
        var data = Encoding.ASCII.GetBytes("Plaintext");
        // Source and destination are one array, so the bytes are encrypted in place.
        new ARCFour(Encoding.ASCII.GetBytes("Key")).Encrypt(data, data, data.Length);
        Assert.Equal(new byte[] { 0xBB, 0xF3, 0x16, 0xE8, 0xD9, 0x40, 0xAF, 0x0A, 0xD3 }, data);
        // A new instance with the same key is needed, since the first has already moved along its
        // keystream.
        new ARCFour(Encoding.ASCII.GetBytes("Key")).Decrypt(data, data, data.Length);
        Assert.Equal("Plaintext", Encoding.ASCII.GetString(data));
    }

    [Fact]
    public void BothSidesOfTheKeyExchangeReachTheSameKeyAndCipher()
    {
        var server = new DrmCrypto();
        long generator = 0, modulus = 0, serverInterim = 0, serverKey = 0;
        // The order is the exchange's: the server makes generator, modulus and its interim key;
        // the client's interim needs generator and modulus, its key needs the server's interim,
        // and the server's key needs the client's interim.
        server.CreateKeys(ref generator, ref modulus);
        server.CreateSenderInterKey(ref serverInterim);

        var client = new SecureKey();
        long clientInterim = client.CreateInterimKey(generator, modulus);
        long clientKey = client.CreateSecureKey(serverInterim);
        server.CreateSenderEncryptionKey(ref serverKey, clientInterim);

        Assert.Equal(serverKey, clientKey);
        Assert.Equal(16, client.GetSecurityHash().Length);

        var message = Encoding.ASCII.GetBytes("hello server");
        var sent = new byte[message.Length];
        var clientSend = new ARCFour(Encoding.ASCII.GetBytes("ARC4_INITIAL_KEY"));
        clientSend.Init(BitConverter.GetBytes(clientKey));
        clientSend.Encrypt(sent, message, message.Length);
        Assert.NotEqual(message, sent);

        var serverRecv = new ARCFour(Encoding.ASCII.GetBytes("ARC4_INITIAL_KEY"));
        serverRecv.Init(BitConverter.GetBytes(serverKey));
        var received = new byte[sent.Length];
        serverRecv.Decrypt(received, sent, sent.Length);
        Assert.Equal(message, received);
    }
}
