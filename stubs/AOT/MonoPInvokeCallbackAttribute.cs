// Stand-in for AOT.MonoPInvokeCallbackAttribute (Unity's Mono/IL2CPP AOT support), not the real thing: marks a
// static method that native code calls back through a delegate of the given type; .NET needs no such mark, so it
// only records the delegate type.
using System;

namespace AOT
{
	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute
	{
		/// <summary>The delegate type native code calls the method through.</summary>
		readonly Type delegateType;

		public MonoPInvokeCallbackAttribute(Type type) { delegateType = type; }
	}
}
