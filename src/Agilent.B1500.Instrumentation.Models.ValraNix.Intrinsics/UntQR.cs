namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// One slot of the UNT? reply: "MODEL,REV", "0,0" (or "0") for an empty slot.
	public class UntQR
	{
		private readonly string model;
		private readonly string revision;

		private UntQR(string model, string revision)
		{
			this.model = model;
			this.revision = revision;
		}

		public string Model
		{
			get { return this.model; }
		}

		// null when the slot entry has no comma.
		public string Revision
		{
			get { return this.revision; }
		}

		public static UntQR[] Parse(string[] slots)
		{
			UntQR[] result = new UntQR[slots.Length];
			for (int i = 0; i < slots.Length; i++)
			{
				string slot = slots[i].Trim();
				int comma = slot.IndexOf(',');
				result[i] = comma < 0
					? new UntQR(slot, null)
					: new UntQR(slot.Substring(0, comma).Trim(), slot.Substring(comma + 1).Trim());
			}
			return result;
		}

		public static string[] ComposeResponse(UntQR[] slots)
		{
			string[] result = new string[slots.Length];
			for (int i = 0; i < slots.Length; i++)
			{
				result[i] = slots[i].revision == null ? slots[i].model : slots[i].model + "," + slots[i].revision;
			}
			return result;
		}
	}
}
