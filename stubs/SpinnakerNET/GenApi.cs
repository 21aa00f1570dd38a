// Stands in for the vendor's SDK (FLIR Spinnaker, SpinnakerNET.GenApi) and simulates cameras: the GenICam nodes
// of a simulated camera, each bound to a feature that the camera (ManagedSystem.cs) keeps.
// Only the members SpinnakerCaller calls; the node types named like the SDK's interfaces are classes here.
using System;
using System.Collections.Generic;

namespace SpinnakerNET.GenApi
{
    public class INodeMap
    {
        private readonly Dictionary<string, INode> m_pcNodes = new Dictionary<string, INode>();

        internal void Add(string strName, INode pcNode)
        {
            pcNode.m_strName = strName;
            m_pcNodes[strName] = pcNode;
        }

        // null for a node the camera does not have
        public T GetNode<T>(string strName) where T : class
        {
            INode pcNode;
            return m_pcNodes.TryGetValue(strName, out pcNode) ? pcNode as T : null;
        }
    }

    public class INode
    {
        internal string m_strName;
        internal Func<bool> m_fnWritable;

        /// <summary>
        /// Always true in this stub, while a node of the SDK reports false when its access mode
        /// does not allow reading.
        /// </summary>
        public bool IsReadable { get { return true; } }
        public bool IsWritable { get { return m_fnWritable == null || m_fnWritable(); } }

        protected void CheckWrite(bool bInRange)
        {
            if (!IsWritable)
            {
                throw new InvalidOperationException(m_strName + " is not writable");
            }
            if (!bInRange)
            {
                throw new ArgumentOutOfRangeException(m_strName, "Value out of range or off the increment");
            }
        }
    }

    public class IInteger : INode
    {
        internal Func<long> m_fnGet;
        internal Action<long> m_fnSet;
        internal Func<long> m_fnMax;
        internal long m_nInc = 1;

        public long Max { get { return m_fnMax(); } }
        public long Value
        {
            get { return m_fnGet(); }
            set
            {
                CheckWrite(value >= 0 && value <= Max && value % m_nInc == 0);
                m_fnSet(value);
            }
        }
    }

    public class IFloat : INode
    {
        internal Func<double> m_fnGet;
        internal Action<double> m_fnSet;
        internal double m_dMin;
        internal double m_dMax;

        public double Min { get { return m_dMin; } }
        public double Max { get { return m_dMax; } }
        public double Value
        {
            get { return m_fnGet(); }
            set
            {
                CheckWrite(value >= m_dMin && value <= m_dMax);
                m_fnSet(value);
            }
        }
    }

    public class IBool : INode
    {
        internal bool m_bValue;

        public bool Value
        {
            get { return m_bValue; }
            set
            {
                CheckWrite(true);
                m_bValue = value;
            }
        }
    }

    public class ICommand : INode
    {
        internal Action m_fnExecute;

        public void Execute()
        {
            CheckWrite(true);
            m_fnExecute();
        }
    }

    public class IEnumEntry : INode
    {
        public long Value { get; internal set; }
    }

    // An enumeration value as the callers write it: by entry name or by entry value.
    public class EnumValue
    {
        private string m_strName;
        private long m_nValue;

        public string String { get { return m_strName; } }

        public static explicit operator EnumValue(string strName)
        {
            return new EnumValue { m_strName = strName };
        }
        public static explicit operator EnumValue(long nValue)
        {
            return new EnumValue { m_nValue = nValue };
        }
        public static explicit operator long(EnumValue pcValue)
        {
            return pcValue.m_nValue;
        }

        internal static EnumValue Of(IEnumEntry pcEntry)
        {
            return new EnumValue { m_strName = pcEntry.m_strName, m_nValue = pcEntry.Value };
        }
        internal bool Is(IEnumEntry pcEntry)
        {
            return m_strName != null ? m_strName == pcEntry.m_strName : m_nValue == pcEntry.Value;
        }
    }

    public class IEnum : INode
    {
        internal Func<string> m_fnGet;
        internal Action<string> m_fnSet;

        public IEnumEntry[] Entries { get; internal set; }

        public IEnumEntry GetEntryByName(string strName)
        {
            return Array.Find(Entries, e => e.m_strName == strName);
        }

        public EnumValue Value
        {
            get { return EnumValue.Of(GetEntryByName(m_fnGet())); }
            set
            {
                IEnumEntry pcEntry = Array.Find(Entries, e => value.Is(e));
                CheckWrite(pcEntry != null);
                m_fnSet(pcEntry.m_strName);
            }
        }
    }
}
