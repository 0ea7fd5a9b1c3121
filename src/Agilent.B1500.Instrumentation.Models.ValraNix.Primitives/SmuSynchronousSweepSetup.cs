#region Using Directives

using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

#endregion

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    /// <summary>
    /// The <see cref="SmuSynchronousSweepSetup"/> class is an abstract class inherited from class <see cref="Setup"/>.
    /// It serves as a basis for implementing the synchronous sweep setup of a R431x_C(S) SMU.  
    /// </summary>
    public abstract class SmuSynchronousSweepSetup : Setup, ISmuSynchronousSweepSetup
    {
        /// <summary>
        /// Every instance returns this same array from Ratios, so writing into it changes the list
        /// for all setups. The values rise in 1-2-5 steps from 10e-3 to 50.
        /// </summary>
        private static readonly IQualifiedDouble[] typicalRatios = new IQualifiedDouble[]
        {
            new FullScaleQualifiedDouble(10e-3), new FullScaleQualifiedDouble(20e-3), new FullScaleQualifiedDouble(50e-3), 
            new FullScaleQualifiedDouble(0.10), new FullScaleQualifiedDouble(0.20), 
            new FullScaleQualifiedDouble(0.50), new FullScaleQualifiedDouble(1.00), new FullScaleQualifiedDouble(2.00),
            new FullScaleQualifiedDouble(5.00), new FullScaleQualifiedDouble(10.00), new FullScaleQualifiedDouble(20.00),            
            new FullScaleQualifiedDouble(50.00), 
        };
        /// <summary>
        /// Synchronous sweep SMU enabled or not.
        /// </summary>
        /// <remark>
        /// When the sweep source has no synchronous sweep, the sweep source would be disabled once after the synchronous sweep source is enabled.
        /// </remark>
        protected bool enabled;
        /// <summary>
        /// The DC bias setup.
        /// </summary>
        private SmuBiasSetup bias;

        /// <summary>
        /// Default setups.
        /// </summary>
        public class Default
        {
            /// <summary>
            /// Offset.
            /// </summary>
            public const double Offset = 0.0;
            /// <summary>
            /// Ratio.
            /// </summary>
            public const double Ratio = 1.0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SmuSynchronousSweepSetup"/> class.
        /// </summary>
        /// <param name="context">The context in which the setup resides.</param>
        protected SmuSynchronousSweepSetup(ISetupContext context)
            : base(context)
        {
            // A new setup starts disabled and with no bias association.
            enabled = false;
            bias = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SmuSynchronousSweepSetup"/> class.
        /// </summary>
        /// <param name="x">The source to be copied from.</param>
        protected SmuSynchronousSweepSetup(SmuSynchronousSweepSetup x)
            : base(x)
        {
            enabled = x.enabled;
            // A copy never inherits the bias association, so it stays unassociated until Associate
            // is called on it.
            bias = null;
        }

        /// <summary>
        /// Gets the label (voltage or current) name.
        /// </summary>
        public abstract string DatumName { get; }

        /// <summary>
        /// Gets or sets thevoltage or current offset.
        /// </summary>
        public abstract IQualifiedDouble Offset { get; set;}

        /// <summary>
        /// Gets the typical voltage or current offsets.
        /// </summary>
        public abstract IQualifiedDouble[] Offsets { get;}

        /// <summary>
        /// Gets or sets the voltage or current ratio.
        /// </summary>
        public abstract IQualifiedDouble Ratio { get; set;}
 
        /// <summary>
        /// Gets or sets the typical compliance.
        /// </summary>
        public abstract IQualifiedDouble Compliance { get; set; }

        /// <summary>
        /// Gets the typical compliances.
        /// </summary>
        public abstract IQualifiedDouble[] Compliances { get;}

        /// <summary>
        /// Gets or sets the typical power compliance.
        /// </summary>
        public abstract IQualifiedDouble PowerCompliance { get; set; }

        /// <summary>
        /// Gets the typical power compliances.
        /// </summary>
        public abstract IQualifiedDouble[] PowerCompliances { get;}

        /// <summary>
        /// Gets or sets whether the synchronous sweep is enabled.
        /// </summary>
        public bool Enabled
        {
            get { return enabled; }
            // This only stores the flag. No other source is enabled or disabled here.
            set { enabled = value; }
        }

        /// <summary>
        /// Gets the <see cref="ISmuDescriptor"/>, which specifies the SMU for which the setup is to be dedicated.
        /// </summary>
        ISmuDescriptor ISmuSynchronousSweepSetup.SmuDscr
        {
            // The interface view and the public property both read through GetSmuDscr, so they
            // always return the same descriptor.
            get { return GetSmuDscr(); }
        }

        /// <summary>
        /// Gets or sets the <see cref="SmuDescriptor"/>, which specifies the SMU for which the setup is to be dedicated.
        /// </summary>
        /// <exception cref="ArgumentNullException">value is null.</exception>
        public SmuDescriptor SmuDscr 
        { 
            get { return GetSmuDscr(); }
            // The value is passed to Verify.NotNull before SetSmuDscr sees it.
            set { SetSmuDscr(Verify.NotNull(value)); }
        }

        /// <summary>
        /// Gets the typical ratios.
        /// </summary>
        public IQualifiedDouble[] Ratios
        {
            get { return typicalRatios; }
        }

        /// <summary>
        /// Examines whether the Power compliance is on.
        /// </summary>
        /// <value>
        /// True if the power is on.  False if the power is off.
        /// </value>
        public virtual bool PowerCompliant
        {
            // Whether the power compliance counts as off is decided entirely by
            // SetupIntrinsic.IsPwrCmpOff on the current value.
            get { return !SetupIntrinsic.IsPwrCmpOff(PowerCompliance.Value); }
        }

        /// <summary>
        /// Gets the start value of synchronous sweep.
        /// </summary>
        public abstract IQualifiedDouble Start { get; }

        /// <summary>
        /// Gets the stop value of synchronous sweep.
        /// </summary>
        public abstract IQualifiedDouble Stop { get; }   

        /// <summary>
        /// Pushes the data names into the collection provided.
        /// </summary>
        /// <param name="collection">
        ///   The <see cref="DatumDescriptorSet"/> to which the data name is to be pushed.
        /// </param>
        /// <exception cref="ArgumentNullException">collection is null.</exception>
        /// <exception cref="DuplicateDataNameException">The data already exist.</exception>
        public abstract void CollectData(DatumDescriptorSet collection);

        /// <summary>
        /// Selects a <see cref="SmuSourceDataGenerator"/> containing one of datum name in a <see cref="DatumDescriptorSet"/>.
        /// </summary>
        /// <param name="selection">The <see cref="DatumDescriptorSet"/> containing the names to select.</param>
        /// <returns>The selected <see cref="SmuSourceDataGenerator"/> on success; otherwise, null.</returns>
        /// <exception cref="ArgumentNullException">selection is <b>null</b>.</exception>
        public abstract SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection);

        /// <summary>
        /// Sets up the contained intrinsics.
        /// </summary>
        public override void SetUp()
        {
            // Setting up consists only of fitting the associated bias to the hold bias and power
            // compliance.
            FixUpBias();
        }

        /// <summary>
        /// Parses the power symbol and stores it to PowerCompliance.
        /// </summary>
        /// <param name="symbol">The power compliance symbol.</param>
        /// <exception cref="ArgumentNullException">symbol is null.</exception>
        protected void ParseAsPowerCompliance(string symbol)
        {
            // This assigns through the abstract PowerCompliance setter, so the derived class
            // decides how the parsed value is stored.
            PowerCompliance = SetupIntrinsic.ParseAsPwrCmp(symbol);
        }


        /// <summary>
        /// Gets the SmuDescriptor
        /// </summary>
        /// <returns>The SmuDescriptor of SmuSynchronousSweepSetup.</returns>
        protected abstract SmuDescriptor GetSmuDscr();

        /// <summary>
        /// Sets the SmuDescriptor
        /// </summary>
        /// <param name="value">The Smudescriptor to be set.</param>
        protected abstract void SetSmuDscr(SmuDescriptor value);


        /// <summary>
        /// Associates the specified bias setup.
        /// </summary>
        /// <param name="bias">The bias setup.</param>
        protected void Associate(SmuBiasSetup bias)
        {
            // Null is accepted and removes the association, after which FixUpBias does nothing.
            this.bias = bias;
        }

        /// <summary>
        /// Fix up the bias intrinsic of the associated <see cref="SmuBiasSetup" /> so as not to exceed the power compliance.
        /// </summary>
        protected void FixUpBias()
        {
            // With no associated bias setup there is nothing to adjust.
            if (bias == null)
            {
                return;
            }
            // The source has to be assigned first, because the compliance below is derived from
            // the new source value.
            bias.Source = GetHoldBias();
            // Only a positive power compliance constrains the bias. Zero or negative values leave
            // the bias compliance as it is.
            if (PowerCompliance.Value > 0.0)
            {
                // Caps the bias compliance at power over bias source, keeping the tighter of that
                // and the current compliance. For example, 0.2 with a source of 10 gives 0.02, so
                // an existing compliance of 0.1 becomes 0.02. The result is always a magnitude, so
                // any sign on the old compliance is dropped. A zero source divides to infinity,
                // which leaves the old compliance magnitude in place.
                bias.Compliance = new FullScaleQualifiedDouble(Math.Min(Math.Abs(PowerCompliance.Value / bias.Source.Value), 
                    Math.Abs(bias.Compliance.Value)));
            }
        }

        /// <summary>
        /// Gets the hold bias.
        /// </summary>
        /// <returns>The hold bias.</returns>
        protected abstract IQualifiedDouble GetHoldBias();
    }
}
