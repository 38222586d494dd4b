using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.REX.Common;
using REX.Common;
using Xunit;

namespace REX.Tests
{
    /// <summary>
    /// The run context the host hands to the application decides what showing it does.
    /// </summary>
    [Collection("Host")]
    public class LayerRunTests
    {
        [Fact]
        public void StartedToClearTheExtensionClearsInsteadOfRunning()
        {
            ClearingApplication App = new ClearingApplication("ClearTest");
            App.Started.Extension.References["REX_RunContext"] = "OperationClear";

            Assert.True(App.Create());
            Assert.True(App.Show());
            Assert.Equal("Clear", App.Clearing.Calls);
        }

        [Fact]
        public void FailedRunOrClosedNestedApplicationNoLongerHandlesUnhandledExceptions()
        {
            ClearingApplication Failed = new ClearingApplication("FailTest");
            Failed.Started.Engine.System = null;
            Assert.False(Failed.Modal(ref Failed.Started));
            Assert.DoesNotContain(Failed, ThreadExceptionHandlers());

            ClearingApplication Nested = new ClearingApplication("NestedTest");
            Nested.Started.Control.ControlMode = REXControlMode.Nested;
            Assert.True(Nested.Create());
            Assert.Contains(Nested, ThreadExceptionHandlers());
            Nested.Close();
            Assert.DoesNotContain(Nested, ThreadExceptionHandlers());
        }

        // The targets of Application.ThreadException, read from Mono's field behind the event.
        private static object[] ThreadExceptionHandlers()
        {
            Delegate Handlers = (Delegate)typeof(Application).GetField("ThreadException", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            return Handlers == null ? new object[0] : Handlers.GetInvocationList().Select(Handler => Handler.Target).ToArray();
        }
    }

    /// <summary>
    /// An extension with a form that notes whether the framework ran it or cleared it.
    /// </summary>
    public class ClearingExtension : HostExtension
    {
        public string Calls = "";
        private readonly REXExtensionForm Form = new REXExtensionForm();

        public ClearingExtension(REXApplication App) : base(App)
        {
        }

        public override REXExtensionForm GetForm()
        {
            return Form;
        }

        public override void OnRun()
        {
            Calls += "Run";
        }

        public override bool OnClear(out bool Implemented)
        {
            Implemented = true;
            Calls += "Clear";
            return true;
        }
    }

    public class ClearingApplication : HostApplication
    {
        public readonly ClearingExtension Clearing;

        public ClearingApplication(string Name) : base(Name)
        {
            Clearing = new ClearingExtension(this);
        }

        public override REXExtension GetExtension()
        {
            return Clearing;
        }
    }
}
