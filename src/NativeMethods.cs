using System;
using System.Runtime.InteropServices;
using System.Text;

namespace GuiInstaller
{
	/// <summary>
	/// P/Invoke declarations for msi.dll and the kernel32 version checks. Enum values mirror the
	/// Windows SDK constants so they can be passed straight to native calls.
	/// </summary>
	internal static class NativeMethods
	{
		/// <summary>
		/// The handler's return value tells MSI what happened to the message; IDCANCEL aborts the
		/// install.
		/// </summary>
		public delegate int InstallUiHandlerRecord(IntPtr pvContext, uint iMessageType, IntPtr hRecord);

		/// <summary>
		/// Base levels 0 to 5 can be combined with the flag values 32, 64, 128 and 256.
		/// </summary>
		public enum INSTALLUILEVEL
		{
			INSTALLUILEVEL_NOCHANGE = 0,
			INSTALLUILEVEL_DEFAULT = 1,
			INSTALLUILEVEL_NONE = 2,
			INSTALLUILEVEL_BASIC = 3,
			INSTALLUILEVEL_REDUCED = 4, // UILevel prompts user if Windows Installer service is required to elevate (for example, on a terminal server).
			INSTALLUILEVEL_FULL = 5,
			INSTALLUILEVEL_ENDDIALOG = 128, // Display success/failure dialog at the end of the installation.
			INSTALLUILEVEL_PROGRESSONLY = 64, // Show progress bar only if not hidden. No dialog boxes other than success/error shown.
			INSTALLUILEVEL_HIDECANCEL = 32, // Do not display the cancel button in basic UI.
			INSTALLUILEVEL_SOURCERESONLY = 256 // Display source resolution prompt.
		}

		public enum INSTALLLOGATTRIBUTES
		{
			INSTALLLOGATTRIBUTES_APPEND = (1 << 0), // If this flag is clear, an existing log file is overwritten.
			INSTALLLOGATTRIBUTES_FLUSHEACHLINE = 1 << 1 // If this flag is set, each line is flushed to disk when written.
		}

		/// <summary>
		/// Serves both as a log mode and as the external UI message filter. Several names share one
		/// bit: 1&lt;&lt;10, 1&lt;&lt;12, 1&lt;&lt;13 and 1&lt;&lt;14 each have two names. Their
		/// meaning depends on the call, and ToString may return either name.
		/// </summary>
		public enum INSTALLLOGMODE
		{
			INSTALLLOGMODE_FATALEXIT = (1 << 0),
			INSTALLLOGMODE_ERROR = (1 << 1),
			INSTALLLOGMODE_WARNING = (1 << 2),
			INSTALLLOGMODE_USER = (1 << 3),
			INSTALLLOGMODE_INFO = (1 << 4),
			INSTALLLOGMODE_RESOLVESOURCE = (1 << 6),
			INSTALLLOGMODE_OUTOFDISKSPACE = (1 << 7),
			INSTALLLOGMODE_ACTIONSTART = (1 << 8), // If this value is included, installation logging logs startup for each action.
			INSTALLLOGMODE_ACTIONDATA = (1 << 9),  // If this value is included, installation logging logs the action-specific record for each action in addition to the action start messages.
			INSTALLLOGMODE_COMMONDATA = (1 << 11),
			INSTALLLOGMODE_PROPERTYDUMP = (1 << 10), // Log the property table values after the setup processing has been completed.
			INSTALLLOGMODE_VERBOSE = ( 1 << 12 ),   // Log extra information that is appropriate only for debugging the Windows Installer service.
			INSTALLLOGMODE_EXTRADEBUG = (1 << 13),
			INSTALLLOGMODE_LOGONLYONERROR = (1 << 14), // This flag is only valid if each setup log attribute flag is also enabled.
													   // Therefore, includes the INSTALLLOGATTRIBUTES_FLUSHEACHLINE value.
													   // That is, a flush must eventually occur after each line is written to the log file.
													   // This will prevent loss of data in case of system failure.
			INSTALLLOGMODE_PROGRESS = (1 << 10),       // If this value is included, the installer sends change in the progress bar to the dialog box.
			INSTALLLOGMODE_INITIALIZE = (1 << 12),     // Log initial UI parameters.  Used in conjunction with INSTALLLOGMODE_VERBOSE for enhanced debugging.
			INSTALLLOGMODE_TERMINATE = (1 << 13),      // Used in conjunction with INSTALLLOGMODE_VERBOSE for enhanced debugging.
			INSTALLLOGMODE_SHOWDIALOG = (1 << 14),     // Used in conjunction with INSTALLLOGMODE_VERBOSE for enhanced debugging.

