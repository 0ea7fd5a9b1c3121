/*
 * Satisfies IWaitTimeSetup while doing nothing: every setter discards its value, coefficient and
 * offset getters return NaN marked invalid, stat getters return Switch.On, and SetUp is empty.
 */
namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	using Agilent.B1500.DataModels;
	using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

	public class WaitTimeSetupStub : Setup, IWaitTimeSetup {
		/// <summary>
		/// Supplies a NullSetupContext so the stub can be built with no context at hand.
		/// </summary>
		public WaitTimeSetupStub(): this(new NullSetupContext()) {}
		public WaitTimeSetupStub(ISetupContext context): base(context) {}
		/// <summary>
		/// Clone relies on this copy constructor; the class has no fields of its own, so only base
		/// state carries over.
		/// </summary>
		public WaitTimeSetupStub(WaitTimeSetupStub x): base(x) {}

		public virtual IQualifiedDouble SourceCoeff {
			set {}
			// Each read builds a new object, and the InvalidValidityQualifier tells callers the
			// NaN is not a usable value.
			get { return new IntegralQualifiedDouble(double.NaN, new InvalidValidityQualifier()); }
		}
		public virtual IQualifiedDouble SourceOffset {
			set {}
			get { return new IntegralQualifiedDouble(double.NaN, new InvalidValidityQualifier()); }
		}
		public virtual IDescriptor SourceStat {
			set {}
			// Returns On whatever was assigned, since the setter drops the value.
			get { return Switch.On; }
		}
		public IDescriptorSet SourceStats {
			get { return Switch.Set; }
		}
		public virtual IQualifiedDouble MonitorCoeff {
			set {}
			get { return new IntegralQualifiedDouble(double.NaN, new InvalidValidityQualifier()); }
		}
		public virtual IQualifiedDouble MonitorOffset {
			set {}
			get { return new IntegralQualifiedDouble(double.NaN, new InvalidValidityQualifier()); }
		}
		public virtual IDescriptor MonitorStat {
			set {}
			get { return Switch.On; }
		}
		public IDescriptorSet MonitorStats {
			get { return Switch.Set; }
		}

		public override object Clone() {
			return new WaitTimeSetupStub(this);
		}

		public override void SetUp() {}
	}
}
