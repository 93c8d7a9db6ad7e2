// Stand-in for the outside licensing library, which can't be had. It always refuses: it grants
// nothing and touches no licence state; StartThread only starts a background thread that ends.
using System;
using System.Threading;

namespace ObriRex.Navigator
{
	/// <summary>
	/// Evaluation-time worker started once per process during the evaluation period.
	/// </summary>
	internal class LF
	{
		/// <summary>
		/// Initializes a new instance of the LF class.
		/// </summary>
		public LF()
		{
		}

		/// <summary>
		/// Starts the worker on a background thread and returns at once.
		/// </summary>
		public void StartThread()
		{
			Thread oThread = new Thread(new ThreadStart(Run));
			// A background thread never keeps the process alive.
			oThread.IsBackground = true;
			oThread.Start();
		}

		/// <summary>
		/// The outside library's evaluation work can't be had, so the stand-in's thread ends at once.
		/// </summary>
		private void Run()
		{
		}
	}
}
