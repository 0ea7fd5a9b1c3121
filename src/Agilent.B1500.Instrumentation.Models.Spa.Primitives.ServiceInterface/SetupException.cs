using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	// Base of every setup error of the Spa layer; callers catch it around parameter setters.
	public abstract class SetupException : Exception
	{
		protected SetupException(string message)
			: base(message)
		{
		}

		protected SetupException(string message, Exception inner)
			: base(message, inner)
		{
		}

		// "X" is not one of: A, B, C
		protected static string NotAmong(IDescriptor value, IDescriptorSet options)
		{
			string[] names = new string[options == null ? 0 : options.Count];
			for (int i = 0; i < names.Length; i++)
			{
				names[i] = options[i].ToString();
			}
			return string.Format("\"{0}\" is not one of: {1}", value, string.Join(", ", names));
		}
	}

	// An error the instrument reported (its :SYST:ERR? code and message).
	public class GenericSetupException : SetupException
	{
		private readonly int code;

		public GenericSetupException(int code, string message)
			: this(code, message, null)
		{
		}

		public GenericSetupException(int code, string message, Exception inner)
			: base(string.Format("Instrument error {0}: {1}", code, message), inner)
		{
			this.code = code;
		}

		public int Code
		{
			get { return this.code; }
		}
	}

	public class HighVoltageBiasRetentionException : SetupException
	{
		public HighVoltageBiasRetentionException(GenericSetupException inner)
			: base("A high-voltage bias cannot be retained: " + inner.Message, inner)
		{
		}
	}

	public class InvalidResourceDescriptorException : SetupException
	{
		public InvalidResourceDescriptorException(IResourceDescriptor resDscr)
			: base(string.Format("The resource \"{0}\" is not valid here.", resDscr))
		{
		}
	}

	public class OfflineOperationException : SetupException
	{
		public OfflineOperationException()
			: base("The operation needs an instrument; none is connected.")
		{
		}
	}

	public class DuplicateDataNameException : SetupException
	{
		public DuplicateDataNameException(string datumName)
			: base(string.Format("The data name \"{0}\" is used more than once.", datumName))
		{
		}
	}
}
