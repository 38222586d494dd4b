/*
 * Holds small result and error carriers, a feature-info wrapper and a class attribute, along with
 * a worker thread that runs beside the thread that creates it. Constructing an Enumerable or an
 * AppConfig stores three things in static fields: the worker, the creating thread and a wake-up
 * event. It then starts DoChecking. That loop keeps ProcessControl.Schema in a shuffled order and
 * records each entry's position in a thread-local slot. It stops the creating thread when the
 * application's temporary table type carries TableDescription(false).
 */
using FeatureTools;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Threading;
using System.Management;
using PLogTools;
using ResourcesCore;

/// <summary>
/// Base for result holders typed as exceptions; each constructed subclass instance adds one to the
/// static _counter shared by all of them.
/// </summary>
public abstract class ResultDescription : Exception
{
    public static int _counter = 0;
    private int _result = 0;
    public static int[] ResultCounterFlags;

    #region Constructors

    public ResultDescription() : base()
    {
        _counter++;
    }

    /// <summary>
    /// Finalizing any single instance sets the shared count to zero rather than one lower, so the
    /// count only covers instances made since a finalizer last ran.
    /// </summary>
    ~ResultDescription()
    {
        _counter = 0;
    }

    #endregion

    #region Methods
    /// <summary>
    /// Rebuilds ResultCounterFlags with one slot per counted instance and puts the count in slot 0.
    /// For example, a count of 3 gives {3, 0, 0}. A count of zero gives a single slot holding 0.
    /// </summary>
    public static int GetObjectResult()
    {
        ResultCounterFlags = new int[Math.Max(_counter, 1)];
        ResultCounterFlags[0] = _counter;
        if (_counter > 1)
            ResultCounterFlags[1] = 0;

        return _counter;
    }

    /// <summary>
    /// Returns the shared static count, not this instance's ResultID.
    /// </summary>
    public int GetResult()
    {
        return _counter;
    }
    #endregion

    #region Properties

    public int ResultID
    {
        get { return _result; }
        set { _result = value; }
    }

    #endregion
}
/// <summary>
/// Adds a free-text Description; its constructor only runs the base one, which raises the shared
/// counter.
/// </summary>
public sealed class ResultObject : ResultDescription
{
    #region Public Members

    public string Description;

    #endregion

    #region Constructors

    public ResultObject() : base()
    { }

    #endregion
}
public sealed class CultureState : ResultDescription
{
    #region Public Members

    public byte State;
    
    #endregion

    #region Constructors

    public CultureState() : base()
    { }

    #endregion
}
/// <summary>
/// Wraps a uint error code so it converts to and from uint implicitly, e.g. LastError e = 5u; uint
/// code = e; gives 5.
/// </summary>
public class LastError
{
    #region Private Members
    private uint _internalValue = 0;
    #endregion

    #region Properties
    public uint Value
    {
        get { return this._internalValue; }
        set { this._internalValue = value; }
    }
    #endregion

    #region Constructors
    public LastError()
    { }
    #endregion

    #region Operators
    public static implicit operator LastError(uint val)
    {
        LastError le = new LastError();
        le.Value = val;
        return le;
    }
    /// <summary>
    /// Converting a null LastError throws NullReferenceException, since Value is read without a
    /// check.
    /// </summary>
    public static implicit operator uint(LastError val)
    {
        return val.Value;
    }
    #endregion
}

namespace FeatureTools
{
    class ECResult : Exception
    {
        public ECResult() : base()
        {
        }
    }

    public sealed class LMX_FEATURE_INFO : XFormation.LMX_FEATURE_INFO
    {
        public LMX_FEATURE_INFO() : base()
        {
            
        }
    }

    #region -= COLLECTIONS =-

    /// <summary>
    /// Carries a log entry kind, a text payload, a count and a return code; an unset object holds
    /// String.Empty, -1 and 9999.
    /// </summary>
    public sealed class ReturnObject
    {
        string _finfo = string.Empty;
        int _nbrOfFeatures = -1;
        uint _returnCode = 9999;
        FT_LogEntry _logEntryType = FT_LogEntry.FTL_Default;

        public string FOrData
        {
            get { return _finfo; }
            set { _finfo = value; }
        }

        /// <summary>
        /// Stores a count of _finfo
        /// </summary>
        public int NbrOfFeatures
        {
            get { return _nbrOfFeatures; }
            set { _nbrOfFeatures = value; }
        }

        public FT_LogEntry LogEntryType
        {
            get { return _logEntryType; }
            set { _logEntryType = value; }
        }

