/*
 * Provides an nsICancelable implementation whose Cancel call accepts any reason code and has no
 * effect.
 */
using System.Security;
using Gecko.Interop;
using Gecko.Net;

namespace Gecko
{
	/// <summary>
	/// Silences the CA1901 portability code-analysis warning reported for the aReason parameter.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Portability", "CA1901:PInvokeDeclarationsShouldBePortable", MessageId = "aReason")]
	public class Cancelable : nsICancelable
	{
		#region nsICancelable Members

		public void Cancel(int aReason)
		{
			// do nothing
		}

		#endregion
	}
	
}
