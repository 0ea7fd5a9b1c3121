/*
 * Represents a ground unit as an SMU with fixed traits, a fixed descriptor and the model name
 * GNDU, the same name GnduSmuCollection.Collect matches against.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using System;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	public class GnduSmu : Smu, IGnduSmu
	{
		/// <summary>
		/// One traits instance is shared by every GnduSmu.
		/// </summary>
		private static readonly GnduSmuTraits traits = new GnduSmuTraits();
	
		public GnduSmu()
		{
		}
		
		public GnduSmu(Channel ch, string revision) : base(ch, revision)
		{
		}
		
		public override SmuTraits Traits
		{
			get
			{
				return traits;
			}
		}
		
		/// <summary>
		/// Neither monitor decoder is available for this unit; the current and voltage requests
		/// throw different exception types.
		/// </summary>
		public override SmuMonitorDataDecoder CreateImDataDecoder(DatumDescriptor datumDscr)
		{
			throw new NotSupportedException();
		}
		
		public override SmuMonitorDataDecoder CreateVmDataDecoder(DatumDescriptor datumDscr)
		{
			throw new InvalidOperationException();
		}
		
		/// <summary>
		/// Ignores number, so every ground unit gets the same descriptor.
		/// </summary>
		public override SmuDescriptor CreateDescriptor(int number)
		{
			return SmuDescriptor.CreateGndu();
		}
		
		protected override string GetModel()
		{
			return "GNDU";
		}
	}
}