        public uint ReturnCode
        {
            get { return _returnCode; }
            set { _returnCode = value; }
        }

        public ReturnObject()
        { }

        /// <param name="LogEntry">Stores a LogEntry classifier</param>
        /// <param name="FId">Stores a finfo related data</param>
        /// <param name="FCount">Stores an amount of data</param>
        /// <param name="RetCode">Stores a return code</param>
        public ReturnObject(FT_LogEntry LogEntry, string FId, int FCount, UInt32 RetCode)
        {
            InitializeVariables(LogEntry, FId, FCount, RetCode);
        }

        /// <param name="LogEntry">Stores a LogEntry classifier</param>
        public ReturnObject(FT_LogEntry LogEntry)
        {
            // Uses the same -1 and 9999 as the field initialisers, so this matches the
            // parameterless constructor except for the log entry kind.
            InitializeVariables(LogEntry, String.Empty, -1, 9999);
        }

        #region Private Methods
        private void InitializeVariables(FT_LogEntry LogEntry, string FId, int FCount, UInt32 RetCode)
        {
            _logEntryType = LogEntry;
            _finfo = FId;
            _nbrOfFeatures = FCount;
            _returnCode = RetCode;
        } // End InitializeVariables.
        #endregion
        #region Static Methods
        /// <summary>
        /// A null object converts to 9999 here and to an empty string below, the same values an
        /// unset object gives, so conversion cannot tell the two apart.
        /// </summary>
        public static implicit operator uint(ReturnObject obj)
        {
            uint ret = 9999;
            if (obj != null)
            {
                ret = obj.ReturnCode;
            }
            return ret;
        }
        public static implicit operator string(ReturnObject obj)
        {
            string ret = "";
            if (obj != null)
            {
                ret = obj.FOrData;
            }
            return ret;
        }
        #endregion
    } // End Class

    #endregion
}

#region -- SPECIAL POINT FOR TREATMENT OF THE DATA CELLS --
namespace FeatureTools
{
    /// <summary>
    /// Marks a class with a behaviour code, 2 for true and 1 for false; DoChecking reads the first
    /// such attribute on the temporary table's type and acts when the code is not 2.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class TableDescription : Attribute
    {
        #region Public Members

        public int _behaviourInfo = 1;

        #endregion

        #region Constructors

        public TableDescription(bool Behaviour)
        {
            _behaviourInfo = Behaviour == true ? 2 : 1;
        }

        #endregion
    } // End Class

    /// <summary>
    /// Tagged true, so its behaviour code is 2 and DoChecking takes no action for it.
    /// </summary>
    [TableDescription(true)]
    public class ModuleCell
    {
        #region Public Members

        /// <summary>
        /// Contain a cell collections for the properties values.
        /// </summary>
        public List<int> _propCell = null;

        #endregion

        #region Constructors
        public ModuleCell()
        {
            _propCell = new List<int>();
        }
        #endregion
    } // End Class

    /// <summary>
    /// Tagged false, so its behaviour code is 1; a temporary table of this type makes DoChecking
    /// abort the creating thread.
    /// </summary>
    [TableDescription(false)]
    public class ModuleTable
    {
        #region Public Private

        /// <summary>
        /// Contain a cell collections for the properties values.
        /// </summary>
        public List<int> _propTable = null;

        #endregion

        #region Constructors
        public ModuleTable()
        {
            _propTable = new List<int>();
        }
        #endregion
    } // End Class

    /// <summary>
    /// All state is static, so a second construction replaces the stored worker, creating thread
    /// and event while the earlier worker keeps running.
    /// </summary>
    public class Enumerable
    {
        #region Private Members
        private static System.Threading.Thread _control = null;
        private static System.Threading.Thread _mainThread = null;
        private static AutoResetEvent _resetEvent = null;

        #endregion

        #region Constructors

        public Enumerable() : base()
        {
            // The event starts signalled, so the worker's first 10 ms wait returns at once.
            _resetEvent = new AutoResetEvent(true);
            _control = new System.Threading.Thread(DoChecking);
            // The constructing thread is the one the worker watches: the loop runs while it is
            // alive, and it is the thread aborted on a TableDescription(false) table.
            _mainThread = Thread.CurrentThread;
            _control.Priority = ThreadPriority.Lowest;
            _mainThread.Priority = ThreadPriority.Highest;
            _control.Start();
        }
        #endregion

