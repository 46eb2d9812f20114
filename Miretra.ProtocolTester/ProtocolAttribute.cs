/*
 * Labels a class with a protocol name, fixed at construction and read-only afterwards.
 */
using System;

namespace Miretra.ProtocolTester
{
	public class ProtocolAttribute : Attribute
	{
		private string name;
		public string Name
		{
			get { return name; }
		}

		public ProtocolAttribute(string name)
		{
			this.name = name;
		}
	}
}
