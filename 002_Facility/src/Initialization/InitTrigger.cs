/*
 * Does no work itself: EnsureInitialized is empty, so a call only makes the runtime run the empty
 * static constructor first.
 */
using System.Runtime.CompilerServices;

namespace Initialization
{
	internal class InitTrigger
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		static InitTrigger()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public InitTrigger()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void EnsureInitialized()
		{
		}

		private static bool initialized;
	}
}