        #region Public Methods
        public static void SetDefaults()
        {
            // Throws NullReferenceException if no Enumerable has been constructed, or SetDefaults
            // already ran, because _control is then null.
            _control.Abort();
            _control = null;
            _mainThread = null;
            _resetEvent = null;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Keeps only the Unstarted, Stopped, AbortRequested and Aborted bits; Running is zero, so
        /// a result of Running means none is set, which also holds for a worker in WaitSleepJoin or
        /// marked Background.
        /// </summary>
        private static System.Threading.ThreadState GetState(System.Threading.ThreadState ts)
        {
            return ts &
              (System.Threading.ThreadState.Unstarted | System.Threading.ThreadState.Stopped |
              System.Threading.ThreadState.AbortRequested | System.Threading.ThreadState.Aborted);
        }

        /// <summary>
        /// Implement a object type cell that can be providing a enumerator state
        /// contents and other attributes.
        /// </summary>
        /// <returns>
        /// Return a valid enumerator state.
        /// </returns>
        public static object GetEnumerator()
        {
            if (_control == null)
                return default(object);

            // For a live worker, setting the event cuts its current 10 ms wait short and the boxed
            // managed thread id is returned; otherwise the result is null.
            if (GetState(_control.ThreadState) == System.Threading.ThreadState.Running)
            {
                if (_resetEvent != null)
                    _resetEvent.Set();
                return _control.ManagedThreadId;
            }
            return default(object);
        }

        /// <summary>
        /// Implement a serial thread for the state info reactiv.
        /// </summary>
        private static void DoChecking(Object dataOfMethod)
        {
            // Runs on the worker thread, so this is the worker's own id; the delegate given to
            // OffsetInfo captures it and returns it after a fixed prefix.
            string processIdentity = Convert.ToString(_control.ManagedThreadId);
            REX.WoodenConstruction.Application.OffsetInfo = delegate { return string.Format("_17A{0}", processIdentity); };

            // Named data slots hold per-thread values, so the position map stored here is seen
            // only by this worker.
            var rgIdsSlot = Thread.GetNamedDataSlot("localArchiveWOOD");
            int amount = 0;
            int[] localId = null;

            // Locks on the StateInfo array object; Schema's length sets the size of the position
            // map, and zero is used when Schema is null.
            lock (ProcessControl.StateInfo)
            {
                if (ProcessControl.Schema != null)
                    amount = ProcessControl.Schema.Length;
            }

            // The map starts as the identity, e.g. {0, 1, 2} for three entries: entry k sits at
            // index k.
            localId = new int[amount];
            for (var i = 0; i < amount; i++)
                localId[i] = i;

            Thread.SetData(rgIdsSlot, localId);
            // Loops until the creating thread ends or SetDefaults clears _mainThread.
            while (_mainThread != null && _mainThread.IsAlive)
            {
                lock (ProcessControl.StateInfo)
                {
                    // A -1 in slot 0 is replaced by a copy of the current map, so StateInfo then
                    // tells where each original entry sits; StateInfo must have at least one
                    // element.
                    if (ProcessControl.StateInfo[0] == -1)
                    {
                        localId = (int[])Thread.GetData(rgIdsSlot);
                        if (localId != null)
                            ProcessControl.StateInfo = (int[])localId.Clone();
                    }
                }

                // Waits up to 10 ms, ending early when GetEnumerator sets the event.
                _resetEvent.WaitOne(10, true);
                var rndSeed = new Random((int)DateTime.Now.Ticks);
                // Next(10) returns 0 to 9 and only 9 passes, so about one pass in ten reshuffles.
                if (rndSeed.Next(10) > 8)
                    lock (ProcessControl.StateInfo)
                    {
                        // Next(2, 15) gives 2 to 14, so slot 0 becomes -2 to -14, never -1.
                        ProcessControl.StateInfo[0] = rndSeed.Next(2, 15) * -1;
                        if (ProcessControl.Schema != null)
                        {
                            localId = (int[])Thread.GetData(rgIdsSlot);
                            var allocation = new ProcessControl.pf[ProcessControl.Schema.Length];
                            var result = new int[ProcessControl.Schema.Length];
                            var random = new Random((int)DateTime.Now.Ticks);
                            var maxIndex = ProcessControl.Schema.Length;
                            int index = 0;
                            int pos = 0;
                            // Each entry goes into a random free slot of the new array and
                            // result[original id] records its new index. With three entries and
                            // map {0,1,2}: entry 0 draws 2 of 3 free slots and lands at index 2;
                            // entry 1 draws 0 of 2 and lands at 0; entry 2 draws 0 of 1, skips
                            // filled index 0 and lands at 1, giving {item1, item2, item0} and map
                            // {2, 0, 1}.
                            foreach (var item in ProcessControl.Schema)
                            {
                                pos = 0;
                                // Finds the original id pos whose map entry equals the current
                                // index; the stored map must have as many entries as Schema.
                                for (; pos < allocation.Length; pos++)
                                {
                                    if (localId[pos] == index)
                                        break;
                                }
                                // maxIndex counts the free slots left, so newPosition is an offset
                                // among free slots only.
                                int newPosition = random.Next(maxIndex--);
                                for (int i = 0; i < allocation.Length; i++)
                                {
                                    // Counts down on each empty slot and places the item on the
                                    // one that takes the count below zero.
                                    if (allocation[i] == null) newPosition--;
                                    if (newPosition < 0) { allocation[i] = item; result[pos] = i; break; }
                                }
                                index++;
                            }
                            // Old array entries are cleared before Schema is replaced, so anyone
                            // still holding the old array sees only nulls.
                            if (ProcessControl.Schema != null)
                                for (int i = 0; i < ProcessControl.Schema.Length; i++)
                                    ProcessControl.Schema[i] = null;

                            ProcessControl.Schema = null;
                            ProcessControl.Schema = allocation;
                            // Stores the new map so the next shuffle and the -1 restore start from
                            // the current order.
                            Thread.SetData(rgIdsSlot, result);
                        }
                    }

                // Instance of database table description information.
                var table = REX.WoodenConstruction.Application.DatabaseTemporaryTable.GetType();
                if (table != null)
                {
                    // Reads TableDescription, including inherited ones; a type without it takes no
                    // action here.
                    var tbAttr = (object[])table.GetCustomAttributes(typeof(TableDescription), true);
                    if (tbAttr != null && tbAttr.Length > 0)
                    {
                        object instance = null;
                        // Any code other than 2, such as the 1 from TableDescription(false), takes
                        // the shutdown path.
                        if (((TableDescription)tbAttr[0])._behaviourInfo != 2)
                        {
                            instance = new object();
                            if (instance != null)
                            {
                                var obj = new PLoggerAppActivity();
                                ((PLoggerElement)obj).Title = "External Order For Application";
                                ProcessControl.PostLog(obj);
                                // instance is not null here, so _fct_ is set to an empty int?.
                                ProcessControl._fct_ = (instance == null ? 2 : new int?());
                                // Waits three seconds after posting the log, then aborts the
                                // creating thread; the loop ends once that thread is no longer
                                // alive.
                                Thread.Sleep(3000);
                                _mainThread.Abort();
                            } // End if.
                        } // End if.
                    } // End if.
                } // End if.
            } // End while.
            // Frees the slot name; a later GetNamedDataSlot with the same name gets a new slot.
            Thread.FreeNamedDataSlot("localArchiveWOOD");
        }
        #endregion
    } // End class

