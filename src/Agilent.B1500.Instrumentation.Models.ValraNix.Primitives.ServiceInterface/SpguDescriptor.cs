using System;
using System.Globalization;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface
{
	public interface ISpguDescriptor : IResourceDescriptor
	{
		ISpguQualifier Qualifier { get; }
	}

	public interface ISpguDescriptorSet
	{
		int Count { get; }
	}

	// A PGU: name "PGUn", voltage datum name "VPn" (the 4155C/4156C default).
	public class SpguDescriptor : ResourceDescriptor, ISpguDescriptor
	{
		private readonly string name;
		private readonly string vName;
		private readonly ISpguQualifier qualifier;

		private SpguDescriptor(int number, ISpguQualifier qualifier)
		{
			string suffix = number > 0 ? number.ToString(CultureInfo.InvariantCulture) : string.Empty;
			this.name = "PGU" + suffix;
			this.vName = "VP" + suffix;
			this.qualifier = qualifier;
		}

		public string VName
		{
			get { return this.vName; }
		}

		public ISpguQualifier Qualifier
		{
			get { return this.qualifier; }
		}

		public static SpguDescriptor CreateHv(int number)
		{
			return new SpguDescriptor(number, new HvSpguQualifier());
		}

		public static SpguDescriptor CreateVirtual()
		{
			return CreateVirtual(0);
		}

		public static SpguDescriptor CreateVirtual(int number)
		{
			return new SpguDescriptor(number, new VirtualSpguQualifier());
		}

		// "PGUn" names the virtual PGU n, equal to the mapped PGU n; anything else is an ArgumentException.
		public static SpguDescriptor Parse(string name)
		{
			int number = SmuDescriptor.ParseNumber(name, "PGU");
			if (number <= 0)
			{
				throw new ArgumentException("Not a PGU: " + name);
			}
			return CreateVirtual(number);
		}

		public SpguDescriptor Clone()
		{
			return (SpguDescriptor)this.MemberwiseClone();
		}

		public override string ToString()
		{
			return this.name;
		}
	}
}
