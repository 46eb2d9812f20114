/*
 * Finds protocols by scanning this assembly's types for ProtocolAttribute, either listing their
 * names or creating an instance of the first type whose name matches.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Miretra.ProtocolTester.Protocols;

namespace Miretra.ProtocolTester
{
	static class ProtocolFactory
	{
		public static List<string> GetProtocols()
		{
			List<string> names = new List<string>();
			Assembly asm = Assembly.GetExecutingAssembly();
			ProtocolAttribute attr;

			foreach (Type type in asm.GetTypes())
			{
				// With inherit set to true, a subclass of a marked type also carries the
				// attribute, so its name can appear more than once.
				foreach (object a in type.GetCustomAttributes(typeof(ProtocolAttribute), true))
				{
					attr = (ProtocolAttribute)a;
					names.Add(attr.Name);
				}
			}
			return names;
		}

		public static IProtocol CreateProtocol(string name)
		{
			Assembly asm = Assembly.GetExecutingAssembly();
			ProtocolAttribute attr;

			foreach (Type type in asm.GetTypes())
			{
				foreach (object a in type.GetCustomAttributes(typeof(ProtocolAttribute), true))
				{
					attr = (ProtocolAttribute)a;
					if (attr.Name == name)
						return (IProtocol)Activator.CreateInstance(type);
				}
			}
			// Null means no type has that name, so callers must check the result.
			return null;
		}
	}
}
