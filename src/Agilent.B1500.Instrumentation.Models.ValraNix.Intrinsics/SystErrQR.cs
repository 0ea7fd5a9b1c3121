using System.Globalization;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics
{
	// "code,message", e.g. "0,\"No error\"" or "-113,\"Undefined header\""; 0 means no error.
	public class SystErrQR
	{
		private readonly int code;
		private readonly string message;

		private SystErrQR(int code, string message)
		{
			this.code = code;
			this.message = message;
		}

		public int Code
		{
			get { return this.code; }
		}

		public string Message
		{
			get { return this.message; }
		}

		public static SystErrQR Parse(string[] csv)
		{
			int code = int.Parse(csv[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
			string message = string.Join(",", csv, 1, csv.Length - 1).Trim().Trim('"');
			return new SystErrQR(code, message);
		}
	}
}