			// IStudio specific modes start where the core MsiLogMode's left off
			INSTALLLOGMODE_FILESINUSE = (1 << 5)       // This mode is currently not documented in MSDN.
													   // Files in use information replaces the next message record, must specify 20 subsequent ignore modes.
		}

		/// <summary>
		/// The message type sits in the top byte. FATALEXIT is zero, so a masked value of zero
		/// means fatal exit.
		/// </summary>
		public enum INSTALLMESSAGE
		{
			INSTALLMESSAGE_FATALEXIT = 0x00000000,
			INSTALLMESSAGE_ERROR = 0x01000000,
			INSTALLMESSAGE_WARNING = 0x02000000,
			INSTALLMESSAGE_USER = 0x03000000,
			INSTALLMESSAGE_INFO = 0x04000000,
			INSTALLMESSAGE_FILESINUSE = 0x05000000,
			INSTALLMESSAGE_RESOLVESOURCE = 0x06000000,
			INSTALLMESSAGE_OUTOFDISKSPACE = 0x07000000,
			INSTALLMESSAGE_ACTIONSTART = 0x08000000,
			INSTALLMESSAGE_ACTIONDATA = 0x09000000,
			INSTALLMESSAGE_PROGRESS = 0x0A000000,
			INSTALLMESSAGE_COMMONDATA = 0x0B000000,
			INSTALLMESSAGE_INITIALIZE = 0x0C000000,
			INSTALLMESSAGE_TERMINATE = 0x0D000000,
			INSTALLMESSAGE_SHOWDIALOG = 0x0E000000,
		}

		/// <summary>
		/// MsiInstallProduct reports ERROR_INSTALL_USEREXIT (1602) when the handler cancels with
		/// IDCANCEL.
		/// </summary>
		public enum ERRORCODE
		{
			ERROR_SUCCESS = 0x00000000,
			ERROR_NOT_ENOUGH_MEMORY = 8,
			ERROR_INVALID_PARAMETER = 87,
			ERROR_MORE_DATA = 234,
			ERROR_NO_MORE_ITEMS = 259,
			ERROR_INSTALL_USEREXIT = 1602,
			ERROR_UNKNOWN_PRODUCT = 1605,
			ERROR_UNKNOWN_PROPERTY = 1608,
			ERROR_BAD_CONFIGURATION = 1610
		}

		/// <summary>
		/// Covers bits 24 to 28, which keeps the type and drops the button, icon and default-button
		/// flags.
		/// </summary>
		public const int INSTALLMESSAGE_MASK = 0x1F000000;

		/// <summary>
		/// Win32 dialog result for Cancel, returned from the UI handler to stop the install.
		/// </summary>
		public const int IDCANCEL = 2;

		/// <summary>
		/// Returns the previous UI level, and phWnd receives the previous owner window.
		/// </summary>
		[DllImport("Msi", SetLastError = true)]
		public static extern INSTALLUILEVEL MsiSetInternalUI(INSTALLUILEVEL dwUILevel, ref IntPtr phWnd);

		/// <summary>
		/// MSI may call the delegate at any time after this, so the caller must keep it referenced.
		/// ppuiPrevHandler receives the handler being replaced.
		/// </summary>
		[DllImport("Msi", SetLastError = true)]
		public static extern int MsiSetExternalUIRecord(
			InstallUiHandlerRecord puiHandler, 
			INSTALLLOGMODE dwMessageFilter,
			IntPtr pvContext, 
			out InstallUiHandlerRecord ppuiPrevHandler);

