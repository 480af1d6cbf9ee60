// Stand-in for the few Java classes that the Java side hands to the scripts: java.util.ArrayList,
// java.lang.Integer, java.io.File and java.io.ByteArrayOutputStream.
using System.Collections.Generic;
using System.IO;

namespace java.util
{
    public class ArrayList : List<object>
    {
        public int size()
        {
            return Count;
        }

        public object get(int index)
        {
            return this[index];
        }

        public int indexOf(object o)
        {
            return IndexOf(o);
        }

        public bool add(object o)
        {
            Add(o);
            return true;
        }
    }
}

namespace java.lang
{
    public class Integer
    {
        private readonly int m_Value;

        public Integer(int value)
        {
            m_Value = value;
        }

        public int intValue()
        {
            return m_Value;
        }

        public override bool Equals(object o)
        {
            return o is Integer i && i.m_Value == m_Value;
        }

        public override int GetHashCode()
        {
            return m_Value;
        }
    }
}

namespace java.io
{
    public class File
    {
        private readonly string m_Path;

        public File(string path)
        {
            m_Path = path;
        }

        public string getName()
        {
            return Path.GetFileName(m_Path);
        }

        public string getPath()
        {
            return m_Path;
        }
    }

    public class ByteArrayOutputStream : MemoryStream
    {
        public byte[] toByteArray()
        {
            return ToArray();
        }

        public int size()
        {
            return (int)Length;
        }
    }
}
