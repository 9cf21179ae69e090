using System;
using System.Reflection;

namespace BarrierFrame.Tests
{
	// Reaches the programs' own non-public members, so that tests run through the code as the programs join it.
	public static class Priv
	{
		const BindingFlags ALL = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

		public static Type Type(string assembly, string name)
		{
			return Assembly.Load(assembly).GetType(name, true);
		}

		public static object Invoke(Type type, object target, string method, params object[] args)
		{
			try
			{
				return type.GetMethod(method, ALL).Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}

		public static object Call(object target, string method, params object[] args)
		{
			return Invoke(target.GetType(), target, method, args);
		}

		public static object Get(object target, string field)
		{
			return target.GetType().GetField(field, ALL).GetValue(target);
		}
	}
}
