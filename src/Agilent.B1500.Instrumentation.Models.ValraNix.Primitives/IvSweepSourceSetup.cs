/*
 * Combines a primary and a secondary I/V sweep setup into one sweep source. Inspect,
 * ConfineSourceRange, SetUp, Preset and compliance collection are forwarded to both parts, primary
 * first. CollectData and SelectData visit data in one fixed order: primary sweep, then the
 * synchronous output if enabled, then the secondary sweep if enabled, then an optional index
 * datum. The index datum runs from 1 to the primary sample count times the secondary step count,
 * where a disabled secondary counts as one step.
 */
namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	using System;

	using Agilent.B1500.DataModels;

	using Agilent.B1500.Instrumentation;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
	using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;

	public class IvSweepSourceSetup : Setup, IIvSweepSourceSetup {
		public IvSweepSourceSetup()
			: this(new NullSetupContext(), SmuDescriptor.CreateVirtual(), SmuDescriptor.CreateVirtual()) {
		}

		public IvSweepSourceSetup(ISetupContext context, SmuDescriptor primarySmu, SmuDescriptor secondarySmu)
			: base(context) {
			Throw.ForNullArgs(primarySmu, secondarySmu);

			this.primary = new PrimaryIvSweepSetup(context, primarySmu);
			this.secondary = new SecondaryIvSweepSetup(context, secondarySmu);
			this.indexName = string.Empty;
		}

		/// <summary>
		/// Unlike the public constructor, this one takes existing sub-setups and presets each
		/// against the given context before storing it.
		/// </summary>
		protected IvSweepSourceSetup(ISetupContext context, PrimaryIvSweepSetup primary, SecondaryIvSweepSetup secondary)
			: base(context) {
			Throw.ForNullArgs(primary, secondary);

			this.primary = primary;
			this.primary.Preset(context);

			this.secondary = secondary;
			this.secondary.Preset(context);

			this.indexName = string.Empty;
		}

		/// <summary>
		/// The sub-setups are cloned so the copy and the source never share them.
		/// </summary>
		protected IvSweepSourceSetup(IvSweepSourceSetup x)
			: base(x) {
			this.primary = (PrimaryIvSweepSetup)x.primary.Clone();
			this.secondary = (SecondaryIvSweepSetup)x.secondary.Clone();
			this.indexName = x.indexName;
		}

		IPrimaryIvSweepSetup IIvSweepSourceSetup.Primary {
			get { return primary; }
		}

		public PrimaryIvSweepSetup Primary {
			get { return primary; }
		}

		ISecondaryIvSweepSetup IIvSweepSourceSetup.Secondary {
			get { return secondary; }
		}

		public SecondaryIvSweepSetup Secondary {
			get { return secondary; }
		}

		public string IndexName {
			get { return indexName; }
			// Trims the value, and stores null or a blank string as empty. For example, " Idx "
			// becomes "Idx". An empty name turns the index datum off in both CollectData and
			// SelectData.
			set { this.indexName = (value != null && (value = value.Trim()).Length > 0) ? value : string.Empty; }
		}

		// IDuplicable
		public override object Clone() {
			return new IvSweepSourceSetup(this);
		}

		public void Inspect() {
			primary.Inspect();
			secondary.Inspect();

			// The total-count check runs only after both sub-setups have passed their own
			// inspection.
			AssertMonitoringTotalCountInRange();
		}

		public void ConfineSourceRange() {
			primary.ConfineSourceRange();
			secondary.ConfineSourceRange();
		}

		public void CollectData(DatumDescriptorSet collection) {
			Throw.ForNull(collection);

			primary.Sweep.CollectData(collection);

			if (primary.Sweep.Synchronous.Enabled)
				primary.Sweep.Synchronous.CollectData(collection);
			if (secondary.Sweep.Enabled)
				secondary.Sweep.CollectData(collection);

			// A second datum with the index name is rejected here, not silently merged.
			if (indexName.Length > 0) {
				DatumDescriptor indexDscr = CreateIndex();

				if (collection.IndexOf(indexDscr) >= 0)
					throw new DuplicateDataNameException(indexDscr.Name);

				collection.Add(indexDscr);
			}
		}

		/// <summary>
		/// Builds generators in the same order CollectData lists descriptors. An ArgumentException
		/// raised by the generator set's Add is turned into a DuplicateDataNameException naming the
		/// clashing datum.
		/// </summary>
		public IChannelDataReader SelectData(DatumDescriptorSet selection) {
			Throw.ForNull(selection);

			ChannelDataGeneratorSet generators = new ChannelDataGeneratorSet();

			ChannelDataGenerator primaryGenerator = primary.Sweep.SelectDatum(selection);

			if (primaryGenerator != null)
				try {
					generators.Add(primaryGenerator);
				}
				catch (ArgumentException) {
					throw new DuplicateDataNameException(primaryGenerator.DatumDscr.Name);
				}

			if (primary.Sweep.Synchronous.Enabled) {
				ChannelDataGenerator synchronousGenerator = primary.Sweep.Synchronous.SelectDatum(selection);

				if (synchronousGenerator != null)
					try {
						generators.Add(synchronousGenerator);
					}
					catch (ArgumentException) {
						throw new DuplicateDataNameException(synchronousGenerator.DatumDscr.Name);
					}
			}

			if (secondary.Sweep.Enabled) {
				// The secondary generator gets the primary sample count, so it can relate each
				// secondary step to a block of primary samples.
				ChannelDataGenerator secondaryGenerator = secondary.Sweep.SelectDatum(selection, primary.Sweep.SampleCount);

				if (secondaryGenerator != null)
					try {
						generators.Add(secondaryGenerator);
					}
					catch (ArgumentException) {
						throw new DuplicateDataNameException(secondaryGenerator.DatumDscr.Name);
					}
			}

			if (indexName.Length > 0) {
				DatumDescriptor indexDscr = CreateIndex();

				// The index generator is added only when the caller actually selected the index
				// descriptor.
				if (selection.IndexOf(indexDscr) >= 0)
					try {
						generators.Add(new IndexDataGenerator(indexDscr));
					}
					catch (ArgumentException) {
						throw new DuplicateDataNameException(indexDscr.Name);
					}
			}

			return generators;
		}

		public void CollectCurrentCompliance(CurrentComplianceTable table) {
			primary.CollectCurrentCompliance(table);
			secondary.CollectCurrentCompliance(table);
		}

		// Setup
		public override void SetUp() {
			primary.SetUp();
			secondary.SetUp();

			// Runs after both sub-setups are set up, so the check sees their final counts.
			AssertMonitoringTotalCountInRange();
		}

		// Setup
		public override void Preset(ISetupContext context) {
			// The base Preset runs first so that Context is updated before the private Preset
			// hands it to the sub-setups.
			base.Preset(context);

			Preset();
		}

		protected void AssertMonitoringTotalCountInRange() {
			IvSweepMeasurementTraits.AssertInRange(primary.Sweep.SampleCount, secondary.Sweep.Enabled ? secondary.Sweep.Count : 1);
		}

		private void Preset() {
			primary.Preset(Context);
			secondary.Preset(Context);
		}

		private DatumDescriptor CreateIndex() {
			// For example, 101 primary samples with 5 secondary steps gives 505. With the
			// secondary disabled, the same setup gives 101.
			int totalCount = primary.Sweep.SampleCount * (secondary.Sweep.Enabled ? secondary.Sweep.Count : 1);

			return IndexDataGenerator.CreateDatum(indexName, 1, totalCount);
		}

		private PrimaryIvSweepSetup primary;
		private SecondaryIvSweepSetup secondary;
		private string indexName;
	}
}
