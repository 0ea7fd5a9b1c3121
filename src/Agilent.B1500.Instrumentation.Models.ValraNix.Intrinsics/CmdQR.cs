using System.Globalization;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// "0" while the instrument takes SCPI (page control) commands, "1" in FLEX.
	public class CmdQR
	{
		public enum CommandSets
		{
			Scpi,
			Flex
		}

		private readonly CommandSets commandSet;

		private CmdQR(CommandSets commandSet)
		{
			this.commandSet = commandSet;
		}

		public CommandSets CommandSet
		{
			get { return this.commandSet; }
		}

		public static CmdQR Parse(string reply)
		{
			int mode = int.Parse(reply.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
			return new CmdQR(mode == 0 ? CommandSets.Scpi : CommandSets.Flex);
		}
	}
}
