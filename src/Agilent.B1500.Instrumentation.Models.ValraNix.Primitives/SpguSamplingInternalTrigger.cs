/*
 * An internal trigger whose Trigger does nothing, so a call to it sends no trigger.
 */
using Agilent.B1500.DataModels;
using Service = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	public class SpguSamplingInternalTrigger : SpguInternalTrigger
	{
		public SpguSamplingInternalTrigger(ISetupContext context) : base(context) {}

		public override void Trigger() { }
	}
}
