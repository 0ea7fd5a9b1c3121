/*
 * Factory that recognizes pulse generator descriptors and builds SpguPortSetup objects for them.
 * Test accepts only SpguDescriptor, Create returns null for any other descriptor, and the
 * protected overload lets a subclass return a derived setup.
 */
using ISpguDescriptor = Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface.ISpguDescriptor;
using SpguDescriptor = Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface.SpguDescriptor;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	public class SpguPortSetupProvider : ChannelUnitPortSetupProvider
	{
		public override bool
		Test(IResourceDescriptor dscr)
		{
			return dscr is SpguDescriptor;
		}

		public override
		ChannelUnitPortSetup
		Create(ISetupContext context, IResourceDescriptor resDscr)
		{
			var dscr = resDscr as SpguDescriptor;
			return dscr != null ? Create(context, dscr) : null;
		}

		protected virtual
		ChannelUnitPortSetup
		Create(ISetupContext context, SpguDescriptor spguDscr)
		{
			return new SpguPortSetup(context, spguDscr);
		}
	}
}
