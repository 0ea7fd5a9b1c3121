namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
    using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
    using Agilent.B1500.DataModels;

    /// <summary>
    /// Represents a Side Setting during Pulsed I Operations.
    /// </summary>
    public class SmuIPulseSetup : SmuPulseSetup, ISmuIPulseSetup
    {
        #region [Constructors]

        /// <summary>
        /// Stays null until Associate is called; the pulse-base getter and setter below check for
        /// that.
        /// </summary>
        private ISmuIPulseIntrinsic iPulse;

        /// <summary>
        /// Constructs a SmuIPulseSetup.
        /// </summary>
        public SmuIPulseSetup()
            : this(new NullSetupContext(), SmuDescriptor.CreateVirtual())
        {
        }

        /// <summary>
        /// Constructs a SmuIPulseSetup.
        /// </summary>
        /// <param name="context">the context.</param>
        /// <param name="smuDscr">the SmuDescriptor.</param>
        public SmuIPulseSetup(ISetupContext context, SmuDescriptor smuDscr)
            : base(context, smuDscr)
        {
            this.iPulse = null;
        }

        /// <summary>
        /// Constructs a SmuIPulseSetup.
        /// </summary>
        /// <param name="x">the SmuIPulseSetup to clone.</param>
        protected SmuIPulseSetup(SmuIPulseSetup x)
            : base(x)
        {
            // The association is not copied, so a clone reads a zero base and drops base writes
            // until it is associated again.
            this.iPulse = null;
        }

        #endregion [Constructors]

        #region [Properties]

        /// <summary>
        /// Gets the typical value for pulsed source magnitude.
        /// </summary>
        public override IQualifiedDouble[] PulseBases
        {
            get
            {
                // These typical values come from the SMU traits, not from the associated
                // intrinsic.
                return this.GetSmu().Traits.GetTypicalISources();
            }
        }

        #endregion [Properties]

        #region [SmuPulseSetup related]

        /// <summary>
        /// Clones this instance.
        /// </summary>
        public override object Clone()
        {
            return new SmuIPulseSetup(this);
        }

        #endregion [SmuPulseSetup related]

        #region [Public methods]

        /// <summary>
        /// Associates this Setup with the specified SmuIPulseIntrinsic.
        /// </summary>
        /// <param name="iPulse">SmuIPulseIntrinsic.</param>
        public void Associate(ISmuIPulseIntrinsic iPulse)
        {
            Throw.ForNull(iPulse);
            this.iPulse = iPulse;
            // Associating also enables this setup.
            this.enabled = true;
        }

        #endregion [Public methods]

        #region [Private methods]

        /// <summary>
        /// Gets the base (offset) value of the pulse.
        /// </summary>
        protected override IQualifiedDouble GetPulseBase()
        {
            // While unassociated this returns a new zero-valued result each call.
            return (null == this.iPulse) ?
                    SetupIntrinsic.CreateQualifiedDouble(0.0, 0.0, false) :
                    this.iPulse.PulseBase;
        }

        /// <summary>
        /// Sets the base (offset) value of the pulse.
        /// </summary>
        /// <param name="value">the IQualifiedDouble to set.</param>
        protected override void SetPulseBase(IQualifiedDouble value)
        {
            // While unassociated the value is discarded without error.
            if (null != this.iPulse)
            {
                this.iPulse.PulseBase = value;
            }
        }

        #endregion [Private methods]
    }
}
