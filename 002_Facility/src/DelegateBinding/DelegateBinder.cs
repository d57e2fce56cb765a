/*
 * Fills each public field of a type, picked by row number, with a delegate to a method resolved
 * from the manifest module that the static constructor caches.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace DelegateBinding
{
	internal class DelegateBinder
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		static DelegateBinder()
		{
			Initialization.InitTrigger.EnsureInitialized();
			DelegateBinder.module = typeof(DelegateBinder).Assembly.ManifestModule;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DelegateBinder()
		{
			Initialization.InitTrigger.EnsureInitialized();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void BindDelegateFields(int typemdt)
		{
			// 33554432 is 0x02000000, so typemdt 5 resolves token 0x02000005.
			Type type = module.ResolveType(33554432 + typemdt);
			foreach (var fieldInfo in type.GetFields())
			{
                // Adding 100663296 (0x06000000) to field token 0x04000005 gives 0x0A000005, so
                // each field is paired with a method token of the same row number.
                MethodInfo info = (MethodInfo)module.ResolveMethod(fieldInfo.MetadataToken + 100663296);
                fieldInfo.SetValue(null, Delegate.CreateDelegate(type, info));
			}
		}

		internal static Module module;

		internal delegate void ObjectAction(object o);
	}
}
