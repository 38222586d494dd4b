/*
 * Wraps an LMX license client for checking features out, returning, borrowing and reading feature
 * info. The first instance runs InitializeFeatures, which creates the process-wide client,
 * registers host-id, heartbeat and exit callbacks, sets options and fills the shared _schema
 * delegate table. Each feature call turns a GuidTable entry into a ulong sum with GetSum, then
 * finds an LMX method by reflection by matching MD5 hashes of the names in _names against an entry
 * of SequenceInfo. Results go to the static _lastError, and the static _data list tracks
 * checked-out sums, which heartbeat callbacks also update. The client-store entry "WoodDIS" holds
 * a dot-separated list of serial numbers: MarkLicense appends to it and FGetCount refuses any
 * feature listed there. Status reaches the host through static delegate hooks via PostError,
 * PostInfo and PostLog, and SetDefaults clears the shared static state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Management;
using System.Security.Cryptography;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;

using PLogTools;
using XFormation;

using REX.WoodenConstruction.Protection;

namespace FeatureTools
{


    public class ProcessControl : IStorage
    {
        /// <summary>
        /// Candidate method names of the LMX type. FindMethod hashes each one with MD5 (one byte
        /// per character) and compares the hash with a SequenceInfo entry, so a name is only handed
        /// to reflection when its hash matches; the first match wins.
        /// </summary>
        private string[] _names = new string[] {
            "BorrowEarlyReturn",
            "Checkin",
            "Borrow",
            "Checkout",
            "GetFeatureInfo",
            "HostidSimple",
            "LicService_GetLicense",
            "LicService_SetHostid",
            "SetOption",
            "GetFeatureChecksum"};


        /// <summary>
        /// Feature identifiers accepted as the f argument. The position of f in this array selects
        /// the parallel entries in HTable, _versions1 and _versions2 and the CF enum value that
        /// GetSum writes into info, so all four arrays must stay the same length (six) and in the
        /// same order.
        /// </summary>
        private string[] GuidTable = new string[]{
            "6B90B7C6-6784-4820-A592-BDDA1BE62467",
            "2FECD9BE-6E60-40ff-A434-39BC3C9DE254",
            "57830073-DC33-4709-9108-403DA8A96E4A",
            "D1CA9232-BC28-4156-80A3-6F01DF4BB48D",
            "DBE0EC06-23E7-4725-8AC6-9D32EF46C4F9",
            "9E92A40E-D7B1-4518-AEB9-290231B76DF8"
        };

        /// <summary>
        /// Hex strings that the schema delegates return and GetSum parses into the ulong sum passed
        /// to LMX. Parsing uses base 2 * _factor, and Convert.ToUInt64 with base 16 accepts the
        /// leading "0x".
        /// </summary>
        private string[] HTable = new string[]{
            "0xE6D42B6BEAA7CD6B",
            "0x3A14CEAB623B4E6D",
            "0x5F29D2373E7B7131",
            "0x49D6D4497DB458DF",
            "0x4422EC5D1C76E2D9",
            "0xEE437D4AF7B6719D"
        };

        /// <summary>
        /// Return codes treated as informational. PostError ignores any code in this list and
        /// PostInfo reacts only to codes in it, so moving a code between the two sets changes which
        /// host hook receives it.
        /// </summary>
        private static int[] _notCriticalErrors = new int[]{
            29,
            7,
            20,
            27,
            25,
            18,
            10,
            24,
            1,
            30,
            6,
            15,
            9,
            3,
            0};

        /// <summary>
        /// Returns the field itself, so a caller that changes an element changes the table that
        /// GetSum and the schema delegates read.
        /// </summary>
        public string[] GuIDTable()
        {
            return GuidTable;
        }

        /// <summary>
        /// First version value per feature, indexed by the GuidTable position of f and passed as
        /// the second argument of the checkout call in FGetCount.
        /// </summary>
        private int[] _versions1 = new int[]{
            1,
            1,
            1,
            1,
            1,
            1};

        /// <summary>
        /// Second version value per feature, passed as the third argument of the checkout call.
        /// Like _versions1, it must keep one entry per GuidTable entry, or FGetCount indexes past
        /// its end.
        /// </summary>
        private int[] _versions2 = new int[]{
            1910,
            1010,
            1010,
            1010,
            1210,
            1010};

        /// <summary>
        /// Host-id types that ReturnHostId queries; their order sets the order of the entries in
        /// its result.
        /// </summary>
        private static uint[] SearchHostList = new uint[]{
            LMXDATA.LMX_HOSTID_HARDDISK,
            LMXDATA.LMX_HOSTID_ETHERNET,
            LMXDATA.LMX_HOSTID_HOSTNAME,
            LMXDATA.LMX_HOSTID_IPADDRESS};



        /// <summary>
        /// Shared int array of 20 slots, allocated in InitializeFeatures. It also serves as the
        /// lock object that guards _schema, so every lock on it needs it to be non-null;
        /// SetDefaults nulls it and the next InitializeFeatures allocates it again.
        /// </summary>
        public static volatile int[] StateInfo;


        /// <summary>
        /// Password that PostLog derives its encryption key and IV from.
        /// </summary>
        public static string OrderID = "ORDER-KEY-PLACEHOLDER";

        /// <summary>
        /// One client for the whole process, shared by every instance. InitializeFeatures creates
        /// it only while it is null, Restart frees and rebuilds it, and SetDefaults drops the
        /// reference without freeing it.
        /// </summary>
        private static LMX _lmx = null;
        /// <summary>
        /// Host hook for error codes that PostError maps; while null, no error is reported.
        /// </summary>
        public static MessageErrorProcedure ErrorMessageFunction = null;
        /// <summary>
        /// Host hook for informational codes that PostInfo maps; while null, PostInfo only does its
        /// replacement step.
        /// </summary>
        public static MessageInfoProcedure InfoMessageFunction = null;
        /// <summary>
        /// Host hook that receives encrypted log records from PostLog; while null, PostLog does
        /// nothing.
        /// </summary>
        public static MessageDataProcedure LogMessageFunction = null;
        /// <summary>
        /// Called by ExitProc after BeforeExitFunction, just before the shared table is reset and
        /// the thread is aborted.
        /// </summary>
        public static VoidProcedure ExitFunction = null;
        public static VoidProcedure BeforeExitFunction = null;

        private string _servicePath;
        private int?[] _info;
        /// <summary>
        /// Three bytes written by GetSum just before it asks for a schema delegate; the delegates
        /// built in PrepareData read it to pick an HTable or GuidTable entry.
        /// </summary>
        private byte[] info;
        private string _licenseFolder;
        /// <summary>
        /// Starts true and is set to false by a failed Init or by any SetOption that does not
        /// return success; nothing sets it back to true for the same instance.
        /// </summary>
        private bool _initialResult;

        /// <summary>
        /// Half of the number base used by GetSum: 8 gives base 16. Convert.ToUInt64 only accepts
        /// bases 2, 8, 10 and 16, so only factors 1, 4, 5 and 8 parse, and a null factor throws
        /// InvalidOperationException at .Value.
        /// </summary>
        private static int? _factor = 8;
        /// <summary>
        /// Table of 20 string-returning delegates that PrepareData fills once; GetSchema hands out
        /// entries from it.
        /// </summary>
        private static volatile pf[] _schema = null;
        /// <summary>
        /// Set true by CheckoutSuccessProc and false by ConnectionLostProc and ExitProc.
        /// </summary>
        private static bool _connectionActive = false;
        /// <summary>
        /// Code of the most recent LMX call made through this class. FGetCount sets it to 201 for a
        /// marked feature, and GetResult exposes it.
        /// </summary>
        private static uint _lastError = 0;
        /// <summary>
        /// Sums of the features currently checked out. FGetCount adds, FReturn removes, and the
        /// heartbeat callbacks remove or re-add; SetDefaults sets it to null until
        /// InitializeFeatures creates a new list.
        /// </summary>
        private static List<ulong> _data = new List<ulong>();



#region [Main Class Declaration]
        /// <summary>
        /// Without paths the license-path option is not set. InitializeFeatures does its work only
        /// when no shared client exists yet, so later instances reuse the first one's setup.
        /// </summary>
        public ProcessControl()
        {
            _info = null;
            info = null;
            _initialResult = true;
            InitializeFeatures();
        }

        /// <summary>
        /// Defines a dynamic assembly holding a public type TConverter, whose constructor fills a
        /// private Dictionary&lt;string,string&gt; with six fixed pairs and whose
        /// Translator(string) returns the value for a key. Each call defines another dynamic
        /// assembly in the current AppDomain and returns the created Type; InitializeFeatures calls
        /// it once per initialization.
        /// </summary>
        [Obsolete("Not finished yet, do not use it")]
        public static Type Emit()
        {
            AssemblyName assemblyName = new AssemblyName();
            assemblyName.Name = "System.Conversion.Simple";

            AppDomain appDomain = Thread.GetDomain();

            System.Reflection.Emit.AssemblyBuilder assemblyBuilder = appDomain.DefineDynamicAssembly(assemblyName, System.Reflection.Emit.AssemblyBuilderAccess.Run);

            System.Reflection.Emit.ModuleBuilder moduleBuilder = assemblyBuilder.DefineDynamicModule("ConverterSection");

            System.Reflection.Emit.TypeBuilder typeBuilder = moduleBuilder.DefineType("TConverter", TypeAttributes.Public);

            MethodBuilder methodBuilder_Translator  = typeBuilder.DefineMethod("Translator", System.Reflection.MethodAttributes.Public, typeof(string), new Type[] {typeof(string) });


            ConstructorBuilder constructorBuilder = typeBuilder.DefineConstructor(MethodAttributes.Public, System.Reflection.CallingConventions.Standard, new Type[] { });

            ILGenerator iLGenerator_Constructor = constructorBuilder.GetILGenerator();

            ILGenerator iLGenerator_Translator = methodBuilder_Translator.GetILGenerator();

            FieldBuilder fldBldr_Dict = typeBuilder.DefineField("_dict", typeof(Dictionary<string,string>), FieldAttributes.Private );

            ConstructorInfo objCtorInfo = typeof(object).GetConstructor(new Type[] { });

            ConstructorInfo fldCtorInfo = typeof(Dictionary<string, string>).GetConstructor(new Type[] { });

            MethodInfo putMethodInfo = typeof(Dictionary<string, string>).GetMethod("Add", new Type[] { typeof(string) , typeof(string) });


            // Constructor IL first calls the object base constructor on this, then stores a new
            // dictionary in _dict, so the Add calls below find a live dictionary.
            iLGenerator_Constructor.Emit(OpCodes.Ldarg_0);
            iLGenerator_Constructor.Emit(OpCodes.Call, objCtorInfo);


            // Each pair follows the same pattern: load this, load _dict, push key and value, then
            // callvirt Add. The verbatim literals keep their double quotes, so every stored key
            // and value includes the quote characters, and a duplicate key would throw
            // ArgumentException when the type is constructed.
            iLGenerator_Constructor.Emit(OpCodes.Ldarg_0);
            iLGenerator_Constructor.Emit(OpCodes.Newobj, fldCtorInfo);
            iLGenerator_Constructor.Emit(OpCodes.Stfld, (FieldInfo)fldBldr_Dict);

            iLGenerator_Constructor.Emit(OpCodes.Ldarg_0);

            iLGenerator_Constructor.Emit(OpCodes.Ldfld, (FieldInfo)fldBldr_Dict);
            
            iLGenerator_Constructor.Emit(OpCodes.Ldstr, @"""FA4BEC0C-AE6E-480b-A46F-11B2917C4AAF""");
            iLGenerator_Constructor.Emit(OpCodes.Ldstr, @"""0xD1D7A501051672C1""");
            iLGenerator_Constructor.Emit(OpCodes.Callvirt, putMethodInfo);

            iLGenerator_Constructor.Emit(OpCodes.Ldarg_0);

            iLGenerator_Constructor.Emit(OpCodes.Ldfld, (FieldInfo)fldBldr_Dict);

            iLGenerator_Constructor.Emit(OpCodes.Ldstr, @"""8CADEE69-8F80-4135-8C7F-A6D008AC34CE""");
            iLGenerator_Constructor.Emit(OpCodes.Ldstr, @"""0x3552EAD407E65C04""");
            iLGenerator_Constructor.Emit(OpCodes.Callvirt, putMethodInfo);

            iLGenerator_Constructor.Emit(OpCodes.Ldarg_0);

            iLGenerator_Constructor.Emit(OpCodes.Ldfld, (FieldInfo)fldBldr_Dict);

            iLGenerator_Constructor.Emit(OpCodes.Ldstr, @"""A216725F-ED4F-4a4a-ACE3-62C117B1A04B""");
            iLGenerator_Constructor.Emit(OpCodes.Ldstr, @"""0xB06666E8BBC13CDF""");
            iLGenerator_Constructor.Emit(OpCodes.Callvirt, putMethodInfo);

            iLGenerator_Constructor.Emit(OpCodes.Ldarg_0);

            iLGenerator_Constructor.Emit(OpCodes.Ldfld, (FieldInfo)fldBldr_Dict);

            iLGenerator_Constructor.Emit(OpCodes.Ldstr, @"""01042DCC-0C80-4d8f-9332-6A3D51E4D229""");
            iLGenerator_Constructor.Emit(OpCodes.Ldstr, @"""0x88CBABE40B26D08""");
            iLGenerator_Constructor.Emit(OpCodes.Callvirt, putMethodInfo);

            iLGenerator_Constructor.Emit(OpCodes.Ldarg_0);

            iLGenerator_Constructor.Emit(OpCodes.Ldfld, (FieldInfo)fldBldr_Dict);

            iLGenerator_Constructor.Emit(OpCodes.Ldstr, @"""4BF8245C-5AF3-4515-B2A6-CDF5DD128509""");
            iLGenerator_Constructor.Emit(OpCodes.Ldstr, @"""0x7F058002EF3BE996""");
            iLGenerator_Constructor.Emit(OpCodes.Callvirt, putMethodInfo);

            iLGenerator_Constructor.Emit(OpCodes.Ldarg_0);

            iLGenerator_Constructor.Emit(OpCodes.Ldfld, (FieldInfo)fldBldr_Dict);

            iLGenerator_Constructor.Emit(OpCodes.Ldstr, @"""05BAC802-6103-40a8-9EF0-AC0427BE3689""");
            iLGenerator_Constructor.Emit(OpCodes.Ldstr, @"""0x1A6CEFB483EEA359""");
            iLGenerator_Constructor.Emit(OpCodes.Callvirt, putMethodInfo);

            iLGenerator_Constructor.Emit(OpCodes.Ret);

            // TryGetValue is found by its exact signature; Type.GetType("System.String&") supplies
            // the by-ref string type for its out parameter.
            MethodInfo tryMethodInfo = typeof(Dictionary<string, string>).GetMethod("TryGetValue", new Type[] {typeof(string), Type.GetType("System.String&")});

            // Local 0 receives the out value; Ldloc_0 below depends on this being the first local
            // declared.
            System.Reflection.Emit.LocalBuilder lcb = iLGenerator_Translator.DeclareLocal(typeof(string));

            // Translator IL runs this._dict.TryGetValue(arg, out local0), drops the bool result
            // and returns local0, so a key that is absent returns null.
            iLGenerator_Translator.Emit(OpCodes.Ldarg_0);


            iLGenerator_Translator.Emit(OpCodes.Ldfld, (FieldInfo)fldBldr_Dict);

            iLGenerator_Translator.Emit(OpCodes.Ldarg_1);

            iLGenerator_Translator.Emit(OpCodes.Ldloca_S, lcb);

            iLGenerator_Translator.Emit(OpCodes.Callvirt, tryMethodInfo);

            iLGenerator_Translator.Emit(OpCodes.Pop);

            iLGenerator_Translator.Emit(OpCodes.Ldloc_0);

            iLGenerator_Translator.Emit(OpCodes.Ret);

            // CreateType completes the type, after which the builders above cannot be changed.
            Type objType = typeBuilder.CreateType();

            return objType;
        }

        /// <summary>
        /// Both paths are stored before InitializeFeatures runs, so LicenseFolder reaches the
        /// license-path option and both values reach the startup log, but only when this
        /// constructor is the one that creates the shared client.
        /// </summary>
        public ProcessControl(string ServicePath, string LicenseFolder)
        {
            _servicePath = ServicePath;
            _licenseFolder = LicenseFolder;
            _info = null;
            info = null;
            _initialResult = true;
            InitializeFeatures();
        }
        
        /// <summary>
        /// Write-only static setter for _factor; the new value changes the number base GetSum uses
        /// for every instance.
        /// </summary>
        public static int? _fct_
        {
            set { _factor = value; }
        }
        
        /// <summary>
        /// Static access to the shared delegate table; assigning here replaces the array that
        /// GetSchema and PrepareData use.
        /// </summary>
        public static pf[] Schema
        {
            get { return ProcessControl._schema; }
            set { ProcessControl._schema = value; }
        }

        public string ServicePath
        {
            get { return _servicePath; }
            set { _servicePath = value; }
        }

        /// <summary>
        /// A change after initialization reaches the client only through Restart, because the
        /// license-path option is set only inside InitializeFeatures.
        /// </summary>
        public string LicenseFolder
        {
            get { return _licenseFolder; }
            set { _licenseFolder = value; }
        }

        /// <summary>
        /// False when client Init or any option setting failed during this instance's
        /// initialization.
        /// </summary>
        public bool InitialResult
        {
            get { return _initialResult; }
        }

        /// <summary>
        /// Needs a live shared client, since Free is called on it directly. StateInfo and _schema
        /// survive, so PrepareData finds slot 0 already filled and keeps the existing delegates.
        /// </summary>
        public void Restart()
        {
            _lmx.Free();
            _lmx = null;
            InitializeFeatures();
        }
#endregion

        /// <summary>
        /// Turns each byte into one character and splits on '.'. For example, the bytes of "A1.B2"
        /// give { "A1", "B2" }, and an empty array gives one empty string, which callers skip.
        /// </summary>
        private string[] GetLockList(byte[] Data)
        {
            string strResult = "";
            for (int i = 0; i < Data.Length; i++)
            {
                strResult += Convert.ToChar(Data[i]);
            }

            return strResult.Split('.');
        }

        /// <summary>
        /// Resets the static state shared by all instances without freeing the client. Slots are
        /// cleared before the array is dropped, so anyone still holding it through Schema sees
        /// nulls, and the three message hooks and OrderID are left as they are.
        /// </summary>
        public static void SetDefaults()
        {
            _lmx = null;
            ExitFunction = null;
            BeforeExitFunction = null;
            StateInfo = null;

            if (_schema != null)
            {
                for (int i = 0; i < _schema.Length; i++)
                {
                    _schema[i] = null;
                }
            }

            _schema = null;
            _connectionActive = false;
            _lastError = 0;
            _data = null;
        }


        /// <summary>
        /// Adds the serial number of the feature at GuidTable[2] to the "WoodDIS" list. It returns
        /// " * * * " when the serial is already listed, an MD5 digest string on success, and an
        /// empty string when there is no serial, the save fails or anything throws.
        /// </summary>
        public string MarkLicense()
        {
            string strLockID = String.Empty;
            try
            {
                // Each FInfo call is a fresh LMX query that waits through GetSchema twice; the
                // result is checked for null before its fields are read.
                if (FInfo(GuidTable[2]) != null)
                {
                    if (FInfo(GuidTable[2]).strKey != null)
                    {
                        strLockID = string.Format("{0}", FInfo(GuidTable[2]).strSN);
                    }
                }

                if (!string.IsNullOrEmpty(strLockID))
                {
                    byte[] baPreDisbaleData = new byte[0];
                    // A failed load, or a null array, skips the duplicate check, and the new list
                    // is then built from whatever array GetData produced.
                    uint uiLockCode = GetData("WoodDIS", out baPreDisbaleData);
                    if (uiLockCode == (uint)LMXDATA.LMX_SUCCESS && baPreDisbaleData != null)
                    {
                        string[] saLockList = GetLockList(baPreDisbaleData);
                        foreach (string str in saLockList)
                        {
                            if (!string.IsNullOrEmpty(str))
                            {
                                // Entries must match the serial exactly, including case.
                                if (str == strLockID)
                                {
                                    PLoggerAppActivity appLoggerAlreadyMarked = new PLoggerAppActivity();
                                    appLoggerAlreadyMarked.StatusDescription = (string.IsNullOrEmpty(strLockID)) ? "" : strLockID;
                                    appLoggerAlreadyMarked.Title = "Feature Already Marked";
                                    PostLog(appLoggerAlreadyMarked);
                                    return " * * * ";
                                }
                            }
                        }
                    }

                    // The entry is overwritten with a single byte before the full list is built;
                    // the SetData call below replaces it with the complete list.
                    _lmx.ClientStoreSave("WoodDIS", new byte[] { 222 });

                    // Size is old list plus serial plus one separator when the old list is not
                    // empty. For example, old "AB" and serial "CD" give 2 + 2 + 1 = 5 bytes
                    // holding "AB.CD".
                    byte[] baMarkedFeatures = new byte[baPreDisbaleData.Length + strLockID.Length + ((baPreDisbaleData.Length > 0) ? 1 : 0)];
                    int nPos2 = 0;

                    if (baPreDisbaleData != null)
                    {
                        foreach (Byte by in baPreDisbaleData)
                        {
                            baMarkedFeatures[nPos2++] = by;
                        }
                    }

                    char[] saChar = strLockID.ToCharArray();
                    if (baPreDisbaleData.Length > 0)
                    {
                        baMarkedFeatures[nPos2++] = Convert.ToByte('.');
                    }

                    // Convert.ToByte throws OverflowException for a character above 255; the catch
                    // below then logs "Marking Failed" and the method returns an empty string.
                    foreach (char charInt in saChar)
                    {
                        baMarkedFeatures[nPos2++] = Convert.ToByte(charInt);
                    }

                    byte[] buffer = null;
                    // The digest covers the serial and the key comment joined by '#'.
                    string strKeyData = String.Format("{0}#{1}", strLockID , FInfo(GuidTable[2]).strKeyComment);
                    char[] saChars = strKeyData.ToCharArray();
                    buffer = new byte[saChars.Length];
                    int nPos = 0;
                    foreach (char charInt in saChars)
                    {
                        buffer[nPos++] = Convert.ToByte(charInt);
                    }

                    if (LMXDATA.LMX_SUCCESS == SetData("WoodDIS", baMarkedFeatures))
                    {
                        // MD5 yields 16 bytes, which replace the plain-text buffer.
                        if ((buffer = MD5CryptoServiceProvider.Create().ComputeHash(buffer)) != null)
                        {
                            strKeyData = "";
                            foreach (byte by in buffer)
                            {
                                // Each byte is appended as a decimal number after a space. For
                                // example, bytes { 12, 250 } give " 12 250", so the result always
                                // starts with a space.
                                strKeyData = string.Format("{0} {1}", strKeyData, by.ToString());
                            }

                            PLoggerAppActivity appLoggerNotAlreadyMarked = new PLoggerAppActivity();
                            appLoggerNotAlreadyMarked.StatusDescription = (string.IsNullOrEmpty(strLockID)) ? "" : strLockID;
                            appLoggerNotAlreadyMarked.Title = "Marking Feature";
                            PostLog(appLoggerNotAlreadyMarked);

                            return strKeyData;
                        }
                    }

                    // Reached when SetData does not return success.
                    PLoggerAppActivity appLoggerCorruptLicense = new PLoggerAppActivity();
                    appLoggerCorruptLicense.StatusDescription = (string.IsNullOrEmpty(strLockID)) ? "" : strLockID;
                    appLoggerCorruptLicense.Title = "Marking Failed";
                    PostLog(appLoggerCorruptLicense);

                }
            }
            catch (Exception)
            {
                PLoggerAppActivity appLoggerException = new PLoggerAppActivity();
                appLoggerException.StatusDescription = (string.IsNullOrEmpty(strLockID)) ? "" : strLockID;
                appLoggerException.Title = "Marking Failed";
                PostLog(appLoggerException);
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds multi-line text for the feature at GuidTable[2] from localized resource strings.
        /// The text runs, in order, licensee, license type, start date and end date, each line
        /// "title: value\n"; when the feature has no info or key, every part stays empty.
        /// </summary>
        public string GetLInfo()
        {
            string strLicFormat = "";

            string strHost = "";
            String.Format("{0}: {1}"
                , REX.WoodenConstruction.Protection.ProtectionTexts.ResourceManager.GetString("LicInfo_AppNumber")
                , GetHostId(true)
                );
            strHost = (strHost == null) ? "" : strHost;

            string strTypeTitle = "";
            string strStartDateTitle = "";
            string strEndDateTitle = "";
            string strUserTitle = "";
            string strCompleteLicFormat = "";

            if (FInfo(GuidTable[2]) != null)
            {
                if (FInfo(GuidTable[2]).strKey != null)
                {
                    int LicType = FInfo(GuidTable[2]).nLicenseType;
                    strTypeTitle = REX.WoodenConstruction.Protection.ProtectionTexts.ResourceManager.GetString("LicInfo_LicType");

                    // 0 is shown as trial when the key comment equals the trial marker and as
                    // local otherwise; 1 is network, 2 borrow, 3 grace and 4 trial. Any other
                    // number leaves only the bare resource title, with no value or newline.
                    switch (LicType)
                    {
                        case 0:
                            if (FInfo(GuidTable[2]).strKeyComment == "TRIAL-KEY-PLACEHOLDER")
                            {
                                strTypeTitle = String.Format("{0}: {1}\n", strTypeTitle, REX.WoodenConstruction.Protection.ProtectionTexts.ResourceManager.GetString("LicInfo_Type_Trial"));
                            }
                            else
                            {
                                strTypeTitle = String.Format("{0}: {1}\n", strTypeTitle, REX.WoodenConstruction.Protection.ProtectionTexts.ResourceManager.GetString("LicInfo_Type_Local"));
                                
                            }
                            break;
                        case 1:
                            strTypeTitle = String.Format("{0}: {1}\n", strTypeTitle, REX.WoodenConstruction.Protection.ProtectionTexts.ResourceManager.GetString("LicInfo_Type_Network"));
                            break;
                        case 2:
                            strTypeTitle = String.Format("{0}: {1}\n", strTypeTitle, REX.WoodenConstruction.Protection.ProtectionTexts.ResourceManager.GetString("LicInfo_Type_Borrow"));
                            break;
                        case 3:
                            strTypeTitle = String.Format("{0}: {1}\n", strTypeTitle, REX.WoodenConstruction.Protection.ProtectionTexts.ResourceManager.GetString("LicInfo_Type_Grace"));
                            break;
                        case 4:
                            strTypeTitle = String.Format("{0}: {1}\n", strTypeTitle, REX.WoodenConstruction.Protection.ProtectionTexts.ResourceManager.GetString("LicInfo_Type_Trial"));
                            break;
                    }

                    strStartDateTitle = REX.WoodenConstruction.Protection.ProtectionTexts.ResourceManager.GetString("LicInfo_StartDate");                    
                    strStartDateTitle = String.Format("{0}: {1}\n", strStartDateTitle, FInfo(GuidTable[2]).strStartDate);

                    strEndDateTitle = REX.WoodenConstruction.Protection.ProtectionTexts.ResourceManager.GetString("LicInfo_EndDate");
                    strEndDateTitle = String.Format("{0}: {1}\n", strEndDateTitle, FInfo(GuidTable[2]).strEndDate);
                    // The licensee line appears only when the licensee text is non-empty.
                    if (FInfo(GuidTable[2]).strLicensee != null)
                    {

                        if (!string.IsNullOrEmpty(FInfo(GuidTable[2]).strLicensee))
                        {
                            strUserTitle = REX.WoodenConstruction.Protection.ProtectionTexts.ResourceManager.GetString("LicInfo_Licensee");
                            strUserTitle = String.Format("{0}: {1}\n", strUserTitle, FInfo(GuidTable[2]).strLicensee);
                        }
                    }
                }
            }

            strCompleteLicFormat = String.Format("{0}{1}{2}{3}{4}"
                , strUserTitle
                , strTypeTitle
                , strStartDateTitle
                , strEndDateTitle
                , strHost
                );

            return strCompleteLicFormat;
        }

        /// <summary>
        /// Sets StateInfo[0] to -1, then polls every 20 ms under the lock until another thread
        /// stores a non-negative value there. It then returns the delegate whose index is stored in
        /// StateInfo[InitialOrder], not InitialOrder itself, so InitialOrder must lie within 0..19
        /// and the stored index within _schema.
        /// </summary>
        private pf GetSchema(int InitialOrder)
        {
            int i = -1;
            pf function = null;

            lock (StateInfo)
            {
                StateInfo[0] = -1;
            }

            do
            {
                Thread.Sleep(20);
                lock (StateInfo)
                {
                    // Negative values are pulled back to -1, so only a non-negative write ends the
                    // wait.
                    if (StateInfo[0] < 0)
                    {
                        StateInfo[0] = -1;
                    }

                    i = StateInfo[0];


                    if (i >= 0)
                    {
                        function = ProcessControl._schema[StateInfo[InitialOrder]];
                    }
                }
            } while (i < 0);



            return function;
        }

        /// <summary>
        /// Maps the host-id type numbers 2, 5, 1 and 6 to the labels HARDDISK, ETHERNET, HOSTNAME
        /// and IPADDRESS; any other number gives an empty label.
        /// </summary>
        private static string ResolveHostName(uint HostID)
        {
            string strResult = "";
            switch ((uint)HostID)
            {
                case 2:
                    strResult = "HARDDISK";
                    break;

                case 5:
                    strResult = "ETHERNET";
                    break;

                case 1:
                    strResult = "HOSTNAME";
                    break;

                case 6:
                    strResult = "IPADDRESS";
                    break;
            }

            return strResult;
        }

        /// <summary>
        /// Collects every value of each type in SearchHostList, skipping types whose lookup fails.
        /// Entries are joined by '#': with ForUser the list starts with "\n#" and each entry is
        /// "&lt;type number&gt;.&lt;value&gt;\n"; otherwise each entry is
        /// "&lt;label&gt;.&lt;value&gt;". Two hostname values a and b give "HOSTNAME.a#HOSTNAME.b".
        /// </summary>
        private static string ReturnHostId(LMX Lmx, bool ForUser)
        {
            string strResult = "";
            string strHostId = "";
            string[] strHostIdList = new string[0];
            bool bJustValue = true;

            foreach (uint uiHostType in SearchHostList)
            {
                strHostId = "";
                if (LMXDATA.LMX_SUCCESS == Lmx.HostidSimple(uiHostType, out strHostId))
                {

                    // LMX can return several comma-separated values for one type; empty pieces are
                    // dropped.
                    strHostIdList = strHostId.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string strHostIdValue in strHostIdList)
                    {

                        if (!bJustValue)
                        {
                            strResult += "#";
                        }


                        if (ForUser)
                        {
                            if (bJustValue)
                            {
                                strResult += "\n#";
                            }

                            strResult = String.Format("{0}{1}.{2}\n", strResult, uiHostType, strHostIdValue);
                        }
                        else
                        {
                            strResult = String.Format("{0}{1}.{2}", strResult, ResolveHostName(uiHostType), strHostIdValue);
                        }

                        bJustValue = false;
                    }
                }
            }
            return strResult;
        }

        /// <summary>
        /// Returns the custom host id string, using the shared client when it exists. Otherwise it
        /// makes a temporary client that gets none of the options set in InitializeFeatures and
        /// frees it after the query. Null is returned when that temporary Init fails or anything
        /// throws, and ForUser is not consulted.
        /// </summary>
        public static string GetHostId(bool ForUser)
        {
            try
            {
                string strResult = "";

                if (_lmx == null)
                {
                    LMX tempLmx = new LMX();
                    if (tempLmx.Init() == LMXDATA.LMX_SUCCESS)
                    {
                        tempLmx.HostidSimple(LMXDATA.LMX_HOSTID_CUSTOM, out strResult);
                        tempLmx.Free();
                        tempLmx = null;
                        return strResult;
                    }
                }
                else
                {
                    _lmx.HostidSimple(LMXDATA.LMX_HOSTID_CUSTOM, out strResult);
                    return strResult;
                }
            }
            catch (Exception)
            {
                PLoggerAppActivity appLoggerCorruptLicense = new PLoggerAppActivity();

                appLoggerCorruptLicense.Title = "Get Hostid Error";
                PostLog(appLoggerCorruptLicense);
            }
            return null;

        }



        /// <summary>
        /// Exposes the code of the most recent LMX call through this class; the value is shared by
        /// all instances.
        /// </summary>
        public static uint GetResult()
        {
            return ((uint)_lastError);
        }

        /// <summary>
        /// Traced step by step: j starts at 0, i becomes 0 and --j gives -1, so the method returns
        /// 0 whenever _schema has any slot, and 1 only when _schema is empty. It locks StateInfo,
        /// which the same thread may already hold, since Monitor locks are re-entrant.
        /// </summary>
        private int GetItemsCount()
        {
            int? i = null;

            lock (StateInfo)
            {
                int j = 0;

                while (j < _schema.Length)
                {
                    try
                    {
                        i = j;

                        if (--j < 0)
                        {
                            return i.Value;
                        }

                        if (_schema[--j] != null)
                        {
                            i = _schema.Length - j;
                        }
                        return i.Value;
                    }
                    catch (Exception)
                    {
                        return i.Value;
                    }
                }
            }

            if (i == null)
            {
                return 1;
            }
            return i.Value;
        }

        /// <summary>
        /// Runs only while _schema[0] is null, so the table is filled once. A slot whose index is a
        /// defined CF value gets the HTable reader, every other slot gets the GuidTable reader, and
        /// each reader is created on first need and then shared by all its slots.
        /// </summary>
        private void PrepareData()
        {
            int i;

            pf pfGuidTable = null;
            pf pfHTable = null;

            lock (StateInfo)
            {
                if (_schema[0] == null)
                {
                    for (i = 0; i < _schema.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(Enum.GetName(typeof(CF), i)))
                        {
                            _schema[i] = pfHTable ?? (pfHTable = delegate
                            {
                                // With GetItemsCount returning 0, this reads HTable at index
                                // info[0] minus the first CF value. GetSum sets info[0] to the CF
                                // value at position j, so the index equals j when the CF values
                                // are consecutive from the first.
                                return Convert.ToString(HTable[info[GetItemsCount()] - (int)Enum.GetValues(typeof(CF)).GetValue(GetItemsCount())]);
                            });
                        }
                        else
                        {
                            _schema[i] = pfGuidTable ?? (pfGuidTable = delegate
                            {
                                return Convert.ToString(GuidTable[info[GetItemsCount()] - (int)Enum.GetValues(typeof(CF)).GetValue(Enum.GetValues(typeof(CF)).Length)]);
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the position j of f in GuidTable, writes info as the CF value at j and the next
        /// two numbers, and asks GetSchema for slot CF[0] + j. It invokes the delegate once, then
        /// fetches and invokes again and parses the text in base 2 * _factor. An f missing from
        /// GuidTable throws IndexOutOfRangeException from the search loop.
        /// </summary>
        private ulong GetSum(string f)
        {
            int j = 0;
            for (; j <= GuidTable.Length; j++)
            {
                if (GuidTable[j] == f) break;
            }

            info = new byte[3];
            info[0] = (byte)(int)Enum.GetValues(typeof(CF)).GetValue(j);
            info[1] = (byte)((int)Enum.GetValues(typeof(CF)).GetValue(j) + 1);
            info[2] = (byte)((int)Enum.GetValues(typeof(CF)).GetValue(j) + 2);

            int inputSchema = (int)Enum.GetValues(typeof(CF)).GetValue(0) + j;


            // This first call blocks until StateInfo[0] turns non-negative, and the second
            // GetSchema call resets it to -1 and waits again, so each sum costs two waits.
            GetSchema(inputSchema).Invoke();

            return Convert.ToUInt64(GetSchema((int)Enum.GetValues(typeof(CF)).GetValue(0) + j).Invoke(), 2 * _factor.Value);
        }

        /// <summary>
        /// Ten 16-byte MD5 digests; FindMethod matches one against the hashes of _names to choose
        /// the LMX method to invoke. A new jagged array is built on every get, so changing a
        /// returned array has no lasting effect.
        /// </summary>
        private byte[][] SequenceInfo
        {
            get
            {
                byte[][] saSeqInfo = new byte[10][];
                saSeqInfo[0] = new byte[16] { 242, 218, 250, 170, 123, 71, 78, 100, 83, 39, 156, 47, 130, 64, 196, 132 };
                saSeqInfo[1] = new byte[16] { 122, 127, 90, 86, 201, 177, 229, 192, 230, 2, 48, 89, 102, 204, 32, 185 };
                saSeqInfo[2] = new byte[16] { 111, 240, 99, 251, 200, 96, 167, 151, 89, 167, 54, 154, 195, 44, 238, 34 };
                saSeqInfo[3] = new byte[16] { 139, 193, 102, 252, 154, 159, 14, 221, 30, 210, 17, 4, 54, 240, 94, 180 };
                saSeqInfo[4] = new byte[16] { 106, 169, 166, 137, 173, 5, 202, 77, 222, 38, 27, 199, 63, 95, 84, 117 };
                saSeqInfo[5] = new byte[16] { 169, 15, 237, 157, 14, 71, 161, 121, 243, 56, 164, 8, 208, 156, 125, 18 };
                saSeqInfo[6] = new byte[16] { 95, 62, 192, 184, 194, 50, 160, 64, 46, 194, 170, 218, 204, 81, 232, 140 };
                saSeqInfo[7] = new byte[16] { 89, 246, 27, 156, 223, 111, 39, 44, 151, 196, 133, 83, 238, 61, 68, 77 };
                saSeqInfo[8] = new byte[16] { 122, 94, 86, 162, 66, 253, 102, 157, 125, 167, 81, 82, 221, 209, 93, 17 };
                saSeqInfo[9] = new byte[16] { 144, 45, 253, 162, 46, 0, 119, 171, 91, 205, 49, 254, 98, 170, 152, 22 };

                return saSeqInfo;
            }
        }

        private string GetName(int position)
        {
            foreach (string strName in _names)
            {
                char[] saChars = strName.ToCharArray();
                byte[] baBytes = new byte[strName.Length];

                int nPos = 0;
                foreach (char charInt in saChars)
                {
                    baBytes[nPos++] = Convert.ToByte(charInt);
                }

                byte[] sa = MD5CryptoServiceProvider.Create().ComputeHash(baBytes);

                if (this.SequenceInfo[position] == sa)
                {
                    return strName;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns false at once when _data is empty; otherwise it recomputes GetSum(f), with its
        /// two waits, for every entry until one matches.
        /// </summary>
        [Obsolete("Not sure if it works")]
        public bool FIsAvailable(string f)
        {
            foreach (ulong data in _data)
            {
                uint _strData = (uint)data;

                if (_strData == GetSum(f))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Hashes each name in _names and compares the hash byte by byte with MethodCode, returning
        /// the first match. A code whose length differs never matches, and with no match it returns
        /// "", for which Type.GetMethod finds nothing.
        /// </summary>
        private string FindMethod(byte[] MethodCode)
        {
            foreach (string strName in _names)
            {
                char[] saChars = strName.ToCharArray();
                byte[] baBytes = new byte[strName.Length];

                int nPos = 0;
                foreach (char charInt in saChars)
                {
                    baBytes[nPos++] = Convert.ToByte(charInt);
                }

                byte[] sa = MD5CryptoServiceProvider.Create().ComputeHash(baBytes);

                if (sa.Length == MethodCode.Length)
                {
                    int j = 0;
                    for (; j < sa.Length; j++)
                    {
                        if (sa[j] != MethodCode[j])
                        {
                            break;
                        }
                    }
                    if (j == sa.Length)
                    {
                        return strName;
                    }
                }

            }
            return "";
        }

        /// <summary>
        /// Builds the signature from the runtime types of the arguments, so a boxed ulong and three
        /// ints look up (ulong, int, int, int) exactly. A null argument throws
        /// NullReferenceException at GetType.
        /// </summary>
        private MethodInfo GetMethod(byte[] MethodCode, object[] ParamObj)
        {
            Type[] param = new Type[ParamObj.Length];

            int i = 0;
            foreach (object o in ParamObj)
            {
                param[i++] = o.GetType();
            }

            return GetMethod(MethodCode, param);
        }

        /// <summary>
        /// Looks up a public method on LMX by the name matched from the hash and the exact
        /// parameter types, and returns null when nothing matches. Invoking that null throws
        /// NullReferenceException, which FGetCount, FReturn, FBorrow and FEarlyReturn catch but
        /// FInfo does not.
        /// </summary>
        private MethodInfo GetMethod(byte[] MethodCode, Type[] TypeObj)
        {

            Type myType = typeof(LMX);

            if (myType != null)
            {
                if (myType.GetMethod(FindMethod(MethodCode), TypeObj) != null)
                {
                    return myType.GetMethod(FindMethod(MethodCode), TypeObj);
                }

            }

            return null;

        }

        /// <summary>
        /// Checks out a single license of the feature.
        /// </summary>
        public ReturnObject FGet(string f)
        {
            return FGetCount(f, 1);
        }

        /// <summary>
        /// Calls the checkout method chosen by SequenceInfo[2] with the sum, both version values
        /// and count. On success it refuses a marked feature: the checkout is returned, 201 is
        /// stored and an exception leaves the block. The empty catch swallows that exception and
        /// any other, and finally copies _lastError into the result.
        /// </summary>
        private ReturnObject FGetCount(string f, int count)
        {

            object inputInstance = _lmx;
            object[] inputParameters = new object[4];
            // GetSum runs outside the try block, so an unknown f or a failing schema delegate
            // throws to the caller here.
            inputParameters[0] = GetSum(f);
            int j = 0;
            for (; j <= GuidTable.Length; j++)
            {
                if (GuidTable[j] == f) break;
            }
            inputParameters[1] = _versions1[j];
            inputParameters[2] = _versions2[j];
            inputParameters[3] = count;

            ReturnObject ro = new ReturnObject(
                    FT_LogEntry.FTL_Default,
                    f,
                    count,
                    9999u);

            try
            {
                // Invoke returns the code boxed as uint; the casts through LastError unbox it and
                // keep its numeric value.
                if (LMXDATA.LMX_SUCCESS == (_lastError = (uint)(LastError)(uint)GetMethod(SequenceInfo[2], inputParameters).Invoke(inputInstance, inputParameters)))
                {

                    byte[] baPreDisbaleData = new byte[0];
                    uint uiLockCode = GetData("WoodDIS", out baPreDisbaleData);
                    if (uiLockCode == (uint)LMXDATA.LMX_SUCCESS && baPreDisbaleData != null)
                    {
                        string strLockID = FInfo(f).strSN;
                        string[] saLockList = GetLockList(baPreDisbaleData);
                        foreach (string str in saLockList)
                        {
                            if (!string.IsNullOrEmpty(str))
                            {
                                if (str == strLockID)
                                {
                                    // The license just checked out is handed back before the
                                    // refusal is reported, so a marked feature does not keep a
                                    // seat.
                                    FReturn(f);
                                    PLoggerAppActivity appLogger = new PLoggerAppActivity();
                                    appLogger.StatusDescription = (string.IsNullOrEmpty(strLockID)) ? "" : strLockID;
                                    appLogger.Title = "Feature Is Marked";
                                    PostLog(appLogger);
                                    _lastError = 201;
                                    throw new Exception();
                                }
                            }
                        }
                    }

                    if (_lastError != 201)
                    {
                        // Only successful, unmarked checkouts are recorded, which lets FReturn and
                        // the heartbeat callbacks find the sum later.
                        _data.Add(GetSum(f));
                    }
                    ro.ReturnCode = _lastError;
                }
                else ro.ReturnCode = _lastError;
            }
            catch
            {
            }
            finally
            {
                // Runs on every path. When the call throws before _lastError is assigned, the
                // result carries whatever code the previous call left, rather than the 9999
                // default.
                ro.ReturnCode = _lastError;
            }

            return ro;
        }


        
        
        
        /// <summary>
        /// Calls the method chosen by SequenceInfo[3] with the sum and 1 and drops the sum from
        /// _data. It returns true whenever nothing throws, whatever code LMX returns, and it leaves
        /// _lastError unchanged; any exception gives false.
        /// </summary>
        public bool FReturn(string f)
        {
            try
            {
                object inputInstance = _lmx;
                object[] inputParameters = new object[2];
                inputParameters[0] = GetSum(f);
                inputParameters[1] = 1;
                GetMethod(SequenceInfo[3], inputParameters).Invoke(inputInstance, inputParameters);
                _data.Remove(GetSum(f));

                return true;
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Calls the method chosen by SequenceInfo[4] with the sum and Time and stores the code
        /// both in the result and in _lastError. When anything throws, the result keeps 9999 and
        /// _lastError keeps its earlier value.
        /// </summary>
        public ReturnObject FBorrow(string f, int Time)
        {
            ReturnObject ro = new ReturnObject(
                    FT_LogEntry.FTL_Default,
                    f,
                    Time,
                    9999u);

            try
            {
                object inputInstance = _lmx;
                object[] inputParameters = new object[2];
                inputParameters[0] = GetSum(f);
                inputParameters[1] = Time;
                _lastError = ro.ReturnCode = (uint)(LastError)(uint)GetMethod(SequenceInfo[4], inputParameters).Invoke(inputInstance, inputParameters);
            }
            catch (Exception) { }
            return ro;
        }

        /// <summary>
        /// Queries feature info through the method chosen by SequenceInfo[0], whose second
        /// parameter is by reference. Reflection writes the filled value back into
        /// inputParameters[1], so the result is read from the array after Invoke. Exceptions are
        /// not caught here, and the as cast gives null when the returned object is of another type.
        /// </summary>
        public XFormation.LMX_FEATURE_INFO FInfo(string f)
        {
            
            object inputInstance = _lmx;


            object[] inputParameters = new object[2];
            Type[] methodParams = new Type[2];

            inputParameters[0] = GetSum(f);
            inputParameters[1] = new XFormation.LMX_FEATURE_INFO();

            methodParams[0] = typeof(ulong);
            // The by-ref parameter type is named as a string, and the lookup matches only when
            // this name resolves to the type the LMX method actually declares.
            methodParams[1] = Type.GetType("FeatureTools.LMX_FEATURE_INFO&");

            _lastError = (uint)(LastError)(uint)GetMethod(SequenceInfo[0], methodParams).Invoke(inputInstance, inputParameters);
            string strKeyComment = (inputParameters[1] as XFormation.LMX_FEATURE_INFO).strKey;

            return (inputParameters[1] as XFormation.LMX_FEATURE_INFO);
        }

        public int GetExpireInfo(string f)
        {
            return 0;
        }

        /// <summary>
        /// Calls the method chosen by SequenceInfo[5] with the sum alone, reporting count -1. The
        /// code is stored both in the result and in _lastError, and an exception leaves the 9999
        /// default in the result.
        /// </summary>
        public ReturnObject FEarlyReturn(string f)
        {
            ReturnObject ro = new ReturnObject(
                    FT_LogEntry.FTL_Default,
                    f,
                    -1,
                    9999u);
            try
            {
                object inputInstance = _lmx;
                object[] inputParameters = new object[1];
                inputParameters[0] = GetSum(f);
                _lastError = ro.ReturnCode = (uint)GetMethod(SequenceInfo[5], inputParameters).Invoke(inputInstance, inputParameters);
            }
            catch (Exception) { }
            return ro;
        }
#region [Service Methods]
        /// <summary>
        /// Supplies the slot count 20 as text; InitializeFeatures converts it with Convert.ToInt32
        /// to size StateInfo and _schema.
        /// </summary>
        private string Ret20()
        {
            return "20";
        }
        /// <summary>
        /// Runs only while the shared client is null. It allocates StateInfo and _schema when
        /// absent, creates the client and _data, initializes the client and applies options, then
        /// fills the schema and writes four startup log records. A failed option clears
        /// _initialResult but does not stop the others, and PrepareData runs even when Init fails.
        /// </summary>
        private void InitializeFeatures()
        {
            try
            {
                if (_lmx == null)
                {
                    pf dele = new pf(Ret20);

                    if (StateInfo == null)
                    {
                        // StateInfo must exist before the lock below, since lock on a null
                        // reference throws.
                        StateInfo = new int[Convert.ToInt32(dele.Invoke())];


                        lock (StateInfo)
                        {
                            _schema = new pf[Convert.ToInt32(dele.Invoke())];
                        }
                    }

                    _info = new int?[_schema.Length];
                    _lmx = new LMX();
                    _data = new List<ulong>();
                    // The Type that Emit returns is not kept; each initialization defines another
                    // dynamic assembly.
                    Emit();



                    if (_lmx.Init() == LMXDATA.LMX_SUCCESS)
                    {
                        // The callbacks are static methods, so they work on the shared static
                        // state no matter which instance registered them.
                        if (_lmx.SetOption(LMXDATA.LMX_OPT_HOSTID_COMPARE_FUNCTION, new LMX.HostidCompareCallBack(CustomCompareProc)) != LMXDATA.LMX_SUCCESS)
                            _initialResult = false;
                        if (_lmx.SetOption(LMXDATA.LMX_HOSTID_CUSTOM, new LMX.CustomHostidCallBack(CustomHostidProc)) != LMXDATA.LMX_SUCCESS)
                            _initialResult = false;
                        if (_lmx.SetOption(LMXDATA.LMX_OPT_HEARTBEAT_CONNECTION_LOST_FUNCTION, new LMX.HeartbeatConnectionLostCallBack(ConnectionLostProc)) != LMXDATA.LMX_SUCCESS)
                            _initialResult = false;
                        if (_lmx.SetOption(LMXDATA.LMX_OPT_HEARTBEAT_CHECKOUT_FAILURE_FUNCTION, new LMX.HeartbeatCheckoutFailureCallBack(CheckoutFailureProc)) != LMXDATA.LMX_SUCCESS)
                            _initialResult = false;
                        if (_lmx.SetOption(LMXDATA.LMX_OPT_HEARTBEAT_CHECKOUT_SUCCESS_FUNCTION, new LMX.HeartbeatCheckoutSuccessCallBack(CheckoutSuccessProc)) != LMXDATA.LMX_SUCCESS)
                            _initialResult = false;
                        if (_lmx.SetOption(LMXDATA.LMX_OPT_HEARTBEAT_EXIT_FUNCTION, new LMX.HeartbeatExitCallBack(ExitProc)) != LMXDATA.LMX_SUCCESS)
                            _initialResult = false;
                        // Three automatic heartbeat attempts, plus the exact-version, borrow and
                        // grace options, are set for every initialization.
                        if (_lmx.SetOption(LMXDATA.LMX_OPT_AUTOMATIC_HEARTBEAT_ATTEMPTS, 3) != LMXDATA.LMX_SUCCESS)
                            _initialResult = false;
                        if (_lmx.SetOption(LMXDATA.LMX_OPT_EXACT_VERSION, 1) != LMXDATA.LMX_SUCCESS)
                            _initialResult = false;
                        if (_lmx.SetOption(LMXDATA.LMX_OPT_ALLOW_BORROW, 1) != LMXDATA.LMX_SUCCESS)
                            _initialResult = false;
                        if (_lmx.SetOption(LMXDATA.LMX_OPT_ALLOW_GRACE, 1) != LMXDATA.LMX_SUCCESS)
                            _initialResult = false;

                        // The license path option is set only when a folder was given, so the
                        // default constructor leaves the client's own search path in place.
                        if (!String.IsNullOrEmpty(_licenseFolder))
                        {
                            if (_lmx.SetOption(LMXDATA.LMX_OPT_LICENSE_PATH, _licenseFolder) != LMXDATA.LMX_SUCCESS)
                                _initialResult = false;
                        }
                    }
                    else _initialResult = false;

                    PrepareData();



                    PLoggerAppActivity loggerActivity = new PLoggerAppActivity();
                    loggerActivity.Title = "System Initialized";
                    PostLog(loggerActivity);

                    loggerActivity = new PLoggerAppActivity();
                    loggerActivity.Title = "License Folder";
                    loggerActivity.StatusDescription = _licenseFolder;
                    PostLog(loggerActivity);

                    loggerActivity = new PLoggerAppActivity();
                    loggerActivity.Title = "License Service";
                    loggerActivity.StatusDescription = _servicePath;
                    PostLog(loggerActivity);

                    loggerActivity = new PLoggerAppActivity();
                    loggerActivity.Title = "Application Mode";
                    loggerActivity.StatusDescription = "EXTENSION";
                    PostLog(loggerActivity);

                }

            }
            catch (Exception)
            {
                PLoggerAppActivity appLogger = new PLoggerAppActivity();
                appLogger.Title = "Can Not Initialize";
                PostLog(appLogger);
            }
        }
#endregion

        /// <summary>
        /// Heartbeat callback when the server connection is lost: it marks the connection inactive,
        /// logs, and sends PostInfo a ReturnObject that carries only the log entry type.
        /// </summary>
        private static void ConnectionLostProc(string strHost, int nPort, int nFailedHeartbeats)
        {
            _connectionActive = false;
            ReturnObject ro = new ReturnObject();
            ro.LogEntryType = FT_LogEntry.FTL_ConnectionLostHandler;
            PLoggerNetwork logger = new PLoggerNetwork();
            logger.Title = "Connection Lost Handler";
            PostLog(logger);
            PostInfo(ro);
        }

        /// <summary>
        /// Gets the User Defined Host Ids
        /// </summary>
        /// <param name="LicIDs">Type: LMX_HOSTID[] </br> Array of host ids to be compared
        /// </param>
        /// <param name="IdCount">Type: int </br> Number of host ids to be compared 
        /// </param>
        /// <returns>Type: uint </br> 
        /// </returns>
        private static uint CustomHostidProc(LMX_HOSTID[] LicIDs, ref int IdCount)
        {
            // IdCount starts at 1 for the combined entry alone. The method then collects WMI
            // values: the first processor's ProcessorId, the baseboard manufacturer, version and
            // serial, the BIOS serial, and signature and serial of IDE disks. Each value becomes
            // its own entry and all of them are also joined into one final "customHostIDv1" entry.
            // For example, processor id P and manufacturer M give entries P, M and PM, so IdCount
            // becomes 3. LicIDs must have room for cpuList.Count + 1 entries.
            IdCount = 1;
            string strCPUId = "";
            List<string> cpuList = new List<string>();
            List<string> nameList = new List<string>();

            ManagementObjectSearcher searcher = null;

            try
            {
                // Set when the first ProcessorId is read; it ends both loops, so machines with
                // several processors contribute one id.
                bool bFenced = false;
                searcher = new ManagementObjectSearcher("select * from Win32_Processor");
                if (searcher != null)
                {
                    foreach (ManagementObject queryObj in searcher.Get())
                    {
                        foreach (PropertyData ob in queryObj.Properties)
                        {
                            if (ob.Name == "ProcessorId" && ob.Value != null)
                            {
                                strCPUId += Convert.ToString(ob.Value);
                                cpuList.Add(Convert.ToString(ob.Value));
                                nameList.Add("P_ID");
                                bFenced = true;
                            }
                            if (bFenced) break;
                        }

                        if (bFenced) break;
                    }
                }
            }
            catch (Exception)
            {

            }

            // Every WMI query has its own try block, so a class that fails to query is skipped and
            // the others still contribute.
            try
            {
                searcher = new ManagementObjectSearcher("select * from Win32_BaseBoard");
                if (searcher != null)
                {
                    foreach (ManagementObject queryObj in searcher.Get())
                    {
                        foreach (PropertyData ob in queryObj.Properties)
                        {
                            if (ob.Name == "Manufacturer" && ob.Value != null)
                            {
                                strCPUId += Convert.ToString(ob.Value);
                                cpuList.Add(Convert.ToString(ob.Value));
                                nameList.Add("BB_M");
                            }
                            else if (ob.Name == "Version" && ob.Value != null)
                            {
                                strCPUId += Convert.ToString(ob.Value);
                                cpuList.Add(Convert.ToString(ob.Value));
                                nameList.Add("BB_V");
                            }
                            else if (ob.Name == "SerialNumber" && ob.Value != null)
                            {
                                strCPUId += Convert.ToString(ob.Value);
                                cpuList.Add(Convert.ToString(ob.Value));
                                nameList.Add("BB_S");
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }

            try
            {
                searcher = new ManagementObjectSearcher("select * from Win32_BIOS");
                if (searcher != null)
                {
                    foreach (ManagementObject queryObj in searcher.Get())
                    {
                        foreach (PropertyData ob in queryObj.Properties)
                        {
                            if (ob.Name == "SerialNumber" && ob.Value != null)
                            {
                                strCPUId += Convert.ToString(ob.Value);
                                cpuList.Add(Convert.ToString(ob.Value));
                                nameList.Add("B_S");
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }

            try
            {
                searcher = new ManagementObjectSearcher("select * from Win32_DiskDrive");
                if (searcher != null)
                {
                    foreach (ManagementObject queryObj in searcher.Get())
                    {
                        // IDE detection and the disk's values are reset for each drive, so one
                        // drive's data never carries over to the next.
                        bool bIDE = false;
                        string strSignature = "";
                        string strSerial = "";

                        foreach (PropertyData ob in queryObj.Properties)
                        {
                            if (ob.Name == "InterfaceType" && ob.Value != null && Convert.ToString(ob.Value) == "IDE")
                            {
                                bIDE = true;
                            }
                            else if (ob.Name == "Signature" && ob.Value != null)
                            {
                                // Signature and serial go into the combined string for every
                                // drive, but they become separate entries only for IDE drives.
                                strCPUId += Convert.ToString(ob.Value);
                                strSignature = Convert.ToString(ob.Value);
                            }
                            else if (ob.Name == "SerialNumber" && ob.Value != null)
                            {
                                strCPUId += Convert.ToString(ob.Value);
                                strSerial = Convert.ToString(ob.Value);
                            }
                        }

                        if (bIDE)
                        {
                            if (!string.IsNullOrEmpty(strSignature))
                            {
                                cpuList.Add(strSignature);
                                nameList.Add("DD_SG");
                            }
                            if (!string.IsNullOrEmpty(strSerial))
                            {
                                cpuList.Add(strSerial);
                                nameList.Add("DD_S");
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }

            if (cpuList.Count > 0)
            {
                IdCount = cpuList.Count + 1;

                for (int i = 0; i < cpuList.Count; i++)
                {
                    // Each character becomes one byte, and Convert.ToByte throws OverflowException
                    // above 255; no try block guards this loop.
                    char[] _saChar = cpuList[i].ToCharArray();
                    LicIDs[i].sValue = new byte[_saChar.Length];
                    for (int j = 0; j < _saChar.Length; j++)
                    {
                        LicIDs[i].sValue[j] = Convert.ToByte(_saChar[j]);
                    }
                    LicIDs[i].nLength = _saChar.Length;
                    LicIDs[i].strDescription = nameList[i];
                    LicIDs[i].nHostidType = (int)LMXDATA.LMX_HOSTID_CUSTOM;
                }

            }

            // The combined entry always sits right after the individual ones. Its description and
            // type are set even when no data was found, but its value is only filled when the
            // combined string is non-empty.
            LicIDs[cpuList.Count].strDescription = "customHostIDv1";
            LicIDs[cpuList.Count].nHostidType = (int)LMXDATA.LMX_HOSTID_CUSTOM;

            if (!string.IsNullOrEmpty(strCPUId))
            {
                char[] _saChar = strCPUId.ToCharArray();
                LicIDs[cpuList.Count].sValue = new byte[_saChar.Length];

                for (int i = 0; i < _saChar.Length; i++)
                {
                    LicIDs[cpuList.Count].sValue[i] = Convert.ToByte(_saChar[i]);
                }

                LicIDs[cpuList.Count].nLength = _saChar.Length;
                return LMXDATA.LMX_SUCCESS;
            }
            else return LMXDATA.LMX_UNKNOWN_ERROR;
        }

        /// <summary>
        /// Returns false for null, empty or different-length arrays, so two empty arrays count as
        /// unequal. Otherwise it returns true only when every byte matches; { 1, 2 } against { 1, 3
        /// } stops at index 1 with false.
        /// </summary>
        private static bool CompareTable(byte[] Tab1, byte[] Tab2)
        {
            if (Tab1 == null || Tab2 == null || Tab1.Length == 0 || Tab2.Length == 0 || Tab1.Length != Tab2.Length)
            {
                return false;
            }
            else
                for (int i = 0; i < Tab1.Length; i++)
                {
                    if (Tab1[i] != Tab2[i])
                    {
                        return false;
                    }
                }
            return true;
        }
        /// <summary>
        /// Compares the host ids of the license with the host ids of the system
        /// </summary>
        /// <param name="KeyType">KeyType, the source licList</param>
        /// <param name="LicIDs">Type: LMX_HOSTID[] </br> array of host ids to be compared</param>
        /// <param name="SysIDs">Type: LMX_HOSTID[] </br> array of host ids to be compared</param>
        /// <returns>Type: uint </br> 
        /// </returns>
        private static uint CustomCompareProc(LMX_KEY_HOSTID_TYPE KeyType, LMX_HOSTID[] LicIDs, LMX_HOSTID[] SysIDs)
        {
            // Only custom host-id keys can pass. Every license id needs a system id of the same
            // type with equal bytes; the first one without a match gives LMX_BAD_HOSTID. An empty
            // LicIDs gives success, and other key types or a null LicIDs give LMX_BAD_HOSTID.
            if (KeyType == LMX_KEY_HOSTID_TYPE.CustomHostid)
            {
                if (LicIDs != null)
                {
                    uint uiResult = LMXDATA.LMX_SUCCESS; ;
                    foreach (LMX_HOSTID lmxHost in LicIDs)
                    {
                        bool bFound = false;
                        for (int i = 0; i < SysIDs.Length; i++)
                        {
                            if (lmxHost.nHostidType == SysIDs[i].nHostidType)
                            {
                                if (CompareTable(lmxHost.sValue, SysIDs[i].sValue))
                                {
                                    bFound = true;
                                    break;
                                }
                            }
                        }
                        if (bFound == false)
                        {
                            uiResult = LMXDATA.LMX_BAD_HOSTID; break;
                        }
                    }
                    return (uint)uiResult;
                }
            }
            return LMXDATA.LMX_BAD_HOSTID;
        }


        /// <summary>
        /// Heartbeat callback when a re-checkout fails: it drops the feature sum from _data and
        /// logs it with its checksum before notifying through PostInfo.
        /// </summary>
        private static void CheckoutFailureProc(ulong ChkSumFeature, int nUsedLicCount, uint LmxStat)
        {
            _data.Remove((uint)ChkSumFeature);
            ReturnObject ro = new ReturnObject();
            ro.LogEntryType = FT_LogEntry.FTL_RecheckoutFailureHandler;
            PLoggerNetwork logger = new PLoggerNetwork();
            logger.Title = "Recheckout Failure Handler";
            logger.ChSumFeature = ChkSumFeature;
            PostLog(logger);
            PostInfo(ro);
        }

        /// <summary>
        /// Heartbeat callback when a re-checkout succeeds: removing before adding keeps one entry
        /// for the sum instead of one more per heartbeat, and it marks the connection active.
        /// </summary>
        private static void CheckoutSuccessProc(ulong ChkSumFeature, int nUsedLicCount)
        {
            _connectionActive = true;
            _data.Remove((uint)ChkSumFeature);
            _data.Add((uint)ChkSumFeature);
            ReturnObject ro = new ReturnObject();
            ro.LogEntryType = FT_LogEntry.FTL_RecheckoutSucceecedHandler;
            PLoggerNetwork logger = new PLoggerNetwork();
            logger.Title = "Recheckout Success Handler";
            logger.ChSumFeature = ChkSumFeature;
            PostLog(logger);
            PostInfo(ro);
        }

        /// <summary>
        /// Lets the host trigger the same shutdown as the heartbeat exit callback, logging that the
        /// order came from outside first.
        /// </summary>
        public static void __()
        {
            ReturnObject ro = new ReturnObject();
            ro.LogEntryType = FT_LogEntry.FTL_ExternalOrder;
            PLoggerAppActivity logger = new PLoggerAppActivity();
            logger.Title = "Exit External Order";
            PostLog(logger);
            ExitProc();
        }



        /// <summary>
        /// Marks the connection inactive and reports code 100 through PostError; 100 is not in
        /// _notCriticalErrors, so it maps to FT_ServerLost. It then calls BeforeExitFunction and
        /// ExitFunction when set, resets the application's DatabaseTemporaryTable and aborts the
        /// thread it runs on. The steps after a hook run only when that hook returns.
        /// </summary>
        private static void ExitProc()
        {
            _connectionActive = false;
            ReturnObject ro = new ReturnObject();
            ro.LogEntryType = FT_LogEntry.FTL_ExitMethodCalled;
            ro.ReturnCode = 100;
            PLoggerAppActivity logger = new PLoggerAppActivity();
            logger.Title = "Exit Method Called";
            PostLog(logger);
            PostError(ro);
            if (BeforeExitFunction != null)
            {
                logger = new PLoggerAppActivity();
                logger.Title = "Before Exit Called";
                PostLog(logger);
                BeforeExitFunction();
            }
            if (ExitFunction != null)
            {
                logger = new PLoggerAppActivity();
                logger.Title = "Exit Called";
                PostLog(logger);
                ExitFunction();
            }
            REX.WoodenConstruction.Application.DatabaseTemporaryTable = new ModuleTable();

            // Thread.Abort raises ThreadAbortException on the current thread, whether that is the
            // heartbeat thread or the caller of __.
            Thread.CurrentThread.Abort();
        }

        /// <summary>
        /// Saves into the client store under Name; with no shared client it returns the
        /// unknown-error code without saving.
        /// </summary>
        public uint SetData(string Name, byte[] Data)
        {
            if (_lmx != null)
            {
                return _lmx.ClientStoreSave(Name, Data);
            }

            return LMXDATA.LMX_UNKNOWN_ERROR;
        }

        /// <summary>
        /// With no shared client, Data is set to an empty array, so callers can read its Length
        /// without a null check.
        /// </summary>
        public uint GetData(string Name, out byte[] Data)
        {
            if (_lmx != null)
            {
                return _lmx.ClientStoreLoad(Name, out Data);
            }

            Data = new byte[0];
            return LMXDATA.LMX_UNKNOWN_ERROR;
        }



        /// <summary>
        /// Signature of the _schema entries and of the Ret20 helper.
        /// </summary>
        public delegate string pf();

        /// <summary>
        /// Codes listed in _notCriticalErrors are ignored. Other codes map to an error value passed
        /// to ErrorMessageFunction; for example, 4 gives FT_BadHostID, and 2, 11, 16 and 28 all
        /// give FT_NetworkError. An unmapped code calls nothing, and the same object, or null, is
        /// returned.
        /// </summary>
        public static ReturnObject PostError(ReturnObject RetObj)
        {
            bool bInc = false;
            if (RetObj != null)
            {
                foreach (uint uiIndex in _notCriticalErrors)
                {
                    if (RetObj.ReturnCode == uiIndex)
                    {
                        bInc = true;
                        break;
                    }
                }

                FT_MessageEvents_Errors _error = FT_MessageEvents_Errors.FT_OtherLicenseError;
                bool _SwException = false;

                if (bInc == false && ErrorMessageFunction != null)
                {
                    switch (RetObj.ReturnCode)

                    {
                        case 4:
                            _error = FT_MessageEvents_Errors.FT_BadHostID;
                            break;
                        case 17:
                            _error = FT_MessageEvents_Errors.FT_LicenseDoesNotMatchApplication;
                            break;
                        case 21:
                            _error = FT_MessageEvents_Errors.FT_ErrorInLicenseFile;
                            break;
                        case 19:
                            _error = FT_MessageEvents_Errors.FT_PlatformNotAllowedInLicense;
                            break;
                        case 12:
                            _error = FT_MessageEvents_Errors.FT_DongleError;
                            break;
                        case 8:
                            _error = FT_MessageEvents_Errors.FT_FeatureNotFoundInLicenseFiles;
                            break;
                        case 22:
                            _error = FT_MessageEvents_Errors.FT_LicenseFileReadError;
                            break;
                        case 2:
                            _error = FT_MessageEvents_Errors.FT_NetworkError;
                            break;
                        case 16:
                            _error = FT_MessageEvents_Errors.FT_NetworkError;
                            break;
                        case 11:
                            _error = FT_MessageEvents_Errors.FT_NetworkError;
                            break;
                        case 28:
                            _error = FT_MessageEvents_Errors.FT_NetworkError;
                            break;
                        case 26:
                            _error = FT_MessageEvents_Errors.FT_SoftwareAndLicenseVersionDoesNotMatch;
                            break;
                        case 100:
                            _error = FT_MessageEvents_Errors.FT_ServerLost;
                            break;
                        case 201:
                            _error = FT_MessageEvents_Errors.FT_LicenseMarked;
                            break;
                        default:
                            _SwException = true;
                            break;
                    };

                    if (_SwException == false)
                    {
                        ErrorMessageFunction(_error);
                    }
                }
            }

            return RetObj;
        }

        /// <summary>
        /// Reacts only to codes in _notCriticalErrors and maps them to informational values for
        /// InfoMessageFunction. For example, 15 gives FT_TooLateDate_LicenseExpired, while listed
        /// codes 10 and 30 have no case and call nothing. Separately, a code of exactly 20 makes it
        /// return a new ReturnObject instead of RetObj.
        /// </summary>
        public static ReturnObject PostInfo(ReturnObject RetObj)
        {
            bool bInc = false;
            if (RetObj != null)
            {

                foreach (uint uiIndex in _notCriticalErrors)
                {
                    if (RetObj.ReturnCode == uiIndex)
                    {
                        bInc = true;
                        break;
                    }
                }

                FT_MessageEvents_Info _error = FT_MessageEvents_Info.FT_UnknowError;
                bool _SwException = false;

                if (bInc == true && InfoMessageFunction != null)
                {
                    switch (RetObj.ReturnCode)

                    {
                        case 24:
                            _error = FT_MessageEvents_Info.FT_NotEnoughLicensesLeft;
                            break;
                        case 25:
                            _error = FT_MessageEvents_Info.FT_BorrowCanNotBeReturned;
                            break;
                        case 27:
                            _error = FT_MessageEvents_Info.FT_BorrowNotEnabledInLicense;
                            break;
                        case 6:
                            _error = FT_MessageEvents_Info.FT_TooEarlyDate_LicenseNotActiveYet;
                            break;
                        case 15:
                            _error = FT_MessageEvents_Info.FT_TooLateDate_LicenseExpired;
                            break;
                        case 18:
                            _error = FT_MessageEvents_Info.FT_BorrowPeriodTooLong;
                            break;
                        case 29:
                            _error = FT_MessageEvents_Info.FT_AlreadyBorrowed;
                            break;
                        case 7:
                            _error = FT_MessageEvents_Info.FT_BadDate;
                            break;
                        case 9:
                            _error = FT_MessageEvents_Info.FT_TerminalServerNotAllowed;
                            break;
                        case 20:
                            _error = FT_MessageEvents_Info.FT_SystemDateChanged;
                            break;
                        case 0:
                            _error = FT_MessageEvents_Info.FT_VirtualMachinesNotAllowed;
                            break;
                        case 1:
                            _error = FT_MessageEvents_Info.FT_BorrowError;
                            break;
                        case 3:
                            _error = FT_MessageEvents_Info.FT_UnknowError;
                            break;
                        default:
                            _SwException = true;
                            break;
                    };

                    if (_SwException == false)
                    {
                        InfoMessageFunction(_error);
                    }
                }

                // Together with the check for more than 19 below, only code 20 takes this path.
                if (RetObj.ReturnCode < 21)
                {
                    ReturnObject returnObj = new ReturnObject(
                        FT_LogEntry.FTL_Default,
                        "0x1",
                        -1,
                        RetObj.ReturnCode);

                    if (returnObj != null)
                    {
                        if (RetObj.ReturnCode > 19)
                        {
                            // FOrData must name or number an FT_LogEntry member: Enum.Parse throws
                            // ArgumentException otherwise and ArgumentNullException for null.
                            returnObj.LogEntryType = (FT_LogEntry)Enum.Parse(typeof(FT_LogEntry), RetObj.FOrData);
                            return returnObj;
                        }
                    }
                }
            }
            return RetObj;
        }

        /// <summary>
        /// Does work only when LogMessageFunction is set. It packs the element and encrypts it with
        /// a key and IV derived from OrderID, then hands the ciphertext to the hook. It returns
        /// true on every path that does not throw.
        /// </summary>
        public static bool PostLog(PLoggerElement Element)
        {
            if (Element != null)
            {
                if (LogMessageFunction != null)
                {
                    byte[] baData = LogMethods.Pack(Element);

                    string strKey = String.Empty;

                    // strKey is empty just above, so OrderID is always the password.
                    if (String.IsNullOrEmpty(strKey))
                    {
                        strKey = OrderID;
                    }

                    byte[] initVectorBytes = Encoding.ASCII.GetBytes("CUSTOM_HOSTID2");
                    byte[] baPassword = Encoding.ASCII.GetBytes(strKey);

                    // PBKDF1-style derivation with SHA1, three iterations and a fixed salt string
                    // makes the key and IV depend only on OrderID, so the same packed element
                    // always encrypts to the same bytes.
                    PasswordDeriveBytes password = new PasswordDeriveBytes(baPassword, initVectorBytes, "SHA1", 3);
                    // The key is read first (32 bytes) and the IV next (16 bytes) from the same
                    // derivation stream. Changing this order changes both values, and existing
                    // logs would no longer decrypt with them.
                    byte[] cryptKey = password.GetBytes(256 / 8);
                    byte[] initVect = password.GetBytes(128 / 8);
                    // Rijndael here runs with its default 128-bit block and PKCS7 padding in CBC
                    // mode, with a 256-bit key.
                    RijndaelManaged RijndaelCipher = new RijndaelManaged();
                    RijndaelCipher.Mode = CipherMode.CBC;

                    ICryptoTransform encryptor = RijndaelCipher.CreateEncryptor(cryptKey, initVect);


                    MemoryStream memoryStream = new MemoryStream();

                    CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
                    cryptoStream.Write(baData, 0, baData.Length);
                    // FlushFinalBlock writes the final padded block, so ToArray returns the
                    // complete ciphertext.
                    cryptoStream.FlushFinalBlock();
                    baData = memoryStream.ToArray();
                    cryptoStream.Close();

                    LogMessageFunction(baData);
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Signature of the exit hooks called by ExitProc.
        /// </summary>
        public delegate void VoidProcedure();

        /// <summary>
        /// Receives the error value that PostError picked for a non-informational code.
        /// </summary>
        public delegate void MessageErrorProcedure(FT_MessageEvents_Errors Entry);
        /// <summary>
        /// Receives the informational value that PostInfo picked.
        /// </summary>
        public delegate void MessageInfoProcedure(FT_MessageEvents_Info Entry);
        /// <summary>
        /// Receives the encrypted bytes of one packed log element.
        /// </summary>
        public delegate void MessageDataProcedure(byte[] Entry);
    }


}
