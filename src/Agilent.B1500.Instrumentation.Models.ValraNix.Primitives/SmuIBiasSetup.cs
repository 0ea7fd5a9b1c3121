using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using System;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	/// <summary>
	/// Represents a single SMU's contribution to a bias.
	/// </summary>
	public class SmuIBiasSetup : SmuBiasSetup, ISmuIBiasSetup
    {
        /// <summary>
        /// The runtime type of this intrinsic is the mode: a step intrinsic for DC, a pulse
        /// intrinsic or a sampling intrinsic. Pulsed and Sampling read the type, and switching mode
        /// replaces the instance instead of changing a flag.
        /// </summary>
        private SmuIBiasIntrinsic intrinsic;

        /// <summary>
        /// Construct an instance with default settings.
        /// </summary>
        public SmuIBiasSetup()
            : this(new NullSetupContext(), SmuDescriptor.CreateVirtual()) { }

        /// <summary>
        /// Construct an instance with the specified SMU descriptor.
        /// </summary>
        /// <param name="smuDscr">SMU descriptor</param>
        /// <exception cref="ArgumentNullException"><paramref name="smuDscr"/> is null</exception>
        /// <exception cref="TargetNotFoundException">No match attached in the framework</exception>
        public SmuIBiasSetup(ISetupContext context, SmuDescriptor smuDscr)
            : base(context, smuDscr)
        {
            // Every new setup starts in step mode. The SMU is resolved from the descriptor
            // straight away, so a descriptor with no match fails in the constructor, not later.
            intrinsic = new SmuIStepBiasIntrinsic();
            intrinsic.Smu = SecureSmu(smuDscr);
        }

        /// <summary>
        /// Construct a copy.
        /// </summary>
        /// <param name="x">source instance</param>
        protected SmuIBiasSetup(SmuIBiasSetup x)
            : base(x)
        {
            // The copy gets its own cloned intrinsic, so setting Source, Compliance or Base on the
            // copy writes to that clone and not to the source instance.
            intrinsic = (SmuIBiasIntrinsic)x.intrinsic.Clone();
        }

        #region ISpaSmuPulsedBiasSetup

        /// <summary>
        /// Gets or sets a value indicating whether or not the setting is for pulsed source mode.
        /// </summary>
        public override bool Pulsed
        {
            // There is no stored flag. The value follows the intrinsic that SetPulsed last
            // installed.
            get { return intrinsic is SmuIPulseBiasIntrinsic; }
            set { SetPulsed(value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not the setting is for sampling source mode.
        /// </summary>
        public override bool Sampling
        {
            get { return intrinsic is SmuISamplingBiasIntrinsic; }
            set { SetSampling(value); }
        }

        #endregion

        #region SmuBiasSetup

        /// <summary>
        /// Gets the datum's name.
        /// </summary>
        public override string DatumName
        {
            get { return SmuDscr.IName; }
        }

        /// <summary>
        /// Gets the current name.
        /// </summary>
        public override string IName
        {
            get { return SmuDscr.IName; }
        }

        /// <summary>
        /// Gets the voltage (compliance side measurement) name or empty name if not used.
        /// </summary>
        public override string VName
        {
            // Empty exactly when the compliance side is masked, which is also the case where
            // CollectData adds no voltage datum.
            get { return (maskingComplianceSide) ? string.Empty : SmuDscr.VName; }
        }

        #endregion

        #region ISmuIBiasSetup

        /// <summary>
        /// Gets the source mode setting.
        /// </summary>
        public override IDescriptor SourceMode
        {
            get { return SmuOpModes.ISourceMode; }
        }

        /// <summary>
        /// Gets or sets the base value of I-sampling source mode.
        /// </summary>
        /// <remarks>
        /// Exception is thrown when something wrong happens.
        /// </remarks>
        /// <exception cref="FormatException">Getter: Not I-sampling source mode setup</exception>
        /// <exception cref="IQualifiedDoubleValueOutOfRangeException">
        /// Setter: Value is less than qualified ISources[0] or greater than qualified ISources[n] where n is ISources.Count - 1.
        /// </exception>
        /// <exception cref="IQualifiedDoubleValueOutOfOptionsException">Setter: Qualified 'base', value does not equal to any typical element of ISources</exception>
        public override IQualifiedDouble Base
        {
            // Outside sampling mode this returns an invalid-qualified value from GetBase instead
            // of a sampling base.
            get { return GetBase(); }
            // Outside sampling mode the value is dropped without any error.
            set { SetBase(value); }
        }

        /// <summary>
        /// Gets all choices of the base value of I-sampling source mode. The element of the smallest absolute value is greater than all other elements.
        /// </summary>
        public IQualifiedDouble[] Bases
        {
            get { return GetBases(); }
        }

        /// <summary>
        /// Gets or sets the source value of I-DC source, or I-step source.
        /// </summary>
        /// <remarks>
        /// Exception is thrown when something wrong happens.
        /// </remarks>
        /// <exception cref="IQualifiedDoubleValueOutOfRangeException">
        /// Value is less than qualified ISources[0] or greater than qualified ISources[n] where n is ISources.Count - 1.
        /// </exception>
        /// <exception cref="IQualifiedDoubleValueOutOfOptionsException">Qualified 'source', value does not equal to any typical element of ISources</exception>
        public override IQualifiedDouble Source
        {
            get { return intrinsic.Source; }
            set { intrinsic.Source = value; }
        }

        /// <summary>
        /// Gets all choices of the source value. The element of the smallest absolute value is greater than all other elements.
        /// </summary>
        public IQualifiedDouble[] Sources
        {
            // Choices come from the traits of the SMU held by the intrinsic, so they are the same
            // in every mode.
            get { return intrinsic.Smu.Traits.GetTypicalISources(); }
        }

        /// <summary>
        /// Gets or sets the compliance value
        /// </summary>
        /// <remarks>
        /// Exception is thrown when something wrong happens.
        /// </remarks>
        /// <exception cref="IQualifiedDoubleValueOutOfRangeException">
        /// Value is less than qualified VCmp[0] or greater than qualified VCmp[n] where n is VCmp.Count - 1.
        /// </exception>
        /// <exception cref="IQualifiedDoubleValueOutOfOptionsException">Qualified 'compliance', value does not equal to any choice of VCmp</exception>
        public override IQualifiedDouble Compliance
        {
            get { return intrinsic.Compliance; }
            set { intrinsic.Compliance = value; }
        }

        /// <summary>
        /// Gets all choices of the compliance value. The element of the smallest absolute value is greater than all other elements.
        /// </summary>
        public IQualifiedDouble[] Compliances
        {
            get { return intrinsic.Smu.Traits.GetTypicalVCompliances(); }
        }

        #endregion

        #region ISpaSmuPulsedBiasSetup

        /// <summary>
        /// Attaches the specified instance as the setting of pulse base.
        /// </summary>
        /// <param name="setup">to-be-attached pulse base setting</param>
        /// <returns>True means that pulse base setting is attached, false if channels do not match</returns>
        /// <exception cref="ArgumentNullException"><paramref name="setup"/> is null</exception>
        public bool Associate(SmuIPulseSetup setup)
        {
            // The null check comes first, so a null setup throws even when this setup is not
            // pulsed.
            Throw.ForNull(setup);

            ISmuIPulseIntrinsic cast = intrinsic as ISmuIPulseIntrinsic;

            // Returns false when the current intrinsic is not a pulse intrinsic, or when the pulse
            // setup belongs to a different SMU descriptor.
            if ((cast == null) || (setup.SmuDscr.Equals(SmuDscr) == false))
            {
                return false;
            }

            // The pulse setup receives this setup's current intrinsic instance. A later mode
            // switch installs a new intrinsic here, so anything the pulse setup kept would still
            // point at the old one.
            setup.Associate(cast);
            return true;
        }

        #endregion

        #region IAcquireRecipe

        /// <summary>
        /// Pushes back target output data descriptors to the specified collection.
        /// </summary>
        /// <param name="collection">search result set</param>
        /// <exception cref="ArgumentNullException"><paramref name="collection"/> is null</exception>
        /// <exception cref="DuplicateDataNameException">A data has the same target name already in collection</exception>
        public override void CollectData(DatumDescriptorSet collection)
        {
            // Null is rejected before the collection is touched.
            Throw.ForNull(collection);

            // Current:
            DatumDescriptor datum = CreateISrcDatum();

            // Duplicates are checked before each Add. If the voltage datum turns out to be the
            // duplicate, the current datum added above stays in the collection when the exception
            // is thrown.
            if (collection.IndexOf(datum) >= 0)
            {
                throw new DuplicateDataNameException(datum.Name);
            }

            collection.Add(datum);

            // Voltage:
            if (!maskingComplianceSide)
            {
                // The voltage datum is named SmuDscr.VName and is added only when the compliance
                // side is not masked.
                DatumDescriptor datumV = CreateVCmpDatum();

                if (collection.IndexOf(datumV) >= 0)
                {
                    throw new DuplicateDataNameException(datumV.Name);
                }

                collection.Add(datumV);
            }
        }

        #endregion

        #region IAcquireMaterial

        /// <summary>
        /// Creates an output data accessor to the result set. The data accessor specifies the necessary amount of memory and a physical location to receive the data, as well as information about where to store the acquired data and how to interpret it.
        /// </summary>
        /// <param name="selection">search result set</param>
        /// <returns>created data accessor, or null if selection doesn't contain the intended output datum</returns>
        /// <exception cref="ArgumentNullException"><paramref name="selection"/> is null</exception>
        public override SmuSourceDataGenerator SelectDatum(DatumDescriptorSet selection)
        {
            Throw.ForNull(selection);

            // The search key is a descriptor built from the name alone.
            int index = selection.IndexOf(new DatumDescriptor(DatumName));

            // Returns null when no datum of this name is selected. CreateDataGenerator can also
            // return null, for a VMU.
            return (index >= 0) ? CreateDataGenerator(selection[index]) : null;
        }

        #endregion

        #region ISetup

        /// <summary>
        /// Inspects the setting consistence and validation.
        /// Depending on the individual implementations, if inappropriate value is detected, it might coerce the value into an acceptable one or throw an exception to inform user the bad setting.
        /// </summary>
        public override void Inspect()
        {
            intrinsic.Inspect();
        }

        /// <summary>
        /// Sets up the instrument.
        /// </summary>
        public override void SetUp()
        {
            // Inspecting first means the enqueued commands are built from values that have been
            // checked or coerced.
            intrinsic.Inspect();

            // In pulse mode the lead bias commands are queued ahead of the pulse's own commands,
            // and the queue keeps that order.
            if (intrinsic is SmuIPulseBiasIntrinsic)
            {
                // Leading bias:
                foreach (ICommand command in intrinsic.CreateLeadBias().ToCommands())
                {
                    Context.Cuio.Enqueue(command);
                }

                // Ordinary:
                foreach (ICommand command in intrinsic.ToCommands())
                {
                    Context.Cuio.Enqueue(command);
                }
            }
            else if (intrinsic is SmuISamplingBiasIntrinsic)
            {
                // Sampling and DC queue only the intrinsic's own commands, with no lead bias.
                foreach (ICommand command in intrinsic.ToCommands())
                {
                    Context.Cuio.Enqueue(command);
                }
            }
            else
            {
                foreach (ICommand command in intrinsic.ToCommands())
                {
                    Context.Cuio.Enqueue(command);
                }
            }
        }

        /// <summary>
        /// Wraps up the instrument.
        /// </summary>
        public override void WrapUp()
        {
            // In case some parameters are altered after last setting, inspect it.
            intrinsic.Inspect();

            // Only the intrinsic's commands are queued here. In pulse mode the lead bias is not
            // sent again on wrap-up.
            foreach (ICommand command in intrinsic.ToCommands())
            {
                Context.Cuio.Enqueue(command);
            }
        }

        #endregion

        #region SmuSetup

        /// <summary>
        /// Creates a deep copy of the object.
        /// </summary>
        /// <returns>copied SmuSetup</returns>
        public override object Clone()
        {
            // Uses the copy constructor, which clones the intrinsic.
            return new SmuIBiasSetup(this);
        }

        /// <summary>
        /// Safely gets a reference to the SMU.
        /// </summary>
        /// <returns>reference to the SMU</returns>
        protected override Smu GetSmu()
        {
            // The SMU reference is kept inside the intrinsic, not in a field of this class.
            return intrinsic.Smu;
        }

        /// <summary>
        /// Safely sets a reference to the SMU.
        /// </summary>
        /// <param name="smu">reference to the SMU</param>
        protected override void SetSmu(Smu smu)
        {
            // This writes into the current intrinsic. The mode switch constructors build the new
            // intrinsic from the old one.
            intrinsic.Smu = smu;
        }

        #endregion

        #region SmuIBiasSetup

        /// <summary>
        /// Do not call this method. Use Pulsed instead.
        /// </summary>
        /// <param name="pulsed">pulse flag</param>
        private void SetPulsed(bool pulsed)
        {
            // Turning pulsed on when it is already on keeps the existing pulse intrinsic. Turning
            // it off only acts on a pulse intrinsic, so turning it off on a sampling setup leaves
            // that setup in sampling mode.
            if (pulsed)
            {
                if ((intrinsic is SmuIPulseBiasIntrinsic) == false)
                {
                    intrinsic = new SmuIPulseBiasIntrinsic(intrinsic);
                }
            }
            else if (intrinsic is SmuIPulseBiasIntrinsic)
            {
                intrinsic = new SmuIStepBiasIntrinsic(intrinsic);
            }
        }

        /// <summary>
        /// Do not call this method. Use Sampling instead.
        /// </summary>
        /// <param name="sampling">sampling flag</param>
        private void SetSampling(bool sampling)
        {
            // Same rule as SetPulsed: switching on is idempotent, and switching off only turns a
            // sampling intrinsic back into a step intrinsic.
            if (sampling)
            {
                if ((intrinsic is SmuISamplingBiasIntrinsic) == false)
                {
                    intrinsic = new SmuISamplingBiasIntrinsic(intrinsic);
                }
            }
            else if (intrinsic is SmuISamplingBiasIntrinsic)
            {
                intrinsic = new SmuIStepBiasIntrinsic(intrinsic);
            }
        }

        /// <summary>
        /// Creates an I source's output data descriptor.
        /// </summary>
        /// <returns>data descriptor</returns>
        private DatumDescriptor CreateISrcDatum()
        {
            QualifiedDoubleRange range = new QualifiedDoubleRange();

            // Fallback limit, kept if the range lookup below throws: the value GetMaxIsFor returns
            // for 0.
            double absISource = intrinsic.Smu.Traits.GetMaxIsFor(0d);

            try
            {
                absISource = intrinsic.Smu.Traits.GetIsRange(intrinsic.Ranging, intrinsic.Source.Value).AbsMaxValue;
            }
            catch (ArgumentOutOfRangeException)
            {
                // INTERNAL ERROR: should not happen
            }

            range.MinValue.Value = -1d * absISource;
            range.MaxValue.Value = absISource;
            return new DatumDescriptor(DatumName, null, PhysicalUnit.Current, range);
        }

        /// <summary>
        /// Creates a (compliance side) V measurement's output data descriptor.
        /// </summary>
        /// <returns>data descriptor</returns>
        private DatumDescriptor CreateVCmpDatum()
        {
            QualifiedDoubleRange range = new QualifiedDoubleRange();

            // Math.Abs keeps the minimum no greater than the maximum even for a negative
            // compliance. For example, -2 V gives a range of -2 to 2.
            double absVCmp = Math.Abs(intrinsic.Compliance.Value);

            range.MinValue.Value = -1d * absVCmp;
            range.MaxValue.Value = absVCmp;
            return new DatumDescriptor(SmuDscr.VName, null, PhysicalUnit.Voltage, range);
        }

        /// <summary>
        /// Creates an data accessor corresponded to the bias. This method returns null if the output is not supported or the setting is invald.
        /// </summary>
        /// <param name="datum">datum descriptor</param>
        /// <returns>created data accessor, or null if the output is not supported or the setting is invalid</returns>
        private SmuSourceDataGenerator CreateDataGenerator(DatumDescriptor datum)
        {
            // Bypass VMU
            if (intrinsic.Smu.Traits.Qualifier is VmuQualifier)
            {
                // SelectDatum then returns null even though the datum was found in the selection.
                return null;
            }

            // A pulse intrinsic is not a sampling intrinsic, so pulsed setups take the DC path and
            // pass only the source value.
            SmuISamplingBiasIntrinsic sampling = intrinsic as SmuISamplingBiasIntrinsic;

            // DC or pulsed
            if (sampling == null)
            {
                return new SmuIBiasDataGenerator(datum, intrinsic.Smu.Traits, intrinsic.Ranging, intrinsic.Source.Value);
            }

            // Sampling
            return new SmuIStepBiasDataGenerator(datum, sampling.Smu.Traits, sampling.Ranging, sampling.Base.Value, sampling.Source.Value, stepIndexQuery);
        }

        /// <summary>
        /// Gets the base value of I-sampling source mode.
        /// </summary>
        /// <returns>I-sampling base value or 'invalid'</returns>
        private IQualifiedDouble GetBase()
        {
            // Outside sampling mode the result is an invalid value rather than an exception.
            SmuISamplingBiasIntrinsic sampling = intrinsic as SmuISamplingBiasIntrinsic;

            if (sampling != null)
            {
                return sampling.Base;
            }
            else
            {
                return SmuBiasSetup.CreateInvalidBaseValue();
            }
        }

        /// <summary>
        /// Sets the base value of I-sampling source mode.
        /// </summary>
        /// <param name="value">to-be-set value</param>
        private void SetBase(IQualifiedDouble value)
        {
            // Has no effect unless the intrinsic is a sampling intrinsic.
            SmuISamplingBiasIntrinsic sampling = intrinsic as SmuISamplingBiasIntrinsic;

            if (sampling != null)
            {
                sampling.Base = value;
            }
        }

        /// <summary>
        /// Gets all source choices, i.e. typical ISources set if I-sampling is used, empty set otherwise.
        /// </summary>
        /// <returns>all typical ISources if I-sampling is used, empty set otherwise</returns>
        private IQualifiedDouble[] GetBases()
        {
            // Outside sampling mode this returns an empty array, never null.
            SmuISamplingBiasIntrinsic sampling = intrinsic as SmuISamplingBiasIntrinsic;

            if (sampling != null)
            {
                return sampling.Smu.Traits.GetTypicalISources();
            }
            else
            {
                return new IQualifiedDouble[0];
            }
        }

        /// <summary>
        /// Falls the setting values back to default values. This is useful to restore the setting after using curve sweep measurements to reduce the number of I/O accesses.
        /// </summary>
        private static void Fallback(SmuIBiasSetup sender, EventArgs e)
        {
        }

        #endregion
    }
}
