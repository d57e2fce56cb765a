using System;
using System.Collections;
using System.Resources;
using System.Runtime.CompilerServices;

namespace AssemblyResolving
{
	internal partial class AssemblyResolver
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void RegisterResolver()
		{
			if (!registered)
			{
				registered = true;
				AppDomain currentDomain = AppDomain.CurrentDomain;
				currentDomain.AssemblyResolve += OnAssemblyResolve;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetShortAssemblyName(string text)
		{
			string text2 = text.Trim();
			int num = text2.IndexOf(',');
			if (num >= 0)
			{
				text2 = text2.Substring(0, num);
			}
			return text2;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public AssemblyResolver()
		{
		}

		private static Hashtable assemblyCache = new Hashtable();

		private static bool registered = false;
	}
}
