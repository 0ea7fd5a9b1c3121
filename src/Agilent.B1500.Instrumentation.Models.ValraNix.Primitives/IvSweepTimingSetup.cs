/*
 * Holds the sweep hold time and delay time in one Wt command and checks each value as it is set.
 * SetUp writes that command through the context's control unit I/O. ApplyTo copies only the hold
 * time into a pulse setup. The typical-value arrays are static and are returned as they are, so
 * every instance shares them.
 */
namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	using Agilent.B1500.DataModels;

	using Agilent.B1500.Instrumentation;
	using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

	public class IvSweepTimingSetup : Setup, IIvSweepTimingSetup {
		private static readonly IQualifiedDouble[] typicalHoldTimes
			= new IQualifiedDouble[]{
				new FullScaleQualifiedDouble(0.0),
				new FullScaleQualifiedDouble(1.0),
				new FullScaleQualifiedDouble(2.0),
				new FullScaleQualifiedDouble(5.0),
				new FullScaleQualifiedDouble(10.0),
				new FullScaleQualifiedDouble(20.0),
				new FullScaleQualifiedDouble(50.0),};

		private static readonly IQualifiedDouble[] typicalDelayTimes
			= new IQualifiedDouble[]{
				new FullScaleQualifiedDouble(0.0),
				new FullScaleQualifiedDouble(0.05),
				new FullScaleQualifiedDouble(0.1),
				new FullScaleQualifiedDouble(0.2),
				new FullScaleQualifiedDouble(0.5),
				new FullScaleQualifiedDouble(1.0),
				new FullScaleQualifiedDouble(2.0),};

		public IvSweepTimingSetup()
			: this(new NullSetupContext()) {
		}

		public IvSweepTimingSetup(ISetupContext context)
			: base(context) {
			wt = new Wt();
		}

		protected IvSweepTimingSetup(IvSweepTimingSetup x)
			: base(x) {
			// The Wt command is cloned so the copy's times can change without affecting the
			// source.
			this.wt = (Wt)x.wt.Clone();
		}

		// IIvSweepTimingSetup
		public virtual IQualifiedDouble HoldTime {
			get { return wt.HoldTime; }
			set {
				// A null value skips the range check and is stored as it is. The test accepts
				// values above -0.01 and below 655.36, so -0.005 and 655.355 both pass, while the
				// exception reports the bounds 0.0 and 655.35.
				if (value != null && !InHoldTimeRange(value.Value))
					throw new Spa.Primitives.ServiceInterface.SmuSweepHoldTimeOutOfRangeException(0.0, 655.35);

				wt.HoldTime = value;
			}
		}

		public IQualifiedDouble[] HoldTimes {
			get { return typicalHoldTimes; }
		}

		public virtual IQualifiedDouble DelayTime {
			get { return wt.DelayTime; }
			set {
				// The test accepts values above -0.0001 and below 65.5351. For example, 65.535
				// passes and 65.54 throws.
				if (value != null && !InDelayTimeRange(value.Value))
					throw new Spa.Primitives.ServiceInterface.SmuSweepDelayTimeOutOfRangeException(0.0, 65.535);

				wt.DelayTime = value;
			}
		}

		public IQualifiedDouble[] DelayTimes {
			get { return typicalDelayTimes; }
		}

		public override object Clone() {
			return new IvSweepTimingSetup(this);
		}

		// Setup
		public override void SetUp() {
			Context.Cuio.Write(wt);
		}

		// ForMainFrames
		public void ApplyTo(SmuIvPulseSetup pulse) {
			// A null pulse is ignored. The delay time is never copied to the pulse.
			if (pulse != null)
				pulse.Pulse.SetHoldTime(wt.HoldTime);
		}

		private static bool InHoldTimeRange(double value) {
			return value > -0.01
				&& value < 655.36;
		}

		private static bool InDelayTimeRange(double value) {
			return value > -0.0001
				&& value < 65.5351;
		}

		private Wt wt;
	}
}
