/*
 * Diffie–Hellman style key agreement on 64-bit integers. The sender calls CreateKeys for a
 * generator and modulus drawn as random probable primes, then CreateSenderInterKey for g^a mod n;
 * the recipient passes g and n to CreateRecipientInterKey for g^b mod n. Each side then hands the
 * other's interim value to its EncryptionKey method, and both reach g^(ab) mod n in _K.
 */
using System;
using UnityEngine;

public class DrmCrypto
{
    private const uint MaxRandomInteger 	= 2147483648U; // 2^31
    private const uint MaxPrimeNumber  		= 2147483648U; // 2^31
	private Int64 _g;
	private Int64 _n;
	private Int64 _a;
	private Int64 _b;
	private Int64 _X;
	private Int64 _Y;
	private Int64 _K;
	private System.Random rnd = new System.Random();
	private System.Security.Cryptography.RandomNumberGenerator secureRnd = System.Security.Cryptography.RandomNumberGenerator.Create();
	public DrmCrypto() {
		_g = 0;
        _n = 0;
        _a = 0;
        _b = 0;
        _X = 0;
        _Y = 0;
        _K = 0;
	}

	public Int64 Modulus {
		get { return _n; }
	}
	public Int64 Generator {
		get { return _g; }
	}
	public Int64 PrivateA {
		get { return _a; }
	}
	public Int64 PrivateB {
		get { return _b; }
	}
	public Int64 InterimA {
		get { return _X; }
	}
	public Int64 InterimB {
		get { return _Y; }
	}
	public Int64 Key {
		get { return _K; }
	}

    private void LineFeedbackShiftRegisters(ref Int64 n) {
        if((n & 1) != 0) {
            n = ((n ^ 2147483733) >> 1) | 2147483648;
        }
        else {
            n >>= 1;
        }
    }

    public void CreateKeys (ref Int64 generator, ref Int64 modulus) 
    {
        // Keys are made once per instance; later calls return the same pair.
        if (_n != 0 && _g != 0) {
            generator = _g;
            modulus = _n;
            return;
        }

        _g = (Int64)GeneratePrime();
        _n = (Int64)GeneratePrime();
        // The swap keeps the generator below the modulus.
        if(_g > _n)
        {
            Int64 rep = 0;
            rep = _g;
            _g = _n;
            _n = rep;
        }
        generator = _g;
        modulus = _n;
    }

    public void CreateSenderInterKey (ref Int64 interKey) 
    {
        // Private exponent in 0..2^31-1; the interim value sent out is g raised to it mod n.
        _a = (Int64)(GenerateRandomNumber() % MaxRandomInteger);
        _X = XpowYmodN(_g, _a, _n);
        interKey = _X;
    }
 
	public void CreateRecipientInterKey (ref Int64 interKey, Int64 generator, Int64 modulus) 
    {
        _b = (Int64)(GenerateRandomNumber() % MaxRandomInteger);
        _g = generator;
        _n = modulus;
        _Y = XpowYmodN(_g, _b, _n);
        interKey = _Y;
    }

    public void CreateSenderEncryptionKey(ref Int64 encryptionKey, Int64 recipientInterKey) { 
        _Y = recipientInterKey;
        _K = XpowYmodN(_Y, _a, _n);
        encryptionKey = _K;
    }

    public void CreateRecipientEncryptionKey (ref Int64 encryptionKey, Int64 senderInterKey) {
        _X = senderInterKey;
        _K = XpowYmodN(_X, _b, _n);
        encryptionKey = _K;
    }

    private Int64 XpowYmodN (Int64 x, Int64 y, Int64 N) 
    {
        Int64 z = 0;
        if (y == 1) {
            return x % N;
        }
        if((y & 1) == 0) { // Even
            z = XpowYmodN(x, y / 2, N);
            // Square-and-multiply, halving the exponent each level; with N and x below 2^31 every
            // product stays under 2^62, inside Int64. E.g. 3^5 mod 7: 3^2 gives 2, squared 4,
            // times 3 gives 5.
            return (z * z % N);
        }
        z = XpowYmodN(x, (y - 1) / 2, N);
        z = z * z % N;
        z = z * x % N;
        return z;
    }

    private UInt64 GenerateRandomNumber() {
        byte[] bytes = new byte[8];
        secureRnd.GetBytes(bytes);
        return BitConverter.ToUInt64(bytes, 0);
    }

	private UInt64 GeneratePrime()
	{
        UInt64 n = 0;
        n = GenerateRandomNumber() % MaxPrimeNumber;
        // Forcing the start odd lets the search step by two, trying only odd candidates until five
        // random-base trials pass.
        if ((n & 1) == 0) n += 1;
        if (MillerRabin((Int64)n, 5)) return n;
        do
        {
            n += 2;
        } while (!MillerRabin((Int64)n, 5));
        return n;
	}

	private bool IsItPrime(Int64 n, Int64 a	)
	{
		Int64 result = XpowYmodN(a, n - 1, n);
		if (result == 1) return true;
		else return false;
	}
    
	private bool MillerRabin (Int64 n, Int64 trials)
	{
        Int64 a = 0;
        for (Int64 i = 0; i < trials; i++ )
		{ 
            // The base falls in 2..n-2.
            a = (rnd.Next() % (n - 3)) + 2;
            if (!IsItPrime(n, a))
                return false;
		}
		return true;
	}
}
