// Stand-in for Anti-Cheat Toolkit's ObscuredBool (CodeStage.AntiCheat.ObscuredTypes): a bool kept as a number XOR-ed with a random key.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredBool
    {
        private int m_key;
        private int m_hidden;

        private ObscuredBool(bool value)
        {
            m_key = ObscuredKey.Next();
            m_hidden = (value ? 1 : 0) ^ m_key;
        }

        // A default (never assigned) value has key 0 and hidden 0, so it reads as false.
        private bool Value
        {
            get { return (m_hidden ^ m_key) != 0; }
        }

        public static implicit operator ObscuredBool(bool value)
        {
            return new ObscuredBool(value);
        }

        public static implicit operator bool(ObscuredBool value)
        {
            return value.Value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
