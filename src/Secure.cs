/*
 * Routes packet encryption and decryption to a cipher chosen by an integer level. Level 0 rolls
 * each byte's bits, and level 1 uses an ARCFour stream with padding. Unknown levels leave the
 * packet unchanged. Each cipher reads the packet data, transforms it, then calls Refresh and Write
 * to replace the payload. Only level 1 uses the key, which must be an ARCFour whose stream both
 * sides advance by the same amounts.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;
using UnityEngine;

internal class Secure {
    private Dictionary<int, ICrypt> _cryptTable = new Dictionary<int, ICrypt>();

    public Secure()
    {
        _cryptTable[ 0 ] = new SecureLevel00();
        _cryptTable[ 1 ] = new SecureLevel01();
    }

    public void Encryption( int level, Packet packet, object key )
    {
        if( _cryptTable.ContainsKey( level ) ) {
            ICrypt cc = _cryptTable[ level ];
            cc.Encryption( packet, key );
        }
    }

    public void Decryption( int level, Packet packet, object key )
    {
        if( _cryptTable.ContainsKey( level ) ) {
            ICrypt cc = _cryptTable[ level ];
            cc.Decryption( packet, key );
        }
    }

    interface ICrypt {
        void Encryption( Packet packet, object key );
        void Decryption( Packet packet, object key );
    }

    class SecureLevel00 : ICrypt {
        public SecureLevel00()
        {
        }

        public void Encryption( Packet packet, object key )
        {
            byte[] buffer = packet.GetData();
            
            for( int i = 0; i < buffer.Length; i++ ) {
                // Decryption rolls by 6 instead, and 2 plus 6 equals 8, the width of a byte.
                buffer[ i ] = BitHelper.bitRoll( buffer[ i ], 2 ); 
            }
            
            packet.Refresh();
            packet.Write( buffer );
        }

        public void Decryption( Packet packet, object key )
        {
            byte[] buffer = packet.GetData();
            
            for( int i = 0; i < buffer.Length; i++ ) {
                buffer[ i ] = BitHelper.bitRoll( buffer[ i ], 6 );
            }

            packet.Refresh();
            packet.Write( buffer );
            packet.Refresh();
        }
    }

    class SecureLevel01 : ICrypt {
        public SecureLevel01()
        {
        }

        public void Encryption( Packet packet, object key )
        {
            ARCFour arc = key as ARCFour;
            byte[] rb = new byte[ 1 ];
            // One keystream byte is consumed first to choose the padding length. Decryption does
            // the same, so both streams stay in step.
            arc.Encrypt( rb, rb, 1 );
            rb[ 0 ] = BitHelper.bitPick( rb[ 0 ], 5, 3 );
            
            byte[] buf = packet.GetData();
            // The tail past the copied data starts as zero bytes and is encrypted along with the
            // payload. For example, 20 data bytes with padding 3 become 23 bytes.
            byte[] rand = new byte[ buf.Length + rb[ 0 ] ];
            System.Array.Copy( buf, rand, buf.Length );
            arc.Encrypt( rand, rand, rand.Length );

            packet.Refresh();
            packet.Size = ( ushort )rand.Length;
            packet.Write( rand );
        }

        public void Decryption( Packet packet, object key )
        {
            ARCFour arc = key as ARCFour;
            byte[] rb = new byte[ 1 ];
            arc.Decrypt( rb, rb, 1 );
            rb[ 0 ] = BitHelper.bitPick( rb[ 0 ], 5, 3 ); 
             
            byte[] buf = packet.GetData();
            // The whole padded buffer is decrypted, so the keystream advances by the same count
            // the sender used.
            arc.Decrypt( buf, buf, buf.Length );

            packet.Refresh();
            packet.Write( buf );
            // Lowering Size after Write drops the padding, so 23 received bytes with padding 3
            // leave a Size of 20.
            packet.Size = ( ushort )( buf.Length - rb[ 0 ] );
            packet.Refresh();
        }
    }
}
