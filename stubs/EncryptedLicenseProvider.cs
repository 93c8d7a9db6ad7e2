// Stand-in for the outside licensing library, which can't be had. It always refuses: GetLicense
// never grants a licence, there is no key and nothing here can make a licence check pass.
using System;
using System.ComponentModel;

namespace ObriRex.Navigator
{
	/// <summary>
	/// Licence provider named by the Navigator's LicenseProviderAttribute; this stand-in grants
	/// no licence.
	/// </summary>
	internal class EncryptedLicenseProvider : LicenseProvider
	{
		/// <summary>
		/// Licence parameters given by SetParameters; they are only kept.
		/// </summary>
		internal static string m_sParameters = null;

		/// <summary>
		/// Keeps the licence parameters (public key and signatures as XML).
		/// </summary>
		public static void SetParameters(string sParameters)
		{
			m_sParameters = sParameters;
		}

		/// <summary>
		/// Always refuses: returns null, so LicenseManager finds no valid licence.
		/// </summary>
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			return null;
		}

		/// <summary>
		/// True when both arrays are null, or both have the same length and the same bytes.
		/// </summary>
		public static bool ArrayEqual(byte[] aFirst, byte[] aSecond)
		{
			if(aFirst == aSecond)
				return true;
			if(aFirst == null || aSecond == null)
				return false;
			if(aFirst.Length != aSecond.Length)
				return false;
			for(int nIndex = 0; nIndex < aFirst.Length; nIndex++)
			{
				if(aFirst[nIndex] != aSecond[nIndex])
					return false;
			}
			return true;
		}
	}
}
