/*
 * Carries out the Revit-specific lifecycle for REXRevitAccess. It decides whether REX parameters
 * are used and prepares them, sets up units, and stores or restores the extension's journaling
 * data in the string map of the external command data. Initialize must run before Create, because
 * Create sets up parameters through the proxy that Initialize creates.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit;

using REX.Common.Revit.Parameters;
using System.Windows.Forms;

namespace REX.Common
{
	public class REXRevitContextAccess : IREXExtensionAccess2, IREXExtensionAccess
	{
		REXRevitAccess ContextAccessRef = null;
		
		public REXRevitContextAccess(REXRevitAccess ContextAccess)
		{
			ContextAccessRef = ContextAccess;
		}
		
		public bool Event(REXAccess.REXAccessEvent Ev)
		{
			switch (Ev) {
				case REXAccess.REXAccessEvent.SaveJournalingData:
					{
						string[] data = null;
						
						// Picks the first unused key. For example, with REXJournalingModuleName
						// and REXJournalingModuleName.1 already present, the loop ends with suffix
						// ".2".
						string suffix = "";
						
						Autodesk.Revit.Collections.StringStringMap cData = (Autodesk.Revit.Collections.StringStringMap)
							ContextAccessRef.CommandData().Data;
						int i = 0;
						while(cData.Contains("REXJournalingModuleName" + suffix))
						{
							suffix = "." + (++i).ToString();
						}
						
						ContextAccessRef.ThisExtension.System.SaveToStringEx(ref data, REXSystem.DataOperationType.All,
						                                                     REXExtensionData.DataMode.ModeJournaling);
						
						if (data != null && data.Length > 0)
						{
							// Records the extension name under the chosen key, then each
							// serialized chunk under a data key. For suffix ".2" the chunks go to
							// REXJournalingModuleData.2, .2.1, .2.2 and so on. Nothing is written
							// if serialization produced no data.
							cData["REXJournalingModuleName" + suffix] = 
								ContextAccessRef.ThisExtension.OnGetExtensionName(REXExtensionNameContext.DataSerialization);
							int cnt = 0;
							foreach (string s in data)
							{
								cData["REXJournalingModuleData" + suffix + (cnt == 0 ? "" : "." + cnt.ToString())] = s;
								cnt++;
							}
						}
					}
					break;
				case REXAccess.REXAccessEvent.LoadJournalingData:
					{
						List<string> Datas = new List<string>();
						string Data = null;
						string str;
						int i = 0;
						
						Autodesk.Revit.Collections.StringStringMap cData = (Autodesk.Revit.Collections.StringStringMap)
							ContextAccessRef.CommandData().Data;
						
						Autodesk.Revit.Collections.StringStringMapIterator it = cData.ForwardIterator();

						while(it.MoveNext())
						{
							// Only the first name entry matching this extension is restored. The
							// part after the dot, such as ".2" from REXJournalingModuleName.2,
							// selects the data keys to read.
							if (it.Key.Contains("REXJournalingModuleName") &&
							    (string)it.Current == ContextAccessRef.ThisExtension.OnGetExtensionName(REXExtensionNameContext.DataSerialization))
							{
								string[] params_ = it.Key.Split(new char[]{'.'});
								string index = "";
								if (params_.Length > 1) index = "." + params_[1];
								
								it.MoveNext();
								
								// Reads data keys in order until one is missing. An empty value is
								// skipped but does not stop the loop.
								do
								{
									Data = null;
									
									str = "REXJournalingModuleData" + index + (i == 0 ? "" : "." + i.ToString());
									if (cData.Contains(str))
									{
										Data = (string)cData[str];
										if (!string.IsNullOrEmpty(Data)) Datas.Add(Data);
									}
									
									i++;
									
								} while (Data != null);
								
								string[] data = Datas.ToArray();
								
								if (data != null && data.Length > 0)
								{
									ContextAccessRef.ThisExtension.System.LoadFromStringEx(ref data, 
									                                                       REXSystem.DataOperationType.All,
									                                                       REXExtensionData.DataMode.ModeJournaling);
								}
								
								break;
							}
						}
					}
					break;
				default:
					// Any other event is treated as a regional settings change. The parameters
					// answer it when they are in use, and otherwise the result is true.
					if (ContextAccessRef.UsingParameters)
					{
						return ContextAccessRef.RegionalSettingsChanged();
					}
					break;
			}
			return true;
		}
		
		public void Initialize()
		{
			if (ContextAccessRef.UsingParameters)
			{
				ContextAccessRef.ParametersRef = new REXParametersProxy();
			}
		}
		
		public bool Create()
		{
			REX.Common.Revit.Units.REXUnitsControl unitsControl = new REX.Common.Revit.Units.REXUnitsControl(ContextAccessRef.ThisExtension);
			unitsControl.Setup();
			
			// The settings for the current product type decide whether parameters are used, and
			// regional settings support then forces them on whatever the settings say.
			REXExtensionSettingsContext settingsContext = ContextAccessRef.ThisExtension.GetSettings().FindContext(
				ContextAccessRef.ThisContext.Product.Type.ToString());
			if (settingsContext != null)
			{
				ContextAccessRef.UsingParameters = settingsContext.Parameters;
			}
			
			if (ContextAccessRef.ThisExtension.ExtensionContext.Control.RegionalSettingsSupport == true)
			{
				ContextAccessRef.UsingParameters = true;
			}
			
			if (ContextAccessRef.UsingParameters)
			{
				return ContextAccessRef.SetupParameters();
			}
			else
			{
				ContextAccessRef.ParametersRef = null;
			}
			
			return true;
		}
		
		public void Update()
		{
			// A new units control is made on each call, as in Create.
			REX.Common.Revit.Units.REXUnitsControl unitsControl = new REX.Common.Revit.Units.REXUnitsControl(ContextAccessRef.ThisExtension);
			unitsControl.Update();
		}
		
		public bool Destroy()
		{
			
			return true;
		}
	}
}
