using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Autodesk.REX.Common;

namespace REX.Common
{
    /// <summary>
    /// Saving and loading of an extension's data. A save writes the data version, then the
    /// extension's binary part (OnSave with a writer), then its formatted part (OnSave with a
    /// stream and formatter); a load reads them back in the same order.
    /// </summary>
    public class REXExtensionData : REXExtensionObject
    {
        /// <summary>
        /// Where the data goes: a host element, the host project, the host journal or a file.
        /// </summary>
        public enum DataMode
        {
            ModeObject = 0,
            ModeProject = 1,
            ModeJournaling = 2,
            ModeFile = 3
        }

        public int VersionCurrent;

        private DataMode ModeRef = DataMode.ModeObject;

        public REXExtensionData(REXExtension Ext) : base(Ext)
        {
        }

        /// <summary>
        /// The mode of the save or load in progress.
        /// </summary>
        public DataMode Mode
        {
            get { return ModeRef; }
        }

        protected virtual bool OnSave(ref BinaryWriter Data)
        {
            return true;
        }

        protected virtual bool OnLoad(ref BinaryReader Data)
        {
            return true;
        }

        protected virtual bool OnSave(ref Stream DataStream, ref IFormatter DataFormater)
        {
            return true;
        }

        protected virtual bool OnLoad(ref Stream DataStream, ref IFormatter DataFormater)
        {
            return true;
        }

        protected virtual void OnSetDefaults(REXUnitsSystemType UnitsSystem)
        {
        }

        public void SetDefaults(REXUnitsSystemType UnitsSystem)
        {
            OnSetDefaults(UnitsSystem);
        }

        public bool Save(BinaryWriter Data, DataMode ModeSet)
        {
            ModeRef = ModeSet;
            Data.Write(VersionCurrent);
            if (!OnSave(ref Data))
                return false;
            // The formatted part goes straight to the stream, after what the writer holds.
            Data.Flush();
            Stream DataStream = Data.BaseStream;
            IFormatter DataFormater = new BinaryFormatter();
            return OnSave(ref DataStream, ref DataFormater);
        }

        public bool Load(BinaryReader Data, DataMode ModeSet)
        {
            ModeRef = ModeSet;
            Data.ReadInt32();
            if (!OnLoad(ref Data))
                return false;
            Stream DataStream = Data.BaseStream;
            IFormatter DataFormater = new BinaryFormatter { Binder = new REXSerializationBinder(ThisExtension.GetType().Assembly) };
            return OnLoad(ref DataStream, ref DataFormater);
        }
    }

    /// <summary>
    /// The data object an extension returns from GetData.
    /// </summary>
    public class REXData : REXExtensionData
    {
        public REXData(REXExtension Ext) : base(Ext)
        {
        }
    }

    /// <summary>
    /// Base of the part of an extension's data that is written with a formatter.
    /// </summary>
    [Serializable]
    public class REXExtensionDataSerializable : ISerializable
    {
        public REXExtensionDataSerializable()
        {
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext ctx)
        {
        }
    }

    /// <summary>
    /// Lets a formatter read back only the types of the given assembly, the given types, plain
    /// values, and arrays and generic collections of these; any other type in the stored data
    /// throws.
    /// </summary>
    public class REXSerializationBinder : SerializationBinder
    {
        private readonly Assembly AssemblyRef;
        private readonly Type[] Types;

        public REXSerializationBinder(Assembly Assembly, params Type[] Types)
        {
            this.AssemblyRef = Assembly;
            this.Types = Types;
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            Type Result = Type.GetType(typeName + ", " + assemblyName,
                Name => Name.FullName == AssemblyRef.FullName ? AssemblyRef : Assembly.Load(Name), null, true);
            if (!Allowed(Result))
                throw new SerializationException("Type not allowed in stored data: " + Result.FullName);
            return Result;
        }

        private bool Allowed(Type Candidate)
        {
            if (Candidate.IsArray)
                return Allowed(Candidate.GetElementType());
            if (Candidate.IsGenericType && Candidate.Namespace == "System.Collections.Generic" && Candidate.Assembly == typeof(object).Assembly)
                return Candidate.GetGenericArguments().All(Allowed);
            return Candidate.Assembly == AssemblyRef || Candidate.IsPrimitive || Candidate.IsEnum || Candidate == typeof(string) || Types.Contains(Candidate);
        }
    }
}
