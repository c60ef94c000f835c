// Stand-in for SmartFoxServer 2X client API (Sfs2X.Entities.Data): SFSObject/SFSArray typed containers.
using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using System.Linq;

namespace Sfs2X.Entities.Data
{
    internal enum SFSDataType
    {
        /// <summary>
        /// Unlike the SFS2X enum, this one has no byte, short, float or double array types, so
        /// these numeric values are not the protocol's type ids.
        /// </summary>
        NULL, BOOL, BYTE, SHORT, INT, LONG, FLOAT, DOUBLE, UTF_STRING,
        BOOL_ARRAY, INT_ARRAY, LONG_ARRAY, UTF_STRING_ARRAY,
        SFS_ARRAY, SFS_OBJECT, CLASS
    }

    internal struct SFSDataWrapper
    {
        public SFSDataType Type;
        public object Data;

        public SFSDataWrapper(SFSDataType type, object data)
        {
            Type = type;
            Data = data;
        }

        // The copy a trip over the wire would give: nested containers and arrays are duplicated.
        public SFSDataWrapper Copy()
        {
            object data = Data;
            if (data is SFSObject obj)
            {
                data = obj.Clone();
            }
            else if (data is SFSArray arr)
            {
                data = arr.Clone();
            }
            else if (data is Array a)
            {
                data = a.Clone();
            }
            return new SFSDataWrapper(Type, data);
        }

        // One line of GetDump: "(type) label: value", nested containers indented below.
        public string DumpLine(string indent, string label)
        {
            string value;
            if (Data is SFSObject obj)
            {
                value = "\n" + obj.Dump(indent + "\t").TrimEnd('\n');
            }
            else if (Data is SFSArray arr)
            {
                value = "\n" + arr.Dump(indent + "\t").TrimEnd('\n');
            }
            else
            {
                IEnumerable items = Data is string ? null : Data as IEnumerable;
                value = items == null ? Str(Data) : "[" + string.Join(", ", items.Cast<object>().Select(Str)) + "]";
            }
            return indent + "(" + Type.ToString().ToLowerInvariant() + ") " + label + value + "\n";
        }

