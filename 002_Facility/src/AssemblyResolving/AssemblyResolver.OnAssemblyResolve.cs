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
			string text = GetShortAssemblyName(args.Name);
			Assembly assembly = (Assembly)assemblyCache[text];
			if (assembly == null)
			{
				string path = Path.Combine(Path.GetDirectoryName(typeof(AssemblyResolver).Assembly.Location), text + ".dll");
				if (File.Exists(path))
				{
					assembly = Assembly.LoadFrom(path);
					assemblyCache[text] = assembly;
				}
			}
			return assembly;
		}
	}
}
