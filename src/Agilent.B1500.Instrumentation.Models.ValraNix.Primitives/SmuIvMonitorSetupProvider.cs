/*
 * Factory that creates an SmuIvMonitorSetup for any ValraNix SmuDescriptor. Test checks the
 * descriptor type. Create returns null for any other descriptor rather than throwing. The
 * protected virtual overload lets a subclass return a different monitor setup.
 */
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    public class SmuIvMonitorSetupProvider : ChannelUnitMonitorSetupProvider
    {
        /// <summary>
        /// Checks the same descriptor type that Create acts on, so a true result means Create will
        /// not return null.
        /// </summary>
        public override bool Test(IResourceDescriptor dscr) => dscr is Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface.SmuDescriptor;
        public override ChannelUnitMonitorSetup Create(ISetupContext context, IResourceDescriptor resDscr)
        {
            if (resDscr is Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface.SmuDescriptor smuDscr)
            {
                // Delegates to the overridable overload with the typed descriptor.
                return Create(context, smuDscr);
            }
            else return null;
        }

        // ----
        protected virtual ChannelUnitMonitorSetup Create(ISetupContext context, Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface.SmuDescriptor smuDscr) => new Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.SmuIvMonitorSetup(context, smuDscr);
    }
}
