/*
 * Wraps a DrmCrypto key exchange and keeps an MD5 hash of the agreed key. Callers read Generator,
 * Modulus and InterimKey, call CreateInterimKey with a generator and modulus, then call
 * CreateSecureKey with the received interim key.
 */
using System;
using System.Text;
using System.Security;
using System.Security.Cryptography;

public class SecureKey
{
    DrmCrypto _dh;
    MD5 _md;
    byte[] _hash;

    public SecureKey()
    {
        _dh = new DrmCrypto();
        _md = MD5.Create();
    }

    public long Generator
    {
        get
        {
            return _dh.Generator;
        }
    }

    public long Modulus
    {
        get
        {
            return _dh.Modulus;
        }
    }

    public long InterimKey
    {
        get
        {
            return _dh.InterimB;
        }
    }

    public long Key
    {
        get
        {
            return _dh.Key;
        }
    }

    public byte[] SecureKeyHash
    {
        get
        {
            return _hash;
        }
    }
    
    public long CreateInterimKey( long generator, long modulus )
    {
        long interim = 0;
        _dh.CreateRecipientInterKey( ref interim, generator, modulus );
        return interim;
    }

    public long CreateSecureKey( long recvInterimKey )
    {
        long key = 0;
        _dh.CreateRecipientEncryptionKey( ref key, recvInterimKey );
        // The hash covers the key's eight bytes in machine byte order. It stays null until this
        // method runs, and SecureKeyHash and GetSecurityHash both return this same array.
        _hash = _md.ComputeHash( BitConverter.GetBytes( key ) );

        return key;
    }

    public byte[] GetSecurityHash()
    {
        return _hash;
    }
}
