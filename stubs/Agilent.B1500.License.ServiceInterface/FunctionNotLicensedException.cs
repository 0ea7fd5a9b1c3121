// Stand-in for the licence service: it always refuses, so this exception ends every claim.
using System;

namespace Agilent.B1500.License.ServiceInterface
{
	public class FunctionNotLicensedException : Exception
	{
		private string function;

		public FunctionNotLicensedException(string message)
			: base(message)
		{
		}

		// Set by the caller to the function it was about to run.
		public string Function
		{
			get { return this.function; }
			set { this.function = value; }
		}

		public override string Message
		{
			get { return this.function == null ? base.Message : base.Message + " Function: " + this.function; }
		}
	}
}
