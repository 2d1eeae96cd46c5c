using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GuiInstaller
{
	/// <summary>
	/// Runs one MSI package with MSI's own UI kept silent. Progress arrives through Progress;
	/// errors, warnings and fatal exits arrive through Message.
	/// </summary>
	internal class MsiApiWrapper
	{
		#region Public Enums

		/// <summary>
		/// Member names go verbatim into ADDLOCAL, so each must exactly match a feature name in the
		/// package.
		/// </summary>
		public enum Feature
		{
			ChromeExtension,
			EdgeExtension,
			PrinelinUwpApp,
			GenericShortcuts,
			DesktopShortcut,
			Updater,
			BinaryComponent
		}

		/// <summary>
		/// Values equal the matching INSTALLMESSAGE codes, so a masked message type can be cast
		/// straight across.
		/// </summary>
		public enum MessageType
		{
			Error = 0x01000000,
			Warning = 0x02000000,
			FatalExit = 0x00000000
		}

		/// <summary>
		/// Values match field 1 of an MSI progress record: 0 reset, 1 action info, 2 report, 3
		/// addition.
		/// </summary>
		public enum ProgressType
		{
			Reset = 0,
			ActionInfo,
			ProgressReport,
			ProgressAddition
		}
		#endregion

		#region Public members

		public event EventHandler Progress;
		public event EventHandler Message;

		#endregion

		#region Private members

		private readonly string msiPath;

		// This is the record that we pass into MsiSetExternalUI, we maintain this instance
		// so that it is not garbage collected.
		//
		private NativeMethods.InstallUiHandlerRecord installUiHandlerRecord;
		// This keeps track of the state of messages we are receiving. This is needed
		// for figuring out whether we are going backwards or forwards in a progress bar.
		private bool isProgressEnabled = false;

		// This is used to keep track how many ticks we need to advance the progress bar.
		private int actionDataTicks = 0;

		// This flag is used to cancel installing an msi package.
		private bool isInstallCancelled = false;

		// This dictionary maps the MSI parameter name to the value that will be passed in.
		private IDictionary<string, string> parameters = new Dictionary<string, string>();
		/// <summary>
		/// Features appear in ADDLOCAL in the order they were added; duplicates are kept.
		/// </summary>
		private IList<Feature> features = new List<Feature>();

		// This is every important. This is what will be passed into the progress event.
		// On every progress event we want to update this object, this is done to decrease
		// the GC load.
		private ProgressEventArgs currentProgressStatus = new ProgressEventArgs
		{
			ProgressBarMaximum = 0,
			IsForwardProgress = true,
			ProgressBarValue = 0
		};
		#endregion

		#region Public classes

		public class ProgressEventArgs : EventArgs
		{
			public int ProgressBarMaximum { get; set; }
			public bool IsForwardProgress { get; set; }
			public int ProgressBarValue { get; set; }
		}

		public class MessageEventArgs : EventArgs
		{
			public MessageType MessageType { get; set; }
			public string Message { get; set; }
		}

		#endregion

		public MsiApiWrapper(string path)
		{
			this.msiPath = path;

			// Set the logging level, we'll also want this to always log
			// certain level no matter what. We will do this in the UI
			// by showing a dialog.
			//
			// INSTALLUILEVEL_NONE == INSTALLUI_SILENT
			this.installUiHandlerRecord = new NativeMethods.InstallUiHandlerRecord(InstallUiHandlerRecord);
			IntPtr ignored = IntPtr.Zero;
			// Internal UI is silent except for source-resolution prompts; every other message goes
			// to the record handler.
			NativeMethods.MsiSetInternalUI(
				NativeMethods.INSTALLUILEVEL.INSTALLUILEVEL_SOURCERESONLY | 
				NativeMethods.INSTALLUILEVEL.INSTALLUILEVEL_NONE, ref ignored);
			// pvContext is zero, and the callback passes it on as the hInstall argument of
			// MsiFormatRecord.
			NativeMethods.MsiSetExternalUIRecord(this.installUiHandlerRecord, DefaultMessageFilter, IntPtr.Zero, out _);
		}

		/// <summary>
		/// Verbose output is appended to an existing log rather than overwriting it, for installs
		/// started after this call.
		/// </summary>
		public void ConfigureLogging(string logFilePath)
		{
			var fullPath = Path.GetFullPath(logFilePath);
			NativeMethods.MsiEnableLog(NativeMethods.INSTALLLOGMODE.INSTALLLOGMODE_VERBOSE, fullPath, NativeMethods.INSTALLLOGATTRIBUTES.INSTALLLOGATTRIBUTES_APPEND);
		}

		/// <summary>
		/// Dictionary.Add throws ArgumentException when the same parameter name is added twice.
		/// </summary>
		public void AddParameter(string parameterName, string parameterValue)
		{
			this.parameters.Add(parameterName, parameterValue);
		}

		public void AddFeature(Feature feature)
		{
			this.features.Add(feature);
		}

		/// <summary>
		/// Blocks until MSI finishes and returns its result code. Example: features ChromeExtension
		/// and Updater plus P = x"y give ADDLOCAL=ChromeExtension,Updater P="x""y"". With no
		/// features the text stays ADDLOCAL=.
		/// </summary>
		public uint Install()
		{
			// Clears any earlier cancel so it cannot abort this run.
			isInstallCancelled = false;
			string cmdArgs = "ADDLOCAL=";
			foreach (var feature in this.features)
			{
				cmdArgs += feature.ToString() + ",";
			}

			// Strip out trailing comma...
			cmdArgs = cmdArgs.TrimEnd(',');

			// Inner quotes are doubled and the value is wrapped in quotes so spaces and quotes
			// survive parsing; null becomes an empty value.
			foreach (var parameter in this.parameters)
			{
				cmdArgs += " " + parameter.Key + "=\"" + (parameter.Value ?? string.Empty).Replace("\"", "\"\"") + "\"";
			}
			return NativeMethods.MsiInstallProduct(msiPath, cmdArgs);
		}

		/// <summary>
		/// Takes effect at the next callback, which then returns IDCANCEL.
		/// </summary>
		public void CancelInstall()
		{
			isInstallCancelled = true;
		}

		private void OnProgress(EventArgs e)
		{
			this.Progress?.Invoke(this, e);
		}

		private void OnMessage(EventArgs e)
		{
			this.Message?.Invoke(this, e);
		}

		#region Private Helpers

		// This tells us which messages we would like the UI callback to handle.
		//
		static NativeMethods.INSTALLLOGMODE DefaultMessageFilter
		{
			get
			{
				return NativeMethods.INSTALLLOGMODE.INSTALLLOGMODE_FATALEXIT | 
					NativeMethods.INSTALLLOGMODE.INSTALLLOGMODE_ERROR |
					NativeMethods.INSTALLLOGMODE.INSTALLLOGMODE_WARNING |
					NativeMethods.INSTALLLOGMODE.INSTALLLOGMODE_USER |
					NativeMethods.INSTALLLOGMODE.INSTALLLOGMODE_INFO |
					NativeMethods.INSTALLLOGMODE.INSTALLLOGMODE_RESOLVESOURCE |
					NativeMethods.INSTALLLOGMODE.INSTALLLOGMODE_OUTOFDISKSPACE |
					NativeMethods.INSTALLLOGMODE.INSTALLLOGMODE_ACTIONSTART |
					NativeMethods.INSTALLLOGMODE.INSTALLLOGMODE_ACTIONDATA |
					NativeMethods.INSTALLLOGMODE.INSTALLLOGMODE_PROGRESS |
					NativeMethods.INSTALLLOGMODE.INSTALLLOGMODE_COMMONDATA |
					NativeMethods.INSTALLLOGMODE.INSTALLLOGMODE_INITIALIZE |
					NativeMethods.INSTALLLOGMODE.INSTALLLOGMODE_TERMINATE |
					NativeMethods.INSTALLLOGMODE.INSTALLLOGMODE_SHOWDIALOG;
			}
		}

		// This callback is responsible for updating the UI and determining when
		// we should cancel.
		//
		private int InstallUiHandlerRecord(IntPtr pvContext, uint iMessageType, IntPtr hRecord)
		{
			// Only the top byte names the message type; the low bits carry button and icon flags,
			// which are stripped here before comparing.
			var dwMessageType = (NativeMethods.INSTALLMESSAGE)(NativeMethods.INSTALLMESSAGE_MASK & (int)iMessageType);

			// This field determines whether we are bailing out or not.
			//
			if (isInstallCancelled)
				return NativeMethods.IDCANCEL;

			if (dwMessageType == NativeMethods.INSTALLMESSAGE.INSTALLMESSAGE_PROGRESS)
			{
				uint uiFieldCount = NativeMethods.MsiRecordGetFieldCount(hRecord);
				// Records with no fields are skipped, as is 0xFFFFFFFF, the count returned for an
				// invalid handle.
				if (uiFieldCount != 0 && uiFieldCount != 0xFFFFFFFF)
					ProcessProgressMessage(hRecord);
			}
			// This is called when a standard action calls MsiProcessMessage.
			// This is usually used for actions that take a considerable amount of time
			// to process such as CostFinalize, RegisterProduct, or StartServices.
			//
			else if (dwMessageType == NativeMethods.INSTALLMESSAGE.INSTALLMESSAGE_ACTIONDATA)
			{
				// Adds the per-action tick count from the last ActionInfo, which is zero unless
				// that record's display flag was 1.
				currentProgressStatus.ProgressBarValue += actionDataTicks;
				OnProgress(currentProgressStatus);
			}
			// We need to handle the messages that are displayed to the user.
			else if (IsUserMessage(dwMessageType))
			{
				ProcessUserMessage(dwMessageType, pvContext, hRecord);
			}
			// Zero tells MSI the message was not handled here.
			return 0;
		}

		/// <summary>
		/// Formats in two passes. The empty first call returns ERROR_MORE_DATA with the length
		/// minus the terminator, e.g. 40; the buffer grows to 41 and the call repeats.
		/// </summary>
		private void ProcessUserMessage(NativeMethods.INSTALLMESSAGE messageType, IntPtr pvContext, IntPtr hRecord)
		{
			var ch = new StringBuilder();
			uint size = 0;

			var formatResult = NativeMethods.MsiFormatRecord(pvContext, hRecord, ch, ref size);
			if ((int)NativeMethods.ERRORCODE.ERROR_MORE_DATA == formatResult)
			{
				// Increment size for terminating character
				size++;
				// Setting Length makes the builder hold size characters, so the second call has
				// room for the text and terminator.
				ch.Length = (int)size; // expand the size of this string
				formatResult = NativeMethods.MsiFormatRecord(pvContext, hRecord, ch, ref size);
			}

			// The contents of the specified record are copied to the output buffer.
			if (formatResult == (int)NativeMethods.ERRORCODE.ERROR_SUCCESS)
			{
				// This cast holds only because MessageType shares values with INSTALLMESSAGE for
				// error, warning and fatal exit.
				OnMessage(new MessageEventArgs { MessageType = (MessageType)messageType, Message = ch.ToString() });
			}
		}

		private bool IsUserMessage(NativeMethods.INSTALLMESSAGE messageType)
		{
			return messageType == NativeMethods.INSTALLMESSAGE.INSTALLMESSAGE_ERROR ||
				messageType == NativeMethods.INSTALLMESSAGE.INSTALLMESSAGE_WARNING ||
				messageType == NativeMethods.INSTALLMESSAGE.INSTALLMESSAGE_FATALEXIT;
		}

		/// <summary>
		/// Field 1 selects the subtype and field 2 holds ticks; field 3 depends on the subtype.
		/// Everything but Reset is ignored until the first Reset arrives.
		/// </summary>
		private void ProcessProgressMessage(IntPtr hRecord)
		{
			var dwProgressMessageType = (ProgressType)NativeMethods.MsiRecordGetInteger(hRecord, 1);
			if (dwProgressMessageType == ProgressType.Reset)
			{
				var ticks = NativeMethods.MsiRecordGetInteger(hRecord, 2);
				var direction = NativeMethods.MsiRecordGetInteger(hRecord, 3);
				
				isProgressEnabled = true;

				currentProgressStatus.ProgressBarMaximum = ticks;
				// Field 3 equal to zero means forward; any other value makes later reports count
				// down.
				currentProgressStatus.IsForwardProgress = direction == 0;
				// A new Reset restarts the bar: at 0 going forward, at the maximum going back.
				currentProgressStatus.ProgressBarValue = currentProgressStatus.IsForwardProgress ? 0 : ticks;
				OnProgress(currentProgressStatus);
			}
			// Check to see if the message is about how far we have progressed.
			// This will move the tick and update the progress bar.
			//
			else if (dwProgressMessageType == ProgressType.ActionInfo && isProgressEnabled)
			{
				// "actionDataTicks" will be non-zero when this is true.  This is
				// the number of ticks that will be sent in each INSTALLMESSAGE_ACTIONDATA
				// message up to the next INSTALLMESSAGE_ACTIONINFO message.  
				// Since MsgActionInfo, the 5th field of the message, has been
				// non-zero, we'll do the bulk of the progress
				// bar work as part of the processing of the INSTALLMESSAGE_ACTIONDATA message.
				var ticks = NativeMethods.MsiRecordGetInteger(hRecord, 2);
				var display = NativeMethods.MsiRecordGetInteger(hRecord, 3);
				// Only a flag of exactly 1 makes later ActionData messages advance the bar.
				if (display == 1)
				{
					actionDataTicks = ticks;
				}
				else
				{
					actionDataTicks = 0;
				}
			}
			// ProgressReport is used to move the progress bar.
			//
			else if (dwProgressMessageType == ProgressType.ProgressReport && isProgressEnabled)
			{
				// This is used to cause the progress bar to count forward or backwards.
				// This is important when an installer is repairing or uninstalling because
				// MSI will roll back on failure.
				//
				bool forward = currentProgressStatus.IsForwardProgress;
				var ticks = NativeMethods.MsiRecordGetInteger(hRecord, 2);

				// Example: with value 100 and ticks 25, forward gives 125 and backward gives 75.
				currentProgressStatus.ProgressBarValue += forward ? ticks : -ticks;
				OnProgress(currentProgressStatus);
			}
			// This is used to update the number of work units the progress bar has to
			// complete an action.
			//
			else if (dwProgressMessageType == ProgressType.ProgressAddition && isProgressEnabled)
			{
				var ticks = NativeMethods.MsiRecordGetInteger(hRecord, 2);
				// Only the maximum grows to cover the added work; the current value stays as it
				// is.
				currentProgressStatus.ProgressBarMaximum += ticks;
				OnProgress(currentProgressStatus);
			}
		}
		#endregion
	}
}
