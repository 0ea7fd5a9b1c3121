using System;
using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
	// Synthesises one data column the instrument does not return (forced values, indexes), one value per Generate().
	[Serializable]
	public abstract class ChannelDataGenerator
	{
		// The sample index from which a step bias gives its peak.
		public delegate int IndexQuery();

		private static readonly ValidityQualifier normalState = new ValidValidityQualifier();

		private readonly DatumDescriptor datumDscr;

		protected ChannelDataGenerator(DatumDescriptor datumDscr)
		{
			if (datumDscr == null)
			{
				throw new ArgumentNullException("datumDscr");
			}
			this.datumDscr = datumDscr;
		}

		public DatumDescriptor DatumDscr
		{
			get { return this.datumDscr; }
		}

		protected ValidityQualifier NormalState
		{
			get { return normalState; }
		}

		public abstract IQualifiedDouble Generate();
	}
}
