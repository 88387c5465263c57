/// <summary>
/// RC4 stream cipher: the key schedule turns a 256-byte table into a key-dependent permutation, and
/// each GetNextKeyStream call advances two indices, swaps two entries and returns one byte. Encrypt
/// and Decrypt both XOR data with that stream, so two ends stay in step only if they were keyed
/// alike and have processed the same byte count; Init rekeys an instance and restarts its stream.
/// </summary>
public class ARCFour {
    // Members
    uint _x;
    uint _y;
    private byte[] _state = new byte[256];

    // Constructor
    public ARCFour(byte[] key) {
        // Initialize the state
        for (uint i = 0; i < _state.Length; i++) {
            _state[i] = (byte)i;
        }

        // Create the state by shuffling based on the key
        uint index1 = 0;
        uint index2 = 0;
        for (uint i = 0; i < _state.Length; i++) {
            // Swap state[i] and state[index2]
            byte s1 = _state[i];
            // Wraps the running index into 0..255; for example 250 + 3 + 10 = 263 becomes 7.
            index2 = (index2 + key[index1] + s1) & 0xFF;

            byte s2 = _state[index2];
            _state[index2] = s1;
            _state[i] = s2;

            // Advance to the next key character, cycle if necessary
            if (++index1 >= key.Length) {
                // Keys shorter than 256 bytes are reused from the start; an empty key throws on
                // the first key read.
                index1 = 0;
            }
        }
    }

    public void Init(byte[] key) {
        // Rekeying resets both indices so the new stream starts at its first byte, as a fresh
        // instance does.
        _x = 0; _y = 0;

        // Initialize the state
        for (uint i = 0; i < _state.Length; i++) {
            _state[i] = (byte)i;
        }

        // Create the state by shuffling based on the key
        uint index1 = 0;
        uint index2 = 0;
        for (uint i = 0; i < _state.Length; i++) {
            // Swap state[i] and state[index2]
            byte s1 = _state[i];
            index2 = (index2 + key[index1] + s1) & 0xFF;

            byte s2 = _state[index2];
            _state[index2] = s1;
            _state[i] = s2;

            // Advance to the next key character, cycle if necessary
            if (++index1 >= key.Length) {
                index1 = 0;
            }
        }
    }

    private byte GetNextKeyStream() {
        uint x = (_x + 1) & 0xFF;
        uint sx = _state[x];
        uint y = (sx + _y) & 0xFF;
        uint sy = _state[y];

        _x = x;
        _y = y;

        // Swap the state values at x and y and XOR them together to
        // generate the next pseudo random byte.
        // This replaces two other lookups in the byte array.
        _state[y] = (byte)sx;
        _state[x] = (byte)sy;

        return _state[(sx + sy) & 0xFF];
    }

    public void Encrypt(byte[] dest, byte[] src, int len) {
        for (uint i = 0; i < len; i++) {
            // Each source byte is read before its destination is written, so dest and src may be
            // the same array.
            dest[i] = (byte)(src[i] ^ GetNextKeyStream());
        }
    }

    public void Decrypt(byte[] dest, byte[] src, int len) {
        Encrypt(dest, src, len);
    }
}
