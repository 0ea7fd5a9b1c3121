namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// "Agilent Technologies,4155C,MY12345678,4.2.0.0"
	public class IdnQR
	{
		public enum Fields
		{
			Manufacturer,
			Model,
			SerialNumber,
			Rom
		}

		private readonly string rom;

		private IdnQR(string rom)
		{
			this.rom = rom;
		}

		public string Rom
		{
			get { return this.rom; }
		}

		// Fields missing or null (an empty reply) give null.
		public static IdnQR Parse(string[] csv)
		{
			int index = (int)Fields.Rom;
			return new IdnQR(csv != null && index < csv.Length && csv[index] != null ? csv[index].Trim() : null);
		}
	}
}
