/*
 * Attaches OnAssemblyResolve to the current AppDomain's AssemblyResolve event at most once,
 * guarded by the static registered flag, and cuts assembly display names down to their simple
 * name.
 */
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
				AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetShortAssemblyName(string assemblyName)
		{
			string shortName = assemblyName.Trim();
			int commaIndex = shortName.IndexOf(',');
			if (commaIndex >= 0)
			{
				shortName = shortName.Substring(0, commaIndex);
			}
			return shortName;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public AssemblyResolver()
		{
		}

		private static Hashtable assemblyCache = new Hashtable();

		private static bool registered = false;
	}
}
