/*
 * Setup for a pulse generator's channel port. It holds the SpguDescriptor that identifies the unit
 * and hands it to the ChannelUnitPortSetup base through GetResDscr. The default constructor uses a
 * null context and a virtual descriptor, and every other path requires a non-null descriptor.
 * SetUp writes no settings; it only checks the legacy device license.
 */
using ISpguDescriptor = Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface.ISpguDescriptor;
using SpguDescriptor = Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface.SpguDescriptor;
using FunctionNotLicensedException = Agilent.B1500.License.ServiceInterface.FunctionNotLicensedException;
using Agilent.B1500.License;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
    {
    /// <summary>Concrete setup class of SpguPort.
    /// </summary>
    public class SpguPortSetup : ChannelUnitPortSetup, ISpguPortSetup
    {
        #region Instance Constructors/Destructor
        public SpguPortSetup() :
            this(
            new NullSetupContext(),
            SpguDescriptor.CreateVirtual(0))
        {}

        public SpguPortSetup(ISetupContext context, SpguDescriptor spguDscr) :
            base(context)
        {
            Verify.NotNull(spguDscr);

            this.spguDscr = spguDscr;
        }

        /// <summary>Cloning constructor. 
        /// </summary>
        /// <param name="x"></param>
        protected SpguPortSetup(SpguPortSetup x) : 
			base(x)
		{
            // The copy takes its descriptor from the descriptor's own Clone instead of reusing the
            // original reference.
            spguDscr = x.spguDscr.Clone();
        }

        #endregion Instance Constructors/Destructor


        #region Property

        IResourceDescriptor 
        ISpguPortSetup.SpguDscr 
        { 
            get { return SpguDscr; } 
        } 

        public virtual SpguDescriptor SpguDscr
        {
            get { return spguDscr; }
            // Null is rejected by Verify.NotNull before the value is stored.
            set { SetSpguDscr(Verify.NotNull(value)); }
        }

        #endregion Property


        #region Method

        public override object Clone()
        {
            return new SpguPortSetup(this);
        }

        public override void SetUp()
        {
            try
            {
                // Claiming the feature and releasing it at once acts as a license check: an
                // unlicensed feature throws before SetUp returns.
                using (Feature.Claim(
                    LicenseServiceProvider.
                    CreateFeatureDescriptor("legacyDeviceSupport")))
                {}
            }
            catch(FunctionNotLicensedException e)
            {
                // Relabels the exception with a display name for the function, then rethrows it
                // with throw; so the original stack trace is kept.
                e.Function = "415xB/C PGU Support";
                throw;
            }		
        }

        protected override
        ResourceDescriptor
        GetResDscr()
        {
            return spguDscr;
        }

        #endregion Method

        private
        void
        SetSpguDscr(SpguDescriptor value)
        {
            spguDscr = value;
        }

        private SpguDescriptor spguDscr;
    }
}
