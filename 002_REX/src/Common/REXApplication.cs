/*
 * Runs the life cycle of a REX extension hosted in a Windows Forms application. A caller passes a
 * context to Modal or Create. Create prepares culture resources, settings, run context and the
 * extension object returned by GetExtension. Show then displays the extension's form modally or
 * modelessly, or calls Run when the user interface is off. Close, Control, Event, Command and
 * Visible forward to the same extension after null and mode checks. The context is held in two
 * forms, REXContext and REXApplicationContext, and the Context and Context2 properties convert
 * each into the other on demand.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Autodesk.REX.Common;
using Autodesk.Common;


namespace REX.Common
{
	/// <summary>
	/// Subclasses supply GetText and GetVersion, and the extension object through GetExtension;
	/// with the base GetExtension, the null checks in Show, Close, Control, Event, Command and
	/// Visible return early.
	/// </summary>
	public abstract class REXApplication: IREXApplication2, IREXThisExtension
	{
		/// <summary>
		/// Context in REXContext form, which ThisContext returns; Create stores it, or Context2
		/// builds it from AppContextRef, so it is null before either runs.
		/// </summary>
		private REXContext ContextRef;
		/// <summary>
		/// Context in REXApplicationContext form, built from ContextRef the first time Context is
		/// read after a context exists.
		/// </summary>
		private REXApplicationContext AppContextRef;

		public abstract String GetText(String Name);

		public abstract String GetVersion(REXVersionType Version);

		/// <summary>
		/// Failures are logged rather than thrown, so the object is still constructed when shared
		/// assemblies fail to initialize.
		/// </summary>
		public REXApplication()
		{
			try
			{
				this.AppContextRef = null;
				this.ContextRef = null;

				// Application.ThreadException is a static event, so this instance stays reachable
				// until a failed Modal, Show or Close removes the handler. Removing a handler that
				// is no longer attached does nothing.
				Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(
					this.Application_ThreadException
					);

				REXSharedAssemblies.Initialize();
			}
			catch (Exception ex)
			{
				REXLogger.Set("");
				REXLogger.Log(REXLogger.Level.CRITICAL, "REXApplication construct critical error! ", ex);
			}
		}

		/// <summary>
		/// Handles exceptions not caught on the Windows Forms UI thread: it logs them under the
		/// Engine logger and hides the engine's progress displays so they do not stay on screen
		/// after the failure.
		/// </summary>
		private void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
		{
			REXLogger.Set("Engine");
			REXLogger.Log(REXLogger.Level.CRITICAL, "Unhandled exception!", e.Exception);

			this.TryHideProgress();
		}

		/// <summary>
		/// Maps RunContext to the standard enum by exact, case-sensitive comparison; for example
		/// "CBSPro" becomes CBS, an unknown non-empty name becomes Other, and an empty or null name
		/// leaves StandardRunContext unchanged.
		/// </summary>
		internal void SetStandardContext()
		{
			String RunContext = this.ThisExtension.ExtensionContext.Control.RunContext;

			if (RunContext == "RCad")
				this.ThisExtension.ExtensionContext.Control.StandardRunContext = REXExtensionContext.REXStandardRunContext.RCad;
			else if (RunContext == "Robot")
				this.ThisExtension.ExtensionContext.Control.StandardRunContext = REXExtensionContext.REXStandardRunContext.Robot;
			else if (RunContext == "ESOP")
				this.ThisExtension.ExtensionContext.Control.StandardRunContext = REXExtensionContext.REXStandardRunContext.ESOP;
			else if (RunContext == "CBSPro")
				this.ThisExtension.ExtensionContext.Control.StandardRunContext = REXExtensionContext.REXStandardRunContext.CBS;
			else if (RunContext == "Revit")
				this.ThisExtension.ExtensionContext.Control.StandardRunContext = REXExtensionContext.REXStandardRunContext.Revit;
			else if (RunContext == "OperationClear")
				this.ThisExtension.ExtensionContext.Control.StandardRunContext = REXExtensionContext.REXStandardRunContext.OperationClear;
			else if (RunContext == "OperationEditTemplate")
				this.ThisExtension.ExtensionContext.Control.StandardRunContext = REXExtensionContext.REXStandardRunContext.OperationEditTemplate;
			else if (RunContext != "" && RunContext != null)
				this.ThisExtension.ExtensionContext.Control.StandardRunContext = REXExtensionContext.REXStandardRunContext.Other;

			// APIContext is true only when RunContext equals the text of the product type, for
			// example RunContext "Revit" with a product type whose ToString gives "Revit".
			if (this.ThisExtension.ExtensionContext.Control.RunContext == this.ThisExtension.Context.Product.Type.ToString())
				this.ThisExtension.ExtensionContext.Control.APIContext = true;
			else
				this.ThisExtension.ExtensionContext.Control.APIContext = false;

			// When the flag marking an explicit interface setting is clear, the interface is
			// turned off for a known run context that is OperationClear or an API call, and on
			// otherwise; when the flag is set, UserInterface is left untouched.
			if (!this.ThisExtension.ExtensionContext.Control.Flags.UserInterface)
			{
				if (this.ThisExtension.ExtensionContext.Control.StandardRunContext != REXExtensionContext.REXStandardRunContext.None &&
					(this.ThisExtension.ExtensionContext.Control.StandardRunContext == REXExtensionContext.REXStandardRunContext.OperationClear || this.ThisExtension.ExtensionContext.Control.APIContext))
					this.ThisExtension.ExtensionContext.Control.UserInterface = false;
				else
					this.ThisExtension.ExtensionContext.Control.UserInterface = true;

				this.ThisExtension.ExtensionContext.Control.Flags.UserInterface = false;
			}
		}

		/// <summary>
		/// Copies host values from Extension.References into the extension control context, using
		/// an empty RunContext and false for VerifySelection and NoUI when a key is absent.
		/// SetStandardContext must run last because it reads the RunContext set here.
		/// </summary>
		internal void SetExtensionContextData()
		{
			// The description falls back to the extension's description name when the
			// REX_ModuleDescription text is empty or null, and is then written into References,
			// replacing any existing entry.
			String InnerDesc = this.ThisExtension.OnGetText("REX_ModuleDescription");
			if (InnerDesc == "" || InnerDesc == null)
				InnerDesc = this.ThisExtension.OnGetExtensionName(REXExtensionNameContext.Description);

			if (this.ThisContext.Extension.References.ContainsKey("REX_ModuleDescription"))
				this.ThisContext.Extension.References["REX_ModuleDescription"] = InnerDesc;
			else
				this.ThisContext.Extension.References.Add("REX_ModuleDescription", InnerDesc);

			// Stored values are cast directly, so a value of another type throws here, and the
			// exception reaches the catch in Create.
			if (this.ThisContext.Extension.References.ContainsKey("REX_RunContext"))
				this.ThisExtension.ExtensionContext.Control.RunContext = (string)this.ThisContext.Extension.References["REX_RunContext"];
			else
				this.ThisExtension.ExtensionContext.Control.RunContext = "";

			if (this.ThisContext.Extension.References.ContainsKey("REX_VerifySelection"))
				this.ThisExtension.ExtensionContext.Control.VerifySelection = (bool)this.ThisContext.Extension.References["REX_VerifySelection"];
			else
				this.ThisExtension.ExtensionContext.Control.VerifySelection = false;

			if (this.ThisContext.Extension.References.ContainsKey("REX_NoUI"))
				this.ThisExtension.ExtensionContext.Control.NoUI = (bool)this.ThisContext.Extension.References["REX_NoUI"];
			else
				this.ThisExtension.ExtensionContext.Control.NoUI = false;

			this.SetStandardContext();
		}

		/// <summary>
		/// Runs Create and then Show; returns false when Create fails or an exception escapes, and
		/// Show's result otherwise.
		/// </summary>
		public virtual Boolean Modal(ref REXContext AppContext)
		{
			try
			{
				if (!this.Create(ref AppContext))
				{
					// Show is not reached, so the handler added on construction comes off here.
					Application.ThreadException -= new System.Threading.ThreadExceptionEventHandler(
						this.Application_ThreadException
						);
					return false;
				}

				return this.Show();
			}
			catch (Exception ex)
			{
				REXLogger.Set("");
				REXLogger.Log(REXLogger.Level.CRITICAL, "Modal method exception!: ", ex);

				return false;
			}
		}

		/// <summary>
		/// Reloads the culture named in ThisContext, so it needs a context stored by Create first.
		/// </summary>
		public void RestoreCultureInfo()
		{
			AResourcesControlCultureManager.Get(this.ThisContext.Control.CultureInfoName);
		}

		/// <summary>
		/// Named resource steps that Create runs only when the engine check passes: ResourcesGet
		/// takes the language from Product.Data REX_Language when present and loads that culture;
		/// ResourcesStatus logs a critical message unless the culture name is pl-PL.
		/// </summary>
		private void NewEngineSequence(string Sequence)
		{
			if (Sequence == "ResourcesGet")
			{
				if (this.ThisContext.Product.Data.ContainsKey("REX_Language"))
					this.ThisContext.Control.CultureInfoName = this.ThisContext.Product.Data["REX_Language"];

				AResourcesControlCultureManager.Get(this.ThisContext.Control.CultureInfoName);
			}
			else if (Sequence == "ResourcesStatus")
			{
				if (this.ThisContext.Control.CultureInfoName != "pl-PL")
					REXLogger.Log(REXLogger.Level.CRITICAL, "Language resources have not loaded!");
			}
		}

		/// <summary>
		/// Override point run by Create before the context is stored; returning false ends Create
		/// without logging.
		/// </summary>
		public virtual bool OnCreate() {
			return true;
		}

		/// <summary>
		/// Returns true when no expiry date is set or today is before it. The comparison uses
		/// calendar dates, so the expiry day itself already fails. The template, taken from the
		/// system message when one exists, gets the date as {0} and the dedicated version name as
		/// {1}; after the message box is shown, the method returns false.
		/// </summary>
		public virtual Boolean CheckValidity()
		{
			DateTime? Validity = REXVersionControl.ENG_Validity;

			if (Validity == null)
				return true;

			DateTime CurrentDate = DateTime.Now;

			if (CurrentDate.Date >= Validity.Value.Date)
			{
				String Message = this.ThisExtension.System.SystemMessage(REXSystem.SystemMesageType.Validity);

				if (String.IsNullOrEmpty(Message))
					Message = "The Beta version of Extensions {1} has expired on {0}";

				Message = String.Format(
					Message,
					Validity.Value.Date.ToShortDateString(),
					REXVersionControl.ENG_DedicatedVersionName
					);

				MessageBox.Show(
					this.ThisExtension.GetWindowForParent(),
					Message,
					this.ThisExtension.GetCaption(),
					MessageBoxButtons.OK,
					MessageBoxIcon.Information
					);

				return false;
			}

			return true;
		}

		/// <summary>
		/// Prepares the extension in order: store the context, fill a default name, require the
		/// engine, initialize, load resources, load settings, set context data, check validity,
		/// create the extension and verify the main context. It returns false at the first failed
		/// step and logs exceptions instead of throwing.
		/// </summary>
		public virtual Boolean Create(ref REXContext AppContext)
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;

				// A repeat call while a stored context is in a non-Modal mode returns true without
				// repeating setup; the stored context, not AppContext, is tested.
				if (this.ThisContext != null && this.ThisContext.Control.ControlMode != REXControlMode.Modal)
					return true;
				
				if (!OnCreate())
					return false;

				AResourcesControlCultureManager.MainAssembly = null;

				this.ContextRef = AppContext;

				// With no name set, the name of the assembly that contains this class is used.
				if (this.ThisContext.Extension.Name == null || this.ThisContext.Extension.Name == "")
				{
					REXLogger.Log(REXLogger.Level.LOG, "Name of Extension has not set!\nUsing assembly name: " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name);
					this.ThisContext.Extension.Name = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
				}

				if (this.ThisContext.Engine.System == null)
				{
					REXLogger.Log(REXLogger.Level.CRITICAL, "REX Engine has not loaded!");

					Cursor.Current = Cursors.Default;
					return false;
				}

				this.ThisExtension.Initialize();

				List<String> Messages = new List<String>();

				// This first check runs without its final flag and only decides how resources
				// load. When it fails, the culture is loaded by language number, and the check is
				// repeated with the flag true before Create returns false.
				Boolean Engine_API_Compatible = REXAccessibility.VerifyEngineVersion(
					this, AppContext, ref Messages, false
					);

				if (Engine_API_Compatible)
					this.NewEngineSequence("ResourcesGet");
				else
					AResourcesControlCultureManager.Get((long)this.ThisContext.Control.Language);

				this.ThisExtension.GetSettings().LoadSettings();

				if (this.ThisExtension.GetSettings().Languages.Valid)
					this.ThisExtension.ExtensionContext.Control.LanguagesSupport = this.ThisExtension.GetSettings().Languages.Supported;

				// Settings change UserInterface only when the flag marking an explicit setting is
				// clear.
				if (this.ThisExtension.GetSettings().UserInterface.Valid)
					if (!this.ThisExtension.ExtensionContext.Control.Flags.UserInterface)
						this.ThisExtension.ExtensionContext.Control.UserInterface = this.ThisExtension.GetSettings().UserInterface.Supported;

				// The control mode from the settings for this product type replaces the host's
				// mode only when settings actually read it.
				REXExtensionSettingsContext SettingsContext = this.ThisExtension.GetSettings().FindContext(this.ThisContext.Product.Type.ToString());
				if (SettingsContext != null && SettingsContext.ReadStatus.ControlMode)
					this.ThisContext.Control.ControlMode = SettingsContext.ControlMode;

				if (this.ThisExtension.ExtensionContext.Control.LanguagesSupport == true)
					if (((Autodesk.Common.AResourcesControl.Manager)AResourcesControlCultureManager.Get()).Loaded() == false)
						if (Engine_API_Compatible)
							this.NewEngineSequence("ResourcesStatus");

				if (!Engine_API_Compatible)
				{
					REXAccessibility.VerifyEngineVersion(
						this, AppContext, ref Messages, true
						);

					return false;
				}

				if (Object.ReferenceEquals(this.ThisExtension, null))
				{
					REXLogger.Log(REXLogger.Level.CRITICAL, "Method ThisExtension has not implemented!");

					return false;
				}

				this.SetExtensionContextData();

				if (!CheckValidity())
					return false;

				// When the extension's Create fails and the engine has already recorded errors,
				// nothing more is logged.
				if (!this.ThisExtension.Create())
				{
					if (this.ThisContext.Engine.System.Errors.Is)
					{
						Cursor.Current = Cursors.Default;
						return false;
					}

					REXLogger.Log(REXLogger.Level.CRITICAL, "Method ThisExtension.Create() failed!");

					Cursor.Current = Cursors.Default;
					return false;
				}

				if (!REXAccessibility.VerifyMainContext(this, AppContext, true))
					return false;

				// An RSA-level extension also needs a system level other than None.
				if (this.ThisExtension.ExtensionContext.Control.LevelType == REXExtensionContext.REXLevelType.RSA &&
					this.ThisExtension.System.Level == REXLevel.None)
				{
					REXLogger.Log(REXLogger.Level.ERROR, "Method ThisExtension.Create() RSA level low!");
					return false;
				}

				// A missing form is only logged here; Show and Close then return early.
				if (Object.ReferenceEquals(this.ThisExtension.GetForm(), null))
					REXLogger.Log(REXLogger.Level.CRITICAL, "Method GetForm() has not implemented!");

				Icon Icon = this.ThisExtension.GetIcon();

				if (Icon != null && !Object.ReferenceEquals(this.ThisExtension.GetForm(), null))
					this.ThisExtension.GetForm().Icon = Icon;

				// Nested extensions call Setup here because Show returns false in Nested mode;
				// other modes call Setup from Show.
				if (this.ThisContext.Control.ControlMode == REXControlMode.Nested)
				{
					if (Object.ReferenceEquals(this.ThisExtension.GetControl(), null))
						REXLogger.Log(REXLogger.Level.CRITICAL, "Method GetControl() has not implemented!");

					this.ThisExtension.Setup();
				}

				Cursor.Current = Cursors.Default;
				return true;
			}
			catch (Exception ex)
			{
				REXLogger.Set("");
				REXLogger.Log(REXLogger.Level.CRITICAL, "Create method exception!: ", ex);

				Cursor.Current = Cursors.Default;
				TryHideProgress();

				return false;
			}
		}

		/// <summary>
		/// Converts the application context into a new REXContext and creates with it; ThisContext
		/// then returns that new object, not the argument.
		/// </summary>
		public Boolean Create(ref REXApplicationContext AppContext)
		{
			REXContext NewContext = new REXContext();
			REXContext.Set(ref NewContext, ref AppContext);

			return this.Create(ref NewContext);
		}

		public Boolean Modal(ref REXApplicationContext AppContext)
		{
			REXContext NewContext = new REXContext();
			REXContext.Set(ref NewContext, ref AppContext);

			return this.Modal(ref NewContext);
		}

		/// <summary>
		/// Calls Setup, then shows the form modally in Modal mode or modelessly otherwise, or calls
		/// Run when the user interface is off. A missing extension or form, or Nested mode, returns
		/// false before Setup and before the handler is detached.
		/// </summary>
		public virtual Boolean Show()
		{
			try
			{
				if (Object.ReferenceEquals(this.ThisExtension, null))
					return false;

				if (Object.ReferenceEquals(this.ThisExtension.GetForm(), null))
					return false;

				if (this.ThisContext.Control.ControlMode == REXControlMode.Nested)
					return false;

				this.ThisExtension.Setup();

				Boolean Success = false;
				if (this.ThisExtension.ExtensionContext.Control.UserInterface)
				{
					if (this.ThisContext.Control.ControlMode == REXControlMode.Modal)
					{
						// A modal result counts as success only for DialogResult.OK, unless the
						// engine has recorded errors, in which case it counts as success anyway.
						Success = (this.ThisExtension.GetForm().ShowDialog(
							this.ThisExtension.GetWindowForParent()) == DialogResult.OK) ? true : false;

						if (this.ThisExtension.System.SystemBase.Errors.Is)
						{
							Success = true;
						}
						else if (this.ThisExtension.ExtensionContext.Control.InteractiveCommand)
						{
							this.ThisExtension.ExtensionContext.Control.InteractiveCommand = false;

							REXCommand Command = new REXCommand(
								REXCommandType.InteractiveFunction, "REX_InteractiveCommandCall"
								);

							if ((Boolean)this.ThisExtension.Command(ref Command))
								this.Show();
						}
					}
					else
					{
						this.ThisExtension.GetForm().Show(
							this.ThisExtension.GetWindowForParent());
						Success = true;
					}
				}
				else
				{
					Success = true;
					this.ThisExtension.Run();
				}

				Cursor.Current = Cursors.Default;

				Application.ThreadException -= new System.Threading.ThreadExceptionEventHandler(
					this.Application_ThreadException
					);

				return Success;
			}
			catch (Exception ex)
			{
				REXLogger.Set("");
				REXLogger.Log(REXLogger.Level.CRITICAL, "Show method exception!: ", ex);

				Cursor.Current = Cursors.Default;

				Application.ThreadException -= new System.Threading.ThreadExceptionEventHandler(
					this.Application_ThreadException
					);

				TryHideProgress();

				return false;
			}
		}

		/// <summary>
		/// In Modeless mode the form is only hidden, so the form object remains for a later Show or
		/// Visible; other modes close it and dispose the layout's controls.
		/// </summary>
		public virtual void Close()
		{
			try
			{
				if (Object.ReferenceEquals(this.ThisExtension, null))
					return;

				if (Object.ReferenceEquals(this.ThisExtension.GetForm(), null))
					return;

				if (this.ThisContext.Control.ControlMode == REXControlMode.Nested)
					return;

				if (this.ThisContext.Control.ControlMode == REXControlMode.Modeless)
					this.ThisExtension.GetForm().Hide();
				else
				{
					this.ThisExtension.GetForm().Close();
					this.ThisExtension.Layout.DisposeControls();
				}
			}
			catch (Exception ex)
			{
				REXLogger.Set("");
				REXLogger.Log(REXLogger.Level.CRITICAL, "Close method exception!: ", ex);
			}
			finally
			{
				// This runs even when closing threw or returned early, as in Nested mode.
				Application.ThreadException -= new System.Threading.ThreadExceptionEventHandler(
					this.Application_ThreadException
					);
			}
		}

		/// <summary>
		/// Returns the extension's user control only in Nested mode; otherwise, or when the
		/// extension or control is missing, it returns null.
		/// </summary>
		public virtual UserControl Control()
		{
			try
			{
				if (Object.ReferenceEquals(this.ThisExtension, null))
					return null;

				if (Object.ReferenceEquals(this.ThisExtension.GetControl(), null))
					return null;

				if (this.ThisContext.Control.ControlMode != REXControlMode.Nested)
					return null;

				return this.ThisExtension.GetControl();
			}
			catch (Exception ex)
			{
				REXLogger.Set("");
				REXLogger.Log(REXLogger.Level.CRITICAL, "Control method exception!: ", ex);

				return null;
			}
		}

		/// <summary>
		/// Forwards the event and returns the extension's result, or null when there is no
		/// extension or it throws.
		/// </summary>
		public virtual object Event(ref REXEvent EventStruct)
		{
			try
			{
				if (Object.ReferenceEquals(this.ThisExtension, null))
					return null;

				return this.ThisExtension.Event(ref EventStruct);
			}
			catch (Exception ex)
			{
				REXLogger.Set("");
				REXLogger.Log(REXLogger.Level.CRITICAL, "Event method exception!: ", ex);

				return null;
			}
		}

		/// <summary>
		/// Forwards the command to the extension; when CommandObject is the string "UserInterface",
		/// the result also sets UserInterface.
		/// </summary>
		public virtual object Command(ref REXCommand CommandStruct)
		{
			try
			{
				if (Object.ReferenceEquals(this.ThisExtension, null))
					return null;

				object Result = this.ThisExtension.Command(ref CommandStruct);

				if (CommandStruct.CommandObject != null &&
					CommandStruct.CommandObject.GetType().Equals(typeof(String)) &&
					((String)CommandStruct.CommandObject) == "UserInterface")
				{
					// A null result turns the interface on, unless the explicit-setting flag is
					// set, and returns true; a Boolean result is copied to UserInterface and
					// returned as it is.
					if (Result == null)
					{
						if (!this.ThisExtension.ExtensionContext.Control.Flags.UserInterface)
						{
							this.ThisExtension.ExtensionContext.Control.UserInterface = true;
							this.ThisExtension.ExtensionContext.Control.Flags.UserInterface = false;
						}

						return true;
					}
					else
						if (Result.GetType().Equals(typeof(Boolean)))
							this.ThisExtension.ExtensionContext.Control.UserInterface = (Boolean)Result;
				}

				return Result;
			}
			catch (Exception ex)
			{
				REXLogger.Set("");
				REXLogger.Log(REXLogger.Level.CRITICAL, "Command method exception!: ", ex);

				return null;
			}
		}

		/// <summary>
		/// Wraps the form's Visible property; with no extension or form, or in Nested mode, the
		/// getter returns false and the setter does nothing.
		/// </summary>
		public virtual Boolean Visible
		{
			get
			{
				try
				{
					if (Object.ReferenceEquals(this.ThisExtension, null))
						return false;

					if (Object.ReferenceEquals(this.ThisExtension.GetForm(), null))
						return false;

					if (this.ThisContext.Control.ControlMode == REXControlMode.Nested)
						return false;

					return this.ThisExtension.GetForm().Visible;
				}
				catch (Exception ex)
				{
					REXLogger.Set("");
					REXLogger.Log(REXLogger.Level.CRITICAL, "Visible property get exception!: ", ex);

					return false;
				}
			}
			set
			{
				try
				{
					if (Object.ReferenceEquals(this.ThisExtension, null))
						return;

					if (Object.ReferenceEquals(this.ThisExtension.GetForm(), null))
						return;

					if (this.ThisContext.Control.ControlMode == REXControlMode.Nested)
						return;

					this.ThisExtension.GetForm().Visible = value;
				}
				catch (Exception ex)
				{
					REXLogger.Set("");
					REXLogger.Log(REXLogger.Level.CRITICAL, "Visible property set exception!: ", ex);
				}
			}
		}

		/// <summary>
		/// Base returns null; ThisExtension calls this on every read, so an override supplies the
		/// extension for all members.
		/// </summary>
		public virtual REXExtension GetExtension()
		{
			return null;
		}

		/// <summary>
		/// Built from ContextRef on the first read after a context exists, then cached; later
		/// changes to ContextRef do not rebuild it, and it returns null before then.
		/// </summary>
		public REXApplicationContext Context
		{
			get
			{
				if (this.AppContextRef == null && this.ThisContext != null)
				{
					this.AppContextRef = new REXApplicationContext();
					REXContext.Set(ref this.AppContextRef, ref this.ContextRef);
				}

				return AppContextRef;
			}
		}

		/// <summary>
		/// Builds ContextRef from AppContextRef only while ContextRef is null, so once Create
		/// stores a context it is returned as is.
		/// </summary>
		public REXContext Context2
		{
			get
			{
				if (this.ContextRef == null && this.AppContextRef != null)
				{
					this.ContextRef = new REXContext();
					REXContext.Set(ref this.ContextRef, ref this.AppContextRef);
				}

				return ContextRef;
			}
		}

		public REXProduct ContextProduct
		{
			get { return this.Context.Product; }
		}

		public REXContextProduct ContextProduct2
		{
			get { return this.Context2.Product; }
		}

		/// <summary>
		/// Hides both engine progress displays; any exception, including one from a null context,
		/// is swallowed because this runs from error paths.
		/// </summary>
		private void TryHideProgress()
		{
			try
			{
				if (this.ThisContext.Engine.System != null)
				{
					this.ThisContext.Engine.System.Tools.Progress.Hide();
					this.ThisContext.Engine.System.Tools.ProgressTask.Hide();
				}
			}
			catch {}
		}

		#region INTERFACE IMPLEMENTATION

		/// <summary>
		/// The setter ignores its value, so the extension can only come from GetExtension.
		/// </summary>
		public REXExtension ThisExtension
		{
			get { return this.GetExtension(); }
			set { }
		}

		public REXApplication ThisApplication
		{
			get { return this; }
		}

		public REXContext ThisContext
		{
			get { return this.ContextRef; }
		}

		#endregion
	}
}