		[DllImport("Msi", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern uint MsiEnableLog(INSTALLLOGMODE dwLogMode, string szLogFile, INSTALLLOGATTRIBUTES dwLogAttributes);

		[DllImport("Msi", SetLastError = true, CharSet = CharSet.Auto)]
		public static extern uint MsiInstallProduct(String packagePath, String commandLine);

		/// <summary>
		/// lpProductBuf needs room for a braced guid of 38 characters plus the terminator.
		/// </summary>
		[DllImport("msi.dll", CharSet = CharSet.Unicode)]
		public static extern uint MsiEnumRelatedProductsW(
			[MarshalAs(UnmanagedType.LPWStr)] string lpUpgradeCode,
			uint dwReserved, 
			uint iProductIndex,
			[MarshalAs(UnmanagedType.LPWStr)] StringBuilder lpProductBuf);

		/// <summary>
		/// pcchValueBuf holds the buffer size in characters on entry and the value length on
		/// return.
		/// </summary>
		[DllImport("msi.dll", CharSet = CharSet.Unicode)]
		public static extern uint MsiGetProductInfoW(
			[MarshalAs(UnmanagedType.LPWStr)] string szProduct,
			[MarshalAs(UnmanagedType.LPWStr)] string szAttribute,
			[MarshalAs(UnmanagedType.LPWStr)] StringBuilder lpValueBuf,
			ref uint pcchValueBuf);

		/// <summary>
		/// Returns the INSTALLSTATE of the feature in the installed product.
		/// </summary>
		[DllImport("msi.dll", CharSet = CharSet.Unicode)]
		public static extern int MsiQueryFeatureStateW(
			[MarshalAs(UnmanagedType.LPWStr)] string szProduct,
			[MarshalAs(UnmanagedType.LPWStr)] string szFeature);

		[DllImport("Msi")]
		public static extern uint MsiRecordGetFieldCount(IntPtr hRecord);

		/// <summary>
		/// Returns MSI_NULL_INTEGER (0x80000000) for a null or non-integer field.
		/// </summary>
		[DllImport("Msi", SetLastError = true)]
		public static extern int MsiRecordGetInteger(IntPtr hRecord, uint iField);

		/// <summary>
		/// On entry pcchResultBuf is the buffer size; on ERROR_MORE_DATA it holds the needed length
		/// without the terminator.
		/// </summary>
		[DllImport("Msi", CharSet = CharSet.Unicode)]
		public static extern int MsiFormatRecord(IntPtr hInstall, IntPtr hRecord, StringBuilder szResultBuf, ref uint pcchResultBuf);

		#region Version helpers

		/// <summary>
		/// The OSVERSIONINFOEX structure contains operating system version information. The information includes major and minor version numbers, a build number, a platform identifier, and information about product suites and the latest Service Pack installed on the system.
		/// 
		/// https://msdn.microsoft.com/en-us/library/windows/desktop/ms724833.aspx
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct OSVERSIONINFOEXW
		{
			/// <summary>
			/// Must hold the struct size before the call, or VerifyVersionInfoW rejects the struct.
			/// </summary>
			public int dwOSVersionInfoSize;
			public int dwMajorVersion;
			public int dwMinorVersion;
			public int dwBuildNumber;
			public int dwPlatformId;
			/// <summary>
			/// A fixed 128-character inline buffer matching the native layout; changing its size
			/// shifts every field after it.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
			public String szCSDVersion;
			public UInt16 wServicePackMajor;
			public UInt16 wServicePackMinor;
			public UInt16 wSuiteMask;
			/// <summary>
			/// Each of these is one byte in the native struct, so a wider type would break the
			/// layout.
			/// </summary>
			public byte wProductType;
			public byte wReserved;
		}

		private const byte VER_EQUAL = 1;
		private const byte VER_GREATER = 2;
		private const byte VER_GREATER_EQUAL = 3;
		private const byte VER_LESS = 4;
		private const byte VER_LESS_EQUAL = 5;
		private const byte VER_AND = 6;
		private const byte VER_OR = 7;
		private const byte VER_CONDITION_MASK = 7;
		/// <summary>
		/// Each field's condition takes 3 bits of the 64-bit condition mask.
		/// </summary>
		private const byte VER_NUM_BITS_PER_CONDITION_MASK = 3;

		private const UInt32 VER_MINORVERSION = 0x00000001;
		private const UInt32 VER_MAJORVERSION = 0x00000002;
		private const UInt32 VER_BUILDNUMBER = 0x00000004;
		private const UInt32 VER_PLATFORMID = 0x00000008;
		private const UInt32 VER_SERVICEPACKMINOR = 0x00000010;
		private const UInt32 VER_SERVICEPACKMAJOR = 0x00000020;
		private const UInt32 VER_SUITENAME = 0x00000040;
		private const UInt32 VER_PRODUCT_TYPE = 0x00000080;

		// dwPlatformId
		private const UInt32 VER_PLATFORM_WIN32s = 0;
		private const UInt32 VER_PLATFORM_WIN32_WINDOWS = 1;
		private const UInt32 VER_PLATFORM_WIN32_NT = 2;
		private const UInt32 VER_PLATFORM_WIN32_CE = 3;

		// suite masks
		private const UInt32 VER_SUITE_SMALLBUSINESS = 1;
		private const UInt32 VER_SUITE_ENTERPRISE = 2;
		private const UInt32 VER_SUITE_BACKOFFICE = 4;
		private const UInt32 VER_SUITE_TERMINAL = 16;
		private const UInt32 VER_SUITE_SMALLBUSINESS_RESTRICTED = 32;
		private const UInt32 VER_SUITE_EMBEDDEDNT = 64;
		private const UInt32 VER_SUITE_DATACENTER = 128;
		private const UInt32 VER_SUITE_SINGLEUSERTS = 256;
		private const UInt32 VER_SUITE_PERSONAL = 512;
		private const UInt32 VER_SUITE_BLADE = 1024;

		private const byte VER_NT_DOMAIN_CONTROLLER = 2;
		private const byte VER_NT_SERVER = 3;
		private const byte VER_NT_WORKSTATION = 1;

		// https://msdn.microsoft.com/en-us/library/windows/desktop/dn481241.aspx
		private const UInt16 _WIN32_WINNT_NT4 = 0x0400;
		/// <summary>
		/// The high byte is the major version and the low byte the minor; e.g. 0x0601 means 6.1,
		/// Windows 7.
		/// </summary>
		private const UInt16 _WIN32_WINNT_WIN2K = 0x0500;
		private const UInt16 _WIN32_WINNT_WINXP = 0x0501;
		private const UInt16 _WIN32_WINNT_WS03 = 0x0502;
		private const UInt16 _WIN32_WINNT_WIN6 = 0x0600;
		private const UInt16 _WIN32_WINNT_VISTA = 0x0600;
		private const UInt16 _WIN32_WINNT_WS08 = 0x0600;
		private const UInt16 _WIN32_WINNT_LONGHORN = 0x0600;
		private const UInt16 _WIN32_WINNT_WIN7 = 0x0601;
		private const UInt16 _WIN32_WINNT_WIN8 = 0x0602;
		private const UInt16 _WIN32_WINNT_WINBLUE = 0x0603;
		private const UInt16 _WIN32_WINNT_WINTHRESHOLD = 0x0A00;
		private const UInt16 _WIN32_WINNT_WIN10 = 0x0A00;

		private const bool FALSE = false;

		/// <summary>
		/// Example: LOBYTE(0x0603) is 3 and HIBYTE(0x0603) is 6.
		/// </summary>
		private static byte LOBYTE(UInt16 w)
		{
			return (byte)(w & 0xFF);
		}

		private static byte HIBYTE(UInt16 w)
		{
			return (byte)((w >> 8) & 0xFF);
		}

		/// <summary>
		/// True when the OS is at least the given major.minor and service pack. Without a manifest
		/// entry declaring support for newer Windows, the OS reports 6.2, so checks above that
		/// return false.
		/// </summary>
		public static bool IsWindowsVersionOrGreater(UInt16 wMajorVersion, UInt16 wMinorVersion, UInt16 wServicePackMajor)
		{
			OSVERSIONINFOEXW osvi = new OSVERSIONINFOEXW();
			osvi.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEXW));

			// Each nested call adds one field's condition, and all three use greater-or-equal.
			UInt64 dwlConditionMask =
				VerSetConditionMask(
					VerSetConditionMask(
						VerSetConditionMask(
							0, VER_MAJORVERSION, VER_GREATER_EQUAL), 
							VER_MINORVERSION, VER_GREATER_EQUAL), 
					VER_SERVICEPACKMAJOR, VER_GREATER_EQUAL);
			osvi.dwMajorVersion = wMajorVersion;
			osvi.dwMinorVersion = wMinorVersion;
			osvi.wServicePackMajor = wServicePackMajor;

			return VerifyVersionInfoW(ref osvi, (VER_MAJORVERSION | VER_MINORVERSION | VER_SERVICEPACKMAJOR), dwlConditionMask) != FALSE;
		}

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
		private static extern bool VerifyVersionInfoW([In] ref OSVERSIONINFOEXW lpVersionInformation, uint dwTypeMask, ulong dwlConditionMask);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
		private static extern UInt64 VerSetConditionMask(UInt64 ConditionMask, UInt32 TypeMask, byte Condition);

