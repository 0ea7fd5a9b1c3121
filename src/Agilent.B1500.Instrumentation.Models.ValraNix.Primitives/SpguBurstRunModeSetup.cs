/*
 * Sets up SPGU burst run mode by storing a pulse count in an Spg object. Counts are limited to 1
 * through 65535 and offered together with a fixed list of typical values. Inspect accepts the
 * stored state as it is.
 */
using IQualifiedDouble = Agilent.B1500.DataModels.IQualifiedDouble;
using DoubleConverter = Agilent.B1500.DataModels.DoubleConverter;
using QualifiedDouble = Agilent.B1500.DataModels.QualifiedDouble;
using IntegralQualifiedDouble = Agilent.B1500.DataModels.IntegralQualifiedDouble;
using Spg = Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics.Spg;
using ISpguBurstRunModeSetup = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.ISpguBurstRunModeSetup;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	public class SpguBurstRunModeSetup : SpguRunModeSetup, ISpguBurstRunModeSetup {
		/// <summary>
		/// The Counts property returns this one shared array to every instance and every caller.
		/// </summary>
		static readonly IQualifiedDouble[] typicalCounts = new IQualifiedDouble[] {
			new IntegralQualifiedDouble(1),
			new IntegralQualifiedDouble(10),
			new IntegralQualifiedDouble(100),
			new IntegralQualifiedDouble(1000),
			new IntegralQualifiedDouble(10000),
		};
		Spg spg;

		public SpguBurstRunModeSetup() : this(new NullSetupContext()) {}

		public SpguBurstRunModeSetup(ISetupContext context) : base(context) {
			this.spg = new Spg();
		}

		protected SpguBurstRunModeSetup(SpguBurstRunModeSetup x) : base(x) {
			this.spg = (Spg) x.spg.Clone();
		}

		public virtual IQualifiedDouble Count {
			get {return new IntegralQualifiedDouble(this.spg.PulseCount);}
			set {
				// Null means 1. Other values are rounded with DoubleConverter.Round, cast to int
				// and range-checked, and the Spg keeps its old count if the check throws.
				this.spg.PulseCount = this.InspectCount(value == null?1:(int) DoubleConverter.Round(value.Value, 1));
			}
		}

		public IQualifiedDouble[] Counts {
			get {return typicalCounts;}
		}

		public int CountValue {
			get {
				return this.spg.PulseCount;
			}
		}

		public override object Clone() {
			return new SpguBurstRunModeSetup(this);
		}

		public override SpguRunModeSetup Inspect() {
			return this;
		}

		protected void SetCount(IQualifiedDouble value) {
			// Unlike the Count setter, this truncates through a plain cast, so 2.7 becomes 2.
			this.spg.PulseCount = this.InspectCount(value == null?1:(int)value.Value);
		}

		int InspectCount(int value) {
			int min = 1;
			int max = 65535;
			// Both bounds are inclusive: 0 and 65536 are rejected, 1 and 65535 are accepted.
			if(!InRange(value, min, max)) {
				throw new Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.SpguPulseCountOutOfRangeException(min, max);
			}
			return value;
		}

		static bool InRange(int value, int min, int max) {
			return value >= min && value <= max;
		}
	}
}
