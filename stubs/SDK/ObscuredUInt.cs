// Stand-in for Anti-Cheat Toolkit's ObscuredUInt (CodeStage.AntiCheat.ObscuredTypes): a uint kept XOR-ed with a random key.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredUInt
    {
        private uint m_key;
        private uint m_hidden;

        private ObscuredUInt(uint value)
        {
            m_key = (uint)ObscuredKey.Next();
            m_hidden = value ^ m_key;
        }

        // A default (never assigned) value has key 0 and hidden 0, so it reads as 0.
        private uint Value
        {
            get { return m_hidden ^ m_key; }
        }

        public static implicit operator ObscuredUInt(uint value)
        {
            return new ObscuredUInt(value);
        }

        public static implicit operator uint(ObscuredUInt value)
        {
            return value.Value;
        }

        public static ObscuredUInt operator ++(ObscuredUInt value)
        {
            return new ObscuredUInt(value.Value + 1u);
        }

        public static ObscuredUInt operator --(ObscuredUInt value)
        {
            return new ObscuredUInt(value.Value - 1u);
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
