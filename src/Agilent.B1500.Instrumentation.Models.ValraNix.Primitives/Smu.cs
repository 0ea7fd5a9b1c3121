/*
 * Common base for SMU channel units. Subclasses supply traits, descriptors and monitor-data
 * decoders, and the parameterless decoder factories here name the datum after the descriptor for
 * unit number 0.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.License;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	public abstract class Smu : ChannelUnit, ISmu
	{
		protected Smu()
		{
			boundVsRange = null;
		}

		protected Smu(Channel channel, string revision) : base(channel, revision)
		{
			boundVsRange = null;
		}

		/// <summary>
		/// Stores the voltage range the traits choose for this ranging and maximum; if the traits
		/// reject them with ArgumentException, the bound is cleared instead of the error being
		/// passed on.
		/// </summary>
		public void ConfineVsRange(SmuVsRanging ranging, double maximum)
		{
			try
			{
				boundVsRange = Traits.GetVsRange(ranging, maximum);
			}
			catch (System.ArgumentException)
			{
				boundVsRange = null;
			}
		}
		
		public SmuMonitorDataDecoder CreateImDataDecoder()
		{
			// Takes the datum name from CreateDescriptor(0).IName; on a GnduSmu the overload
			// called here throws.
			return CreateImDataDecoder(new DatumDescriptor(CreateDescriptor(0).IName));
		}
		
		public SmuMonitorDataDecoder CreateVmDataDecoder()
		{
			return CreateVmDataDecoder(new DatumDescriptor(CreateDescriptor(0).VName));
		}

		public abstract SmuTraits Traits
		{
			get;
		}
		
		public abstract SmuMonitorDataDecoder CreateImDataDecoder(DatumDescriptor datumDscr);
		
		public abstract SmuMonitorDataDecoder CreateVmDataDecoder(DatumDescriptor datumDscr);

		public abstract SmuDescriptor CreateDescriptor(int number);

		private SmuVsRange boundVsRange;
	}
}