		public static bool IsWindowsXPOrGreater()
		{
			return IsWindowsVersionOrGreater(HIBYTE(_WIN32_WINNT_WINXP), LOBYTE(_WIN32_WINNT_WINXP), 0);
		}

		public static bool IsWindowsXPSP1OrGreater()
		{
			return IsWindowsVersionOrGreater(HIBYTE(_WIN32_WINNT_WINXP), LOBYTE(_WIN32_WINNT_WINXP), 1);
		}

		public static bool IsWindowsXPSP2OrGreater()
		{
			return IsWindowsVersionOrGreater(HIBYTE(_WIN32_WINNT_WINXP), LOBYTE(_WIN32_WINNT_WINXP), 2);
		}

		public static bool IsWindowsXPSP3OrGreater()
		{
			return IsWindowsVersionOrGreater(HIBYTE(_WIN32_WINNT_WINXP), LOBYTE(_WIN32_WINNT_WINXP), 3);
		}

		public static bool IsWindowsVistaOrGreater()
		{
			return IsWindowsVersionOrGreater(HIBYTE(_WIN32_WINNT_VISTA), LOBYTE(_WIN32_WINNT_VISTA), 0);
		}

		public static bool IsWindowsVistaSP1OrGreater()
		{
			return IsWindowsVersionOrGreater(HIBYTE(_WIN32_WINNT_VISTA), LOBYTE(_WIN32_WINNT_VISTA), 1);
		}

