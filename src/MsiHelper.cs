using System;
using System.Text;

namespace GuiInstaller
{
	public static class MsiHelper
	{
		private const string INSTALLPROPERTY_VERSIONSTRING = "VersionString";

		// The feature state of a feature that is installed on the local machine.
		private const int INSTALLSTATE_LOCAL = 3;

		// This is the max length of a product guid that we need to allocate space for.
		private const int GUID_LENGTH = 39;

		// This is the max length of a version string, it should never surpass this limit but we are allocate this much room nonetheless.
		private const int VERSION_LENGTH = 32;

		/// <summary>
		/// Looks up only the first product (index 0) related to the upgrade code. Any non-success
		/// result, including none installed, gives false with Guid.Empty.
		/// </summary>
		public static bool TryGetProductCode(Guid upgradeCode, out Guid productCode)
		{
			var productCodeBuilder = new StringBuilder(GUID_LENGTH);
			// The "B" format wraps the guid in braces, which is the form MSI takes for product and
			// upgrade codes.
			uint errorCode = NativeMethods.MsiEnumRelatedProductsW(upgradeCode.ToString("B"), 0x0, 0, productCodeBuilder);
			if (errorCode == (uint)NativeMethods.ERRORCODE.ERROR_SUCCESS)
			{
				return Guid.TryParse(productCodeBuilder.ToString(), out productCode);
			}
			else
			{
				productCode = Guid.Empty;
				return false;
			}
		}

		/// <summary>
		/// The VersionString value must parse as a Version, so the Version constructor throws when
		/// it is empty or malformed.
		/// </summary>
		public static Version GetProductVersion(Guid productCode)
		{
			StringBuilder sbVersion = new StringBuilder(VERSION_LENGTH);
			uint cchVersion = VERSION_LENGTH;
			NativeMethods.MsiGetProductInfoW(productCode.ToString("B"), INSTALLPROPERTY_VERSIONSTRING, sbVersion, ref cchVersion);

			return new Version(sbVersion.ToString());
		}

		public static bool IsFeatureInstalled(Guid productCode, string feature)
		{
			return NativeMethods.MsiQueryFeatureStateW(productCode.ToString("B"), feature) == INSTALLSTATE_LOCAL;
		}
	}
}
