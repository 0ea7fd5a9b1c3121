using System;
using System.Globalization;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	public class OpcQR
	{
		private OpcQR()
		{
		}

		// The instrument answers "1" once every pending operation has completed.
		public static OpcQR Parse(string reply)
		{
			if (reply == null || int.Parse(reply.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture) != 1)
			{
				throw new FormatException("*OPC? reply: " + reply);
			}
			return new OpcQR();
		}
	}
}
