using System;
using System.Globalization;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface
{
	// An SMU-like unit: its name (SMUn, VSUn, VMUn, GNDU) and the 4155C/4156C default names of its
	// current and voltage data (In/Vn, ISn/VSn, IMn/VMn, IG/VG). Equal by name, whatever the qualifier,
	// so a parsed or virtual SMUn finds the mapped SMUn.
	public class SmuDescriptor : SpaSmuDescriptor
	{
		private readonly string name;
		private readonly string iName;
		private readonly string vName;

		private SmuDescriptor(string unit, string current, string voltage, int number, SmuQualifier qualifier)
			: base(qualifier)
		{
			string suffix = number > 0 ? number.ToString(CultureInfo.InvariantCulture) : string.Empty;
			this.name = unit + suffix;
			this.iName = current + suffix;
			this.vName = voltage + suffix;
		}

		public override string IName
		{
			get { return this.iName; }
		}

		public override string VName
		{
			get { return this.vName; }
		}

		public static SmuDescriptor CreateHp(int number)
		{
			return new SmuDescriptor("SMU", "I", "V", number, new HpSmuQualifier());
		}

		public static SmuDescriptor CreateMp(int number)
		{
			return new SmuDescriptor("SMU", "I", "V", number, new MpSmuQualifier());
		}

		public static SmuDescriptor CreateHr(int number)
		{
			return new SmuDescriptor("SMU", "I", "V", number, new HrSmuQualifier());
		}

		public static SmuDescriptor CreateVsu(int number)
		{
			return new SmuDescriptor("VSU", "IS", "VS", number, new VsuQualifier());
		}

		public static SmuDescriptor CreateVmu(int number)
		{
			return new SmuDescriptor("VMU", "IM", "VM", number, new VmuQualifier());
		}

		public static SmuDescriptor CreateGndu()
		{
			return new SmuDescriptor("GNDU", "IG", "VG", 0, new GnduQualifier());
		}

		public static SmuDescriptor CreateVirtual()
		{
			return CreateVirtual(0);
		}

		public static SmuDescriptor CreateVirtual(int number)
		{
			return new SmuDescriptor("SMU", "I", "V", number, new VirtualSmuQualifier());
		}

		// "SMUn" (a virtual SMU, equal to the mapped SMUn), "VSUn", "VMUn" or "GNDU"; else an ArgumentException.
		public static SmuDescriptor Parse(string name)
		{
			if (string.Equals(name, "GNDU", StringComparison.OrdinalIgnoreCase))
			{
				return CreateGndu();
			}
			if (ParseNumber(name, "SMU") > 0)
			{
				return CreateVirtual(ParseNumber(name, "SMU"));
			}
			if (ParseNumber(name, "VSU") > 0)
			{
				return CreateVsu(ParseNumber(name, "VSU"));
			}
			if (ParseNumber(name, "VMU") > 0)
			{
				return CreateVmu(ParseNumber(name, "VMU"));
			}
			throw new ArgumentException("Not an SMU: " + name);
		}

		// n of "<prefix>n" (case ignored), else 0.
		internal static int ParseNumber(string name, string prefix)
		{
			int number;
			if (name == null || !name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)
				|| !int.TryParse(name.Substring(prefix.Length), NumberStyles.None, CultureInfo.InvariantCulture, out number))
			{
				return 0;
			}
			return number;
		}

		public SmuDescriptor Clone()
		{
			return (SmuDescriptor)this.MemberwiseClone();
		}

		public override string ToString()
		{
			return this.name;
		}
	}
}
