// Stand-in for the outside licensing library, which can't be had. It always refuses: it only
// counts evaluation days and grants nothing. The dates are kept per user and product under
// HKEY_CURRENT_USER\Software\ObriRex\Components\Navigator\<product id> (emulated under Mono);
// a record that can't be read or written counts as expired, never as a new trial.
using System;
using System.Globalization;
using Microsoft.Win32;

namespace ObriRex.Navigator
{
	/// <summary>
	/// Records the first and the last use date of an evaluated product for the current user.
	/// </summary>
	internal class EvaluationMonitor
	{
		private const string REGKEY = "Software\\ObriRex\\Components\\Navigator";
		private const string FIRST_USE = "FirstUseDate";
		private const string LAST_USE = "LastUseDate";

		private DateTime m_oFirstUseDate;
		private DateTime m_oLastUseDate;

		/// <summary>
		/// Reads the record of the product, starts it today when there is none, and moves the last
		/// use date forward to now. Neither date is ever moved back.
		/// </summary>
		public EvaluationMonitor(string sProductId)
		{
			DateTime oNow = DateTime.Now;
			// Until the record is read and kept, the evaluation counts as expired.
			m_oFirstUseDate = DateTime.MinValue;
			m_oLastUseDate = oNow;
			try
			{
				using(RegistryKey oKey = Registry.CurrentUser.CreateSubKey(REGKEY + "\\" + sProductId))
				{
					object oFirst = oKey.GetValue(FIRST_USE);
					object oLast = oKey.GetValue(LAST_USE);
					if(oFirst == null && oLast == null)
					{
						// No record yet: the trial starts now.
						oKey.SetValue(FIRST_USE, oNow.Ticks.ToString(CultureInfo.InvariantCulture));
						oKey.SetValue(LAST_USE, oNow.Ticks.ToString(CultureInfo.InvariantCulture));
						m_oFirstUseDate = oNow;
						return;
					}

					long nFirst;
					long nLast;
					// A missing half, a value that is not a date, or a first use after the last
					// use is a damaged record; it stays as it is and counts as expired.
					if(!(oFirst is string) || !(oLast is string)
						|| !long.TryParse((string)oFirst, NumberStyles.Integer, CultureInfo.InvariantCulture, out nFirst)
						|| !long.TryParse((string)oLast, NumberStyles.Integer, CultureInfo.InvariantCulture, out nLast)
						|| nFirst > nLast)
						return;

					DateTime oLastUse = new DateTime(nLast);
					if(oNow > oLastUse)
					{
						oKey.SetValue(LAST_USE, oNow.Ticks.ToString(CultureInfo.InvariantCulture));
						oLastUse = oNow;
					}
					m_oFirstUseDate = new DateTime(nFirst);
					m_oLastUseDate = oLastUse;
				}
			}
			catch(Exception)
			{
				// The record could not be read or written, or holds ticks out of the date range:
				// expired.
				m_oFirstUseDate = DateTime.MinValue;
				m_oLastUseDate = oNow;
			}
		}

		/// <summary>
		/// Date of the first use ever; DateTime.MinValue (expired) when the record is unusable.
		/// </summary>
		public DateTime FirstUseDate
		{
			get { return m_oFirstUseDate; }
		}

		/// <summary>
		/// Latest date the product was used, never earlier than now.
		/// </summary>
		public DateTime LastUseDate
		{
			get { return m_oLastUseDate; }
		}
	}
}
