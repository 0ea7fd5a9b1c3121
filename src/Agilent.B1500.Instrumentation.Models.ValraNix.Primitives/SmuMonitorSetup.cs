using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using System;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    /// <summary>
    /// 2-terminal SMU output setting supertype.
    /// </summary>
    public abstract class SmuMonitorSetup : Setup, ISmuMonitorSetup
    {
        #region Fields

        /// <summary>
        /// The SMU is cached. It stays null until GetSmu, the SmuDscr setter or Preset resolves it.
        /// </summary>
        private SmuDescriptor smuDscr;
        private Smu smu;

        #endregion

        #region MeasurementType

        /// <summary>
        /// Represents the output type.
        /// </summary>
        public class MeasurementType
        {
            /// <summary>
            /// Indicates ComplianceSide.
            /// </summary>
            public static readonly IDescriptor ComplianceSide;

            /// <summary>
            /// Indicates a set of the above.
            /// </summary>
            public static readonly IDescriptorSet Set;

            /// <summary>
            /// Construct a 'static' instance.
            /// </summary>
            static MeasurementType()
            {
                // ComplianceSide is created before Set, because Set must contain it.
                ComplianceSide = new Descriptor("Compliance Side");

                DescriptorSet set = new DescriptorSet();

                set.Add(MeasurementType.ComplianceSide);

                MeasurementType.Set = set;
            }
        }

        #endregion

        #region SmuMonitorSetup

        /// <summary>
        /// Gets the monitor's name. The name is also used as a part of output data name.
        /// </summary>
        public abstract string DatumName
        {
            get;
        }

        /// <summary>
        /// Creates an output data accessor to the result set. The data accessor specifies the necessary amount of memory and a physical location to receive the data, as well as information about where to store the acquired data and how to interpret it.
        /// </summary>
        /// <param name="selection">search result set</param>
        /// <returns>created data accessor, or null if selection doesn't contain the intended output datum</returns>
        /// <exception cref="ArgumentNullException"><paramref name="selection"/> is null</exception>
        public abstract SmuMonitorDataDecoder SelectDatum(DatumDescriptorSet selection);

        /// <summary>
        /// Creates a copy of the instance, but removes PMM-sensitive status registers.
        /// </summary>
        /// <returns>copy of the instance</returns>
        public abstract SmuMonitorSetup CloneForPulsed();

        /// <summary>
        /// Inspects the setting consistence and validation.
        /// Depending on the individual implementations, if inappropriate value is detected, it might coerce the value into an acceptable one or throw an exception to inform user the bad setting.
        /// </summary>
        public abstract void Inspect();

        #endregion

        #region SmuOutputSetup

        /// <summary>
        /// Construct an instance with default settings.
        /// </summary>
        public SmuMonitorSetup()
            : this(new NullSetupContext(), SmuDescriptor.CreateVirtual()) { }

        /// <summary>
        /// Construct an instance with the specified SMU descriptor.
        /// </summary>
        /// <param name="smuDscr">SMU descriptor</param>
        public SmuMonitorSetup(ISetupContext context, SmuDescriptor smuDscr)
            : base(context)
        {
            // Only null is rejected here. The SMU is not resolved until first use, so an unmatched
            // descriptor does not fail during construction.
            this.smuDscr = Verify.NotNull(smuDscr);
            this.smu = null;
        }

        /// <summary>
        /// Construct a copy.
        /// </summary>
        /// <param name="x">source instance</param>
        protected SmuMonitorSetup(SmuMonitorSetup x)
            : base(x)
        {
            // The descriptor is cloned, but the resolved SMU reference is shared with the source
            // instance.
            this.smuDscr = x.smuDscr.Clone();
            this.smu = x.smu;
        }

        /// <summary>
        /// Gets or sets the assigned SMU descriptor.
        /// </summary>
        public SmuDescriptor SmuDscr
        {
            get { return smuDscr; }
            // The descriptor is stored before SecureSmu runs. If resolution throws, the new
            // descriptor is kept and smu keeps its previous value.
            set { smu = SecureSmu(smuDscr = Verify.NotNull(value)); }
        }

        /// <summary>
        /// Safely gets a reference to the SMU.
        /// </summary>
        /// <returns>reference to the SMU</returns>
        public Smu Smu
        {
            get { return GetSmu(); }
        }

        #endregion

        #region ISmuMonitorSetup

        /// <summary>
        /// Gets or sets the ADC type.
        /// </summary>
        /// <exception cref="ObjectOutOfOptionsException">Value is not in AdcTypes</exception>
        IAdcType ISmuMonitorSetup.AdcType
        {
            // Always HrAdc. The setter only validates the value and never stores it.
            get { return ValraNix.Intrinsics.AdcType.HrAdc; }
            set { SetAdcType(value); }
        }

        /// <summary>
        /// Gets or sets the ADC type.
        /// </summary>
        /// <exception cref="ObjectOutOfOptionsException">Value is not in AdcTypes</exception>
        public AdcType AdcType
        {
            get { return ValraNix.Intrinsics.AdcType.HrAdc; }
            set { SetAdcType(value); }
        }

        /// <summary>
        /// Gets available ADC types. Setting a value that is not in the set causes an exception being thrown.
        /// </summary>
        IAdcTypeSet ISmuMonitorSetup.AdcTypes
        {
            get { return ValraNix.Intrinsics.AdcType.Set; }
        }

        /// <summary>
        /// Gets or sets the measurement type.
        /// </summary>
        /// <exception cref="ObjectOutOfOptionsException">Value is not in Measurements</exception>
        public IDescriptor Measurement
        {
            // Always ComplianceSide. The setter ignores whatever value it is given.
            get { return MeasurementType.ComplianceSide; }
            set { /* Do nothing */ }
        }

        /// <summary>
        /// Gets available measurement types. Setting a value that is not in the set causes an exception being thrown.
        /// </summary>
        public IDescriptorSet Measurements
        {
            get { return MeasurementType.Set; }
        }

        /// <summary>
        /// Gets a value indicating whether or not mutable setup is supported.
        /// </summary>
        public virtual bool Mutable
        {
            get { return true; }
        }

        #endregion

        #region Setup

        /// <summary>
        /// Presets the setting in the specified context.
        /// </summary>
        /// <remarks>
        /// Context should be define in the derived implementation.
        /// For instruments, you should consider to add an identifier such as resource expression.
        /// </remarks>
        /// <param name="context">to-be-referenced context</param>
        public override void Preset(ISetupContext context)
        {
            // The base preset runs first, so the SMU is then resolved again against the new
            // context.
            base.Preset(context);
            Preset();
        }

        #endregion

        #region SmuMonitorSetup

        /// <summary>
        /// Safely gets the value held by smu.
        /// </summary>
        /// <returns>value held by smu</returns>
        protected Smu GetSmu()
        {
            // Resolves the SMU once and caches it. Only the SmuDscr setter and Preset replace the
            // cached reference.
            return (smu != null) ? smu : smu = SecureSmu(smuDscr);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Do not call this method. Use AdcType instead.
        /// </summary>
        /// <param name="value">to-be-set value</param>
        private void SetAdcType(IAdcType value)
        {
            // Throws for a value outside AdcType.Set. A valid value changes nothing, because HrAdc
            // is fixed.
            Verify.ContainedIn(ValraNix.Intrinsics.AdcType.Set, value);
        }

        #endregion

        #region Private Stuff

        private void Preset()
        {
            // Always re-resolves and replaces any cached SMU, even when one is already cached.
            smu = SecureSmu(smuDscr);
        }

        #endregion
    }
}
