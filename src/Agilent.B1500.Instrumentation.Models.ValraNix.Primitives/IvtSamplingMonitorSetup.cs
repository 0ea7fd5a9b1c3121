/*
 * Configures monitoring of several channels during a sampling measurement. It optionally adds a
 * time stamp datum, derived from an associated sampling setup, ahead of the per-channel data.
 * Associate must supply that sampling setup before SetUp, and before SelectData when a time stamp
 * is selected, because both read it without a null check. SelectData sets each sequence entry's
 * Enabled flag from the selection, and SetUp then reads those flags to build the channel list for
 * the Mm10 command. SetUp writes the Mm10 command, then a format command set to XBin6BSt.
 */
using System;
using System.Collections;


namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	using Agilent.B1500.DataModels;

	using Agilent.B1500.Instrumentation;
	using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
	using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;

	public class IvtSamplingMonitorSetup : MultiChannelMonitorSetup, IIvtSamplingMonitorSetup {
		public const string DefaultTimeStampName = "Time";
		/// <summary>
		/// Upper bound on monitored channel count times sampling sample count, checked in
		/// PresetMm10.
		/// </summary>
		public const int MaxMonitoringTotal = 10001;	

		public IvtSamplingMonitorSetup()
			: this(new NullSetupContext()) {
		}

		public IvtSamplingMonitorSetup(ISetupContext context)
			: this(context, new MonitorSetupSequence()) {
		}

		public IvtSamplingMonitorSetup(ISetupContext context, MonitorSetupSequence sequence)
			: base(context, sequence) {
			mm10 = new Mm10();
			timeStampName = DefaultTimeStampName;
			sampling = null;
		}

		protected IvtSamplingMonitorSetup(IvtSamplingMonitorSetup x)
			: base(x) {
			mm10 = (Mm10)x.mm10.Clone();
			timeStampName = x.timeStampName;
			// The sampling association is not copied, so a clone must be associated again before
			// use.
			sampling = null;
		}

		public string TimeStampName {
			get { return timeStampName; }
			set {
				// Trims the value and stores null or blank as empty. An empty name turns the time
				// stamp datum off.
				timeStampName = (value != null && (value = value.Trim()).Length > 0)
					? value : string.Empty;
			}
		}

		IMonitorSetupSequence IMultiChannelSmuMonitorSetup.Sequence {
			get { return Sequence; }
		}

		// IDuplicable
		public override object Clone() {
			return new IvtSamplingMonitorSetup(this);
		}

		// ForMainFrames
		public void Associate(SmuSamplingSetup sampling) {
			this.sampling = sampling;
		}

		public void CollectTimeStampData(DatumDescriptorSet collection) {
			Throw.ForNull(collection);

			if (timeStampName.Length > 0) {
				DatumDescriptor timeStampDscr = CreateTimeStamp();

				if (collection.IndexOf(timeStampDscr) >= 0)
					throw new DuplicateDataNameException(timeStampDscr.Name);

				collection.Add(timeStampDscr);
			}
		}

		// ForMainFrames
		public override IChannelDataReader SelectData(DatumDescriptorSet selection) {
			// The first decoder slot always holds either the time stamp decoder or a null decoder.
			// Channel decoders therefore always start at the second position.
			ArrayList decoders = new ArrayList();

			DatumDescriptor timeStampDscr = timeStampName.Length > 0 ? CreateTimeStamp() : null;

			if (timeStampDscr != null && selection.IndexOf(timeStampDscr) >= 0)
				try {
					decoders.Add(new SamplingNumberDataDecoder(timeStampDscr, sampling.HoldTime.Value, sampling.Interval.Value));
				}
				catch (ArgumentException) {
					throw new DuplicateDataNameException(timeStampDscr.Name);
				}
			else
				decoders.Add(new NullChannelDataDecoder());

			for (int i = 0; i < sequence.Count; i++) {
				ChannelDataDecoder decoder = sequence[i].SelectDatum(selection);

				// Selection decides enablement. An entry with no selected datum is disabled and
				// drops out of GetMonitoredChannels.
				if (decoder == null)
					sequence[i].Enabled = false;
				else {
					sequence[i].Enabled = true;

					try {
						decoders.Add(decoder);
					}
					catch (ArgumentException) {
						throw new DuplicateDataNameException(decoder.DatumDscr.Name);
					}
				}
			}

			return new DataFmtXBin6BReader(Context.Cuio, Context.Cuio, (ChannelDataDecoder[])decoders.ToArray(typeof(ChannelDataDecoder)));
		}

		// Setup
		public override void SetUp() {
			// The order matters: monitored channels are gathered and validated before any entry is
			// set up. Mm10 and the format command are written after all entries are set up.
			Preset();

			ChannelCollection monitored = sequence.GetMonitoredChannels();

			PresetMm10(monitored);

			for (int i = 0; i < sequence.Count; i++) {
				ChannelUnitMonitorSetup setup = sequence[i];

				// SMU I/V monitor entries are set up even when disabled. Other entry types are set
				// up only when enabled.
				SmuIvMonitorSetup smuIvSetup = setup as SmuIvMonitorSetup;
				if (smuIvSetup != null)
					smuIvSetup.SetUp();
				else if (setup.Enabled)
					setup.SetUp();
			}

			Context.Cuio.Write(mm10);

			Fmt fmt = DataFmtXBin6BReader.GetFmt();
			fmt.Mode = Fmt.Modes.XBin6BSt;
			Context.Cuio.Write(fmt);
		}

		private DatumDescriptor CreateTimeStamp() {
			// For example, a hold time of 0.5 and a duration of 10 give a time range of 0.5 to
			// 10.5. Without a sampling setup, the range is 0 to 1.
			double start = (sampling != null) ? sampling.HoldTime.Value : 0.0;
			double stop = ((sampling != null) ? sampling.Duration.Value : 1.0) + start;

			return SamplingNumberDataDecoder.CreateDatum(timeStampName, start, stop);
		}

		private void PresetMm10(ChannelCollection monitored) {
			if (monitored.Count == 0)
				throw new IvtSamplingMonitoringException();

			// For example, 3 channels with 4000 samples give 12000, which is above 10001 and
			// throws.
			if (monitored.Count * sampling.SampleCount > MaxMonitoringTotal)
				throw new IvtSamplingMonitoringTotalOutOfRangeException(1.0, MaxMonitoringTotal);

			// High-speed sampling allows only one monitored channel.
			if (sampling.IsHighSpeedSampling && monitored.Count > 1)
				throw new SmuHighSpeedLinearSamplingMonitoringException();

			this.mm10.Channels = monitored;
		}

		private int PredicateMonitorCount() {
			return sequence.GetMonitoredChannels().Count;
		}

		private Mm10 mm10;
		private string timeStampName;
		private SmuSamplingSetup sampling;
	}
}
