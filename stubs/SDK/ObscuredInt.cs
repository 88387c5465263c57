// Stand-in for Anti-Cheat Toolkit's ObscuredInt (CodeStage.AntiCheat.ObscuredTypes): an int kept XOR-ed with a random key.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt
    {
        private int m_key;
        private int m_hidden;

        private ObscuredInt(int value)
        {
            m_key = ObscuredKey.Next();
            m_hidden = value ^ m_key;
        }

        // A default (never assigned) value has key 0 and hidden 0, so it reads as 0.
        private int Value
        {
            get { return m_hidden ^ m_key; }
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value.Value;
        }

        public static ObscuredInt operator ++(ObscuredInt value)
        {
            return new ObscuredInt(value.Value + 1);
        }

        public static ObscuredInt operator --(ObscuredInt value)
        {
            return new ObscuredInt(value.Value - 1);
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
