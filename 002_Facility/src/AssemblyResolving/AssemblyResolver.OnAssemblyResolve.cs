/*
 * Answers an assembly-resolve request from a cache keyed by GetShortAssemblyName of the requested
 * name. Failing that, it loads that name plus .dll from this assembly's folder and caches the
 * result. With no such file it returns null.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace AssemblyResolving
{
	internal partial class AssemblyResolver
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
		{
			string shortName = GetShortAssemblyName(args.Name);
			Assembly assembly = (Assembly)assemblyCache[shortName];
			if (assembly == null)
			{
				string path = Path.Combine(Path.GetDirectoryName(typeof(AssemblyResolver).Assembly.Location), shortName + ".dll");
				if (File.Exists(path))
				{
					assembly = Assembly.LoadFrom(path);
					assemblyCache[shortName] = assembly;
				}
			}
			return assembly;
		}
	}
}