		public static bool IsWindowsVistaSP2OrGreater()
		{
			return IsWindowsVersionOrGreater(HIBYTE(_WIN32_WINNT_VISTA), LOBYTE(_WIN32_WINNT_VISTA), 2);
		}

		public static bool IsWindows7OrGreater()
		{
			return IsWindowsVersionOrGreater(HIBYTE(_WIN32_WINNT_WIN7), LOBYTE(_WIN32_WINNT_WIN7), 0);
		}

		public static bool IsWindows7SP1OrGreater()
		{
			return IsWindowsVersionOrGreater(HIBYTE(_WIN32_WINNT_WIN7), LOBYTE(_WIN32_WINNT_WIN7), 1);
		}

		public static bool IsWindows8OrGreater()
		{
			return IsWindowsVersionOrGreater(HIBYTE(_WIN32_WINNT_WIN8), LOBYTE(_WIN32_WINNT_WIN8), 0);
		}

		public static bool IsWindows8Point1OrGreater()
		{
			return IsWindowsVersionOrGreater(HIBYTE(_WIN32_WINNT_WINBLUE), LOBYTE(_WIN32_WINNT_WINBLUE), 0);
		}

		/// <summary>
		/// Threshold and Windows 10 share 0x0A00, so these two checks always agree.
		/// </summary>
		public static bool IsWindowsThresholdOrGreater()
		{
			return IsWindowsVersionOrGreater(HIBYTE(_WIN32_WINNT_WINTHRESHOLD), LOBYTE(_WIN32_WINNT_WINTHRESHOLD), 0);
		}

		public static bool IsWindows10OrGreater()
		{
			return IsWindowsVersionOrGreater(HIBYTE(_WIN32_WINNT_WIN10), LOBYTE(_WIN32_WINNT_WIN10), 0);
		}

		/// <summary>
		/// Tests for a workstation product type and inverts the result, so domain controllers also
		/// count as servers.
		/// </summary>
		public static bool IsWindowsServer()
		{
			OSVERSIONINFOEXW osvi = new OSVERSIONINFOEXW();
			osvi.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEXW));
			osvi.wProductType = VER_NT_WORKSTATION;

			// Only the product type is compared; the version fields in osvi play no part.
			UInt64 dwlConditionMask = VerSetConditionMask(0, VER_PRODUCT_TYPE, VER_EQUAL);

			return VerifyVersionInfoW(ref osvi, VER_PRODUCT_TYPE, dwlConditionMask) == FALSE;
		}
		#endregion
	}
}
