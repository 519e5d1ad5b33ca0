using System;

namespace Licensing
{
	partial class LicenseProxy
	{
		/// <summary>
		/// Throws the exception whose type name starts the name of the licence exception.
		/// </summary>
		private static void TriggerException()
		{
			throw new NotImplementedException();
		}
	}
}
