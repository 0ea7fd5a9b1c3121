/*
 * Holds both a current-sweep and a voltage-sweep secondary setup for one SMU descriptor and treats
 * only one of them as effective, as chosen by the effective switch. Inspect, ConfineSourceRange,
 * CollectCurrentCompliance and SetUp act only on the effective sweep, and only when it is enabled.
 * Preset and Disable reach both sweeps. A new instance starts with the current sweep effective.
 */
namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
    using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
    using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
    using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;


    public class SecondaryIvSweepSetup : Setup, ISecondaryIvSweepSetup {
        public enum SetupSwitch {
            ISweep,
            VSweep
        }


        public SecondaryIvSweepSetup() :
            this(new NullSetupContext(),SmuDescriptor.CreateVirtual()) {
        }

        public SecondaryIvSweepSetup(ISetupContext context, SmuDescriptor smuDscr) :
            base(context) {
            Throw.ForNull(smuDscr);
            iSweep=new SmuSecondaryISweepSetup(context,smuDscr);
            vSweep=new SmuSecondaryVSweepSetup(context,smuDscr);
            effective=SetupSwitch.ISweep;
        }

        /// <summary>
        /// Reuses the given sweep objects. Each one is preset with the context first and then bound
        /// to smuDscr, so the descriptor set here is not replaced by the preset.
        /// </summary>
        protected SecondaryIvSweepSetup(ISetupContext context,
            SmuDescriptor smuDscr, SmuSecondaryISweepSetup iSweep, SmuSecondaryVSweepSetup vSweep) :
            base(context) {
            Throw.ForNullArgs(smuDscr,iSweep,vSweep);
            this.iSweep=iSweep;
            this.iSweep.Preset(context);
            this.iSweep.SmuDscr=smuDscr;
            this.vSweep=vSweep;
            this.vSweep.Preset(context);
            this.vSweep.SmuDscr=smuDscr;
            effective=SetupSwitch.ISweep;
        }

        /// <summary>
        /// Both sweeps are cloned, so the copy and the source can be changed independently; the
        /// effective choice is copied as it is.
        /// </summary>
        protected SecondaryIvSweepSetup(SecondaryIvSweepSetup x) :
            base(x) {
            iSweep=(SmuSecondaryISweepSetup)x.iSweep.Clone();
            vSweep=(SmuSecondaryVSweepSetup)x.vSweep.Clone();
            effective=x.effective;
        }


        ISmuSecondarySweepSetup ISecondaryIvSweepSetup.Sweep {
            get { return Sweep; }
        }

        public SmuSecondarySweepSetup Sweep {
            get { return GetEffectiveSweep(); }
            // Only the two held instances are accepted, compared with ==. Assigning any other
            // object, even a clone of one of them, throws ArgumentException.
            set { SetEffectiveSweep(value); }
        }

        public SetupSwitch Effective {
            get { return effective; }
            // The setter accepts any enum value; a value other than ISweep or VSweep makes later
            // calls to GetEffectiveSweep throw InvalidOperationException.
            set { effective=value; }
        }

        ISmuSecondaryISweepSetup ISecondaryIvSweepSetup.ISweep {
            get { return ISweep; }
        }

        public SmuSecondaryISweepSetup ISweep {
            get { return iSweep; }
        }

        ISmuSecondaryVSweepSetup ISecondaryIvSweepSetup.VSweep {
            get { return VSweep; }
        }

        public SmuSecondaryVSweepSetup VSweep {
            get { return vSweep; }
        }


        public override object Clone() {
            return new SecondaryIvSweepSetup(this);
        }

        public void Disable() {
            iSweep.Enabled=false;
            vSweep.Enabled=false;
        }

        public void Inspect() {
            SmuSecondarySweepSetup x=GetEffectiveSweep();
            if (x.Enabled) x.Inspect();
        }

        public void ConfineSourceRange() {
            SmuSecondarySweepSetup x=GetEffectiveSweep();
            if (x.Enabled) x.ConfineSourceRange();
        }

        public void CollectCurrentCompliance(CurrentComplianceTable table) {
            // Only a voltage sweep adds an entry. When the current sweep is effective, the table
            // is left unchanged.
            if (GetEffectiveSweep() is SmuSecondaryVSweepSetup) {
                SmuSecondaryVSweepSetup x=(SmuSecondaryVSweepSetup)GetEffectiveSweep();
                if (x.Enabled) table.Add(SecureSmu(x.SmuDscr),x.Compliance.Value);
            }
        }

        public override void Preset(ISetupContext context) {
            base.Preset(context);
            Preset();
        }

        public override void SetUp() {
            SmuSecondarySweepSetup x=GetEffectiveSweep();
            // The effective sweep is preset with the current Context right before its own SetUp. A
            // disabled sweep is neither preset nor set up.
            if (x.Enabled) {
                x.Preset(Context);
                x.SetUp();
            }
        }


        private void Preset() {
            iSweep.Preset(Context);
            vSweep.Preset(Context);
        }

        private SmuSecondarySweepSetup GetEffectiveSweep() {
            switch (effective) {
                case SetupSwitch.ISweep:
                    return iSweep;
                case SetupSwitch.VSweep:
                    return vSweep;
                default:
                    throw new System.InvalidOperationException();
            }
        }

        private void SetEffectiveSweep(SmuSecondarySweepSetup x) {
            if (x==iSweep) {
                effective=SetupSwitch.ISweep;
                return;
            }
            if (x==vSweep) {
                effective=SetupSwitch.VSweep;
                return;
            }
            throw new System.ArgumentException();
        }

        private SmuSecondaryISweepSetup iSweep;
        private SmuSecondaryVSweepSetup vSweep;
        private SetupSwitch effective;
    }
}