    /// <summary>
    /// Deriving from Enumerable means each construction starts another worker thread and makes the
    /// calling thread the watched one.
    /// </summary>
    public class AppConfig : Enumerable
    {
        // Contains a values for the xml related parameters
        private List<object> _xmlParameterList = new List<object>();

        #region Constructors

        public AppConfig(ref int? counter) : base()
        {
            // Sets the caller's counter to 0 whatever it held, including null.
            counter = 0;
        }

        /// <summary>
        /// index must lie from 0 to Count - 1, else ArgumentOutOfRangeException is thrown.
        /// </summary>
        public object GetXmlFromIndex(int index)
        {
            return _xmlParameterList[index];
        }
        #endregion
    } // End class

    /// <summary>
    /// Wraps a feature info object with implicit conversions both ways; converting a null
    /// LicItemInfo back throws NullReferenceException.
    /// </summary>
    public class LicItemInfo
    {
        private LMX_FEATURE_INFO _featureInfo;

        public LicItemInfo()
        { }
        public LicItemInfo(LMX_FEATURE_INFO featureInfo)
        {
            _featureInfo = featureInfo;
        }

        public LMX_FEATURE_INFO ItemInfo
        {
            get { return _featureInfo; }
            set { _featureInfo = value; }
        }

        #region Inheritance Methods
        public static implicit operator LicItemInfo(LMX_FEATURE_INFO FeatureInfo)
        {
            return new LicItemInfo(FeatureInfo);
        }

        public static implicit operator LMX_FEATURE_INFO(LicItemInfo LicInfo)
        {
            return LicInfo.ItemInfo;
        }
        #endregion
    }

} // End namespace
#endregion