        private static string Str(object o)
        {
            return o == null ? "null" : Convert.ToString(o, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The SFS2X interface also has byte, short, float and double array accessors and binary and
    /// JSON conversion; this stub offers none of them.
    /// </summary>
    public interface ISFSObject
    {
        bool ContainsKey(string key);
        bool IsNull(string key);
        string[] GetKeys();
        void RemoveElement(string key);
        int Size();
        string GetDump();

        void PutNull(string key);
        void PutBool(string key, bool val);
        void PutByte(string key, byte val);
        void PutShort(string key, short val);
        void PutInt(string key, int val);
        void PutLong(string key, long val);
        void PutFloat(string key, float val);
        void PutDouble(string key, double val);
        void PutUtfString(string key, string val);
        void PutBoolArray(string key, bool[] val);
        void PutIntArray(string key, int[] val);
        void PutLongArray(string key, long[] val);
        void PutUtfStringArray(string key, string[] val);
        void PutSFSArray(string key, ISFSArray val);
        void PutSFSObject(string key, ISFSObject val);
        void PutClass(string key, object val);

        bool GetBool(string key);
        byte GetByte(string key);
        short GetShort(string key);
        int GetInt(string key);
        long GetLong(string key);
        float GetFloat(string key);
        double GetDouble(string key);
        string GetUtfString(string key);
        bool[] GetBoolArray(string key);
        int[] GetIntArray(string key);
        long[] GetLongArray(string key);
        string[] GetUtfStringArray(string key);
        ISFSArray GetSFSArray(string key);
        ISFSObject GetSFSObject(string key);
        object GetClass(string key);
    }

    // Keys map to (type, value). A missing key reads as the type's default (0, false, null); a
    // value read with the wrong type throws InvalidCastException, as in SFS2X.
    public class SFSObject : ISFSObject
    {
        private readonly Dictionary<string, SFSDataWrapper> data = new Dictionary<string, SFSDataWrapper>();

        public static SFSObject NewInstance()
        {
            return new SFSObject();
        }

        internal SFSObject Clone()
        {
            SFSObject copy = new SFSObject();
            foreach (KeyValuePair<string, SFSDataWrapper> pair in data)
            {
                copy.data[pair.Key] = pair.Value.Copy();
            }
            return copy;
        }

        // A copy of obj as the other end of a connection would receive it.
        internal static ISFSObject CopyOf(ISFSObject obj)
        {
            return obj is SFSObject s ? s.Clone() : obj;
        }

        private void Put(string key, SFSDataType type, object val)
        {
            data[key] = new SFSDataWrapper(type, val);
        }

        private T Get<T>(string key)
        {
            SFSDataWrapper w;
            return data.TryGetValue(key, out w) ? (T)w.Data : default(T);
        }

        public bool ContainsKey(string key) => data.ContainsKey(key);
        public bool IsNull(string key) => !data.ContainsKey(key) || data[key].Data == null;
        public string[] GetKeys() => new List<string>(data.Keys).ToArray();
        public void RemoveElement(string key) => data.Remove(key);
        public int Size() => data.Count;
        public string GetDump() => Dump("");

        internal string Dump(string indent)
        {
            return string.Concat(data.Select(pair => pair.Value.DumpLine(indent, pair.Key + ": ")));
        }

        public void PutNull(string key) => Put(key, SFSDataType.NULL, null);
        public void PutBool(string key, bool val) => Put(key, SFSDataType.BOOL, val);
        public void PutByte(string key, byte val) => Put(key, SFSDataType.BYTE, val);
        public void PutShort(string key, short val) => Put(key, SFSDataType.SHORT, val);
        public void PutInt(string key, int val) => Put(key, SFSDataType.INT, val);
        public void PutLong(string key, long val) => Put(key, SFSDataType.LONG, val);
        public void PutFloat(string key, float val) => Put(key, SFSDataType.FLOAT, val);
        public void PutDouble(string key, double val) => Put(key, SFSDataType.DOUBLE, val);
        public void PutUtfString(string key, string val) => Put(key, SFSDataType.UTF_STRING, val);
        public void PutBoolArray(string key, bool[] val) => Put(key, SFSDataType.BOOL_ARRAY, val);
        public void PutIntArray(string key, int[] val) => Put(key, SFSDataType.INT_ARRAY, val);
        public void PutLongArray(string key, long[] val) => Put(key, SFSDataType.LONG_ARRAY, val);
        public void PutUtfStringArray(string key, string[] val) => Put(key, SFSDataType.UTF_STRING_ARRAY, val);
        public void PutSFSArray(string key, ISFSArray val) => Put(key, SFSDataType.SFS_ARRAY, val);
        public void PutSFSObject(string key, ISFSObject val) => Put(key, SFSDataType.SFS_OBJECT, val);
        /// <summary>
        /// The value is kept as the same reference, also by Copy, so both ends of a connection
        /// share one instance; SFS2X serializes a class value instead.
        /// </summary>
        public void PutClass(string key, object val) => Put(key, SFSDataType.CLASS, val);

        public bool GetBool(string key) => Get<bool>(key);
        public byte GetByte(string key) => Get<byte>(key);
        public short GetShort(string key) => Get<short>(key);
        public int GetInt(string key) => Get<int>(key);
        public long GetLong(string key) => Get<long>(key);
        public float GetFloat(string key) => Get<float>(key);
        public double GetDouble(string key) => Get<double>(key);
        public string GetUtfString(string key) => Get<string>(key);
        public bool[] GetBoolArray(string key) => Get<bool[]>(key);
        public int[] GetIntArray(string key) => Get<int[]>(key);
        public long[] GetLongArray(string key) => Get<long[]>(key);
        public string[] GetUtfStringArray(string key) => Get<string[]>(key);
        public ISFSArray GetSFSArray(string key) => Get<ISFSArray>(key);
        public ISFSObject GetSFSObject(string key) => Get<ISFSObject>(key);
        public object GetClass(string key) => Get<object>(key);
    }

    /// <summary>
    /// The SFS2X interface also adds and reads null, byte and double elements and typed arrays;
    /// here only these kinds of element exist.
    /// </summary>
    public interface ISFSArray
    {
        int Size();
        int Count { get; }
        string GetDump();

        void AddBool(bool val);
        void AddShort(short val);
        void AddInt(int val);
        void AddLong(long val);
        void AddFloat(float val);
        void AddUtfString(string val);
        void AddSFSArray(ISFSArray val);
        void AddSFSObject(ISFSObject val);
        void AddClass(object val);

        bool GetBool(int index);
        short GetShort(int index);
        int GetInt(int index);
        long GetLong(int index);
        float GetFloat(int index);
        string GetUtfString(int index);
        ISFSArray GetSFSArray(int index);
        ISFSObject GetSFSObject(int index);
        object GetClass(int index);
    }

    // An ordered list of (type, value). An index out of range throws; a wrong type throws
    // InvalidCastException.
    public class SFSArray : ISFSArray
    {
        private readonly List<SFSDataWrapper> data = new List<SFSDataWrapper>();

        public static SFSArray NewInstance()
        {
            return new SFSArray();
        }

        internal SFSArray Clone()
        {
            SFSArray copy = new SFSArray();
            foreach (SFSDataWrapper w in data)
            {
                copy.data.Add(w.Copy());
            }
            return copy;
        }

        private void Add(SFSDataType type, object val)
        {
            data.Add(new SFSDataWrapper(type, val));
        }

        private T Get<T>(int index)
        {
            return (T)data[index].Data;
        }

        public int Size() => data.Count;
        public int Count => data.Count;
        public string GetDump() => Dump("");

        internal string Dump(string indent)
        {
            return string.Concat(data.Select(w => w.DumpLine(indent, "")));
        }

        public void AddBool(bool val) => Add(SFSDataType.BOOL, val);
        public void AddShort(short val) => Add(SFSDataType.SHORT, val);
        public void AddInt(int val) => Add(SFSDataType.INT, val);
        public void AddLong(long val) => Add(SFSDataType.LONG, val);
        public void AddFloat(float val) => Add(SFSDataType.FLOAT, val);
        public void AddUtfString(string val) => Add(SFSDataType.UTF_STRING, val);
        public void AddSFSArray(ISFSArray val) => Add(SFSDataType.SFS_ARRAY, val);
        public void AddSFSObject(ISFSObject val) => Add(SFSDataType.SFS_OBJECT, val);
        public void AddClass(object val) => Add(SFSDataType.CLASS, val);

        public bool GetBool(int index) => Get<bool>(index);
        public short GetShort(int index) => Get<short>(index);
        public int GetInt(int index) => Get<int>(index);
        public long GetLong(int index) => Get<long>(index);
        public float GetFloat(int index) => Get<float>(index);
        public string GetUtfString(int index) => Get<string>(index);
        public ISFSArray GetSFSArray(int index) => Get<ISFSArray>(index);
        public ISFSObject GetSFSObject(int index) => Get<ISFSObject>(index);
        public object GetClass(int index) => Get<object>(index);
    }
}
