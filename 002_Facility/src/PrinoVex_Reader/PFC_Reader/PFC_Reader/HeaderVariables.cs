/*
 * Carries no data; its constructor only calls InitTrigger.EnsureInitialized.
 */
using System.Runtime.CompilerServices;
using TORTEZA.SysMessagingItems;

namespace PrinoVex.Recovery.PfcFileReader
{
    internal class HeaderVariables
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HeaderVariables()
		{
			Initialization.InitTrigger.EnsureInitialized();
		}
	}
}
