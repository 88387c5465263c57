// Stand-in for Anti-Cheat Toolkit's ObscuredFloat (CodeStage.AntiCheat.ObscuredTypes): a float's bits kept XOR-ed with a random key.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredFloat
    {
        private int m_key;
        private int m_hidden;

        private ObscuredFloat(float value)
        {
            m_key = ObscuredKey.Next();
            m_hidden = BitConverter.SingleToInt32Bits(value) ^ m_key;
        }

        // A default (never assigned) value has key 0 and hidden 0: the bits of 0f.
        private float Value
        {
            get { return BitConverter.Int32BitsToSingle(m_hidden ^ m_key); }
        }

        public static implicit operator ObscuredFloat(float value)
        {
            return new ObscuredFloat(value);
        }

        public static implicit operator float(ObscuredFloat value)
        {
            return value.Value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
