// Stand-in for the outside licensing library, which can't be had. It always refuses: the install
// dialog takes no key and returns no licence, whatever is entered.
using System;
using System.ComponentModel;

namespace ObriRex.Navigator
{
	/// <summary>
	/// Design-time licence install dialog; this stand-in can produce no licence.
	/// </summary>
	internal class LicenseInstallForm
	{
		/// <summary>
		/// Initializes a new instance of the LicenseInstallForm class.
		/// </summary>
		public LicenseInstallForm()
		{
		}

		/// <summary>
		/// Always returns null: no licence can be installed.
		/// </summary>
		public License ShowDialog(string sProductName, Type oLicensedType)
		{
			return null;
		}
	}
}
