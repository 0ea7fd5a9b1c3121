/*
 * Combines a current-source and a voltage-source bias setup for one SMU. The effective switch
 * chooses which of the two answers queries and runs Inspect, SetUp, WrapUp, data collection and
 * datum selection. The descriptor setter, Preset, pulse clearing, compliance-side masking and the
 * step index query go to both children, so switching effective keeps the other child's settings in
 * line. SetUp and WrapUp preset the effective child with this setup's Context just before running
 * it.
 */
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using System;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    public class SmuIvBiasSetup : ChannelUnitBiasSetup, ISmuIvBiasSetup
    {
        /// <summary>
        /// Both children exist for the whole lifetime and keep their own settings while the other
        /// one is effective.
        /// </summary>
        private SmuIBiasSetup iBias;
        private SmuVBiasSetup vBias;
        /// <summary>
        /// Selects the child that does the work; every constructor except the copy starts it at
        /// IBias.
        /// </summary>
        private SetupSwitch effective;
        /// <summary>
        /// When set, WrapUp does nothing and Mutable reports false.
        /// </summary>
        private bool dependent;

        public SmuIvBiasSetup() :
            this(new NullSetupContext(), Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface.SmuDescriptor.CreateVirtual())
        { }

        public SmuIvBiasSetup(ISetupContext context, Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface.SmuDescriptor smuDscr) :
            base(context)
        {
            Verify.NotNull(smuDscr);
            iBias = new SmuIBiasSetup(context, smuDscr);
            vBias = new SmuVBiasSetup(context, smuDscr);
            effective = SetupSwitch.IBias;
            dependent = false;
        }

        protected SmuIvBiasSetup(ISetupContext context, Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface.SmuDescriptor smuDscr, SmuIBiasSetup iBias, SmuVBiasSetup vBias) :
            base(context)
        {
            // Checked before any child is used. The injected children are then preset with this
            // context and rebound to smuDscr.
            Throw.ForNullArgs(smuDscr, iBias, vBias);
            (this.iBias = iBias).Preset(context);
            this.iBias.SmuDscr = smuDscr;
            (this.vBias = vBias).Preset(context);
            this.vBias.SmuDscr = smuDscr;
            effective = SetupSwitch.IBias;
            dependent = false;
        }

        protected SmuIvBiasSetup(SmuIvBiasSetup x) : base(x)
        {
            // Each child is replaced by the result of its own Clone; the effective and dependent
            // values are copied as they are.
            iBias = (SmuIBiasSetup)x.iBias.Clone();
            vBias = (SmuVBiasSetup)x.vBias.Clone();
            effective = x.effective;
            dependent = x.dependent;
        }

        // - SetupBase
        public override bool Dependent { get => dependent; set => dependent = value; }

        // - ChannelUnitBiasSetup
        public override bool Mutable => GetEffectiveBias().SmuDscr.Qualifier is Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface.VmuQualifier ? false : !dependent && !InCommonMode;

        // - ISmuIvBiasSetup I/F
        ISmuDescriptor ISmuIvBiasSetup.SmuDscr => GetEffectiveBias().SmuDscr;
        public string IName => GetEffectiveBias().IName;
        public string VName => GetEffectiveBias().VName;
        public Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface.SmuDescriptor SmuDscr
        {
            get => GetEffectiveBias().SmuDscr;
            // Writes to both children so that switching effective keeps them on the same SMU.
            set
            {
                Throw.ForNull(value);
                iBias.SmuDscr = value;
                vBias.SmuDscr = value;
            }
        }
        public Agilent.B1500.DataModels.IDescriptor SourceMode
        {
            get => GetEffectiveBias().SourceMode;
            // Any mode that does not equal iBias.SourceMode selects the voltage bias.
            set => SetEffectiveBias(value);
        }
        public Agilent.B1500.DataModels.IDescriptorSet SourceModes => SmuOpModes.SourceModes;
        ISmuBiasSetup ISmuIvBiasSetup.Bias => GetEffectiveBias();
        public SmuBiasSetup Bias
        {
            get => GetEffectiveBias();
            set => SetEffectiveBias(value);
        }
        /// <summary>
        /// Not validated; a value outside the enum makes every call through GetEffectiveBias throw
        /// InvalidOperationException.
        /// </summary>
        public SetupSwitch Effective { get => effective; set => effective = value; }
        ISmuIBiasSetup ISmuIvBiasSetup.IBias => iBias;
        public SmuIBiasSetup IBias => iBias;
        ISmuVBiasSetup ISmuIvBiasSetup.VBias => vBias;
        public SmuVBiasSetup VBias => vBias;
        /// <summary>
        /// Reads true only while the voltage bias is effective and in common mode. Setting true
        /// also switches to the voltage bias. Setting false leaves effective unchanged and clears
        /// the flag only when the voltage bias is effective.
        /// </summary>
        public bool InCommonMode
        {
            get => effective == SetupSwitch.VBias && vBias.InCommonMode;
            set
            {
                if (value)
                {
                    effective = SetupSwitch.VBias;
                    vBias.InCommonMode = true;
                }
                else
                {
                    if (effective == SetupSwitch.VBias) vBias.InCommonMode = false;
                }
            }
        }
        /// <summary>
        /// Both children are cleared, whichever one is effective.
        /// </summary>
        public void ClearPulsed()
        {
            if (iBias.Pulsed) iBias.Pulsed = false;
            if (vBias.Pulsed) vBias.Pulsed = false;
        }
        /// <summary>
        /// Applied to both children, whichever one is effective; UnmaskComplianceSide reverses it
        /// the same way.
        /// </summary>
        public void MaskComplianceSide()
        {
            iBias.MaskingComplianceSide = true;
            vBias.MaskingComplianceSide = true;
        }
        public void UnmaskComplianceSide()
        {
            iBias.MaskingComplianceSide = false;
            vBias.MaskingComplianceSide = false;
        }
        public override void ConfineSourceRange() => GetEffectiveBias().ConfineSourceRange();
        public override void CollectData(Agilent.B1500.DataModels.DatumDescriptorSet collection) => GetEffectiveBias().CollectData(collection);
        public override ChannelDataGenerator SelectDatum(Agilent.B1500.DataModels.DatumDescriptorSet selection) => GetEffectiveBias().SelectDatum(selection);
        /// <summary>
        /// Given to both children so that either can use it once it becomes effective.
        /// </summary>
        public void SetStepIndexQuery(ChannelDataGenerator.IndexQuery query)
        {
            iBias.SetStepIndexQuery(query);
            vBias.SetStepIndexQuery(query);
        }

        // - ISetup
        public override void Preset(ISetupContext context)
        {
            base.Preset(context);
            Preset();
        }
        public override void Inspect() => GetEffectiveBias().Inspect();
        /// <summary>
        /// The effective child is preset with this setup's Context right before SetUp.
        /// </summary>
        public override void SetUp()
        {
            var x = GetEffectiveBias();
            x.Preset(Context);
            x.SetUp();
        }
        public override void WrapUp()
        {
            // Skipped entirely when the setup is dependent.
            if (!dependent)
            {
                var x = GetEffectiveBias();
                x.Preset(Context);
                x.WrapUp();
            }
        }

        /// <summary>
        /// An entry is added only when the voltage bias is effective: its Smu with its compliance
        /// value.
        /// </summary>
        public void CollectCurrentCompliance(CurrentComplianceTable table)
        {
            if (GetEffectiveBias() is SmuVBiasSetup x) table.Add(x.Smu, x.Compliance.Value);
        }

        // - ICloneable
        public override object Clone() => new SmuIvBiasSetup(this);


        // - ChannelUnitBiasSetup
        protected override ChannelUnit GetChannelUnit() => GetEffectiveBias().Smu;
        protected override ResourceDescriptor GetResDscr() => GetEffectiveBias().SmuDscr;
        /// <summary>
        /// Only a ValraNix SmuDescriptor is accepted. It is assigned through SmuDscr, so both
        /// children change.
        /// </summary>
        protected override void SetResDscr(ResourceDescriptor value)
        {
            Throw.ForNull(value);
            if (value is Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface.SmuDescriptor x)
            {
                SmuDscr = x;
            }
            else throw new ArgumentException();
        }

        // ----
        private void Preset()
        {
            iBias.Preset(Context);
            vBias.Preset(Context);
        }

        /// <summary>
        /// Throws InvalidOperationException if effective holds a value outside the enum.
        /// </summary>
        private SmuBiasSetup GetEffectiveBias()
        {
            switch (effective)
            {
                case SetupSwitch.VBias: return vBias;
                case SetupSwitch.IBias: return iBias;
                default: throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Compares by reference. Only the two held children are accepted; anything else throws
        /// ArgumentException.
        /// </summary>
        private void SetEffectiveBias(ISmuBiasSetup x)
        {
            if (x == vBias)
            {
                effective = SetupSwitch.VBias;
            }
            else if (x == iBias)
            {
                effective = SetupSwitch.IBias;
            }
            else throw new ArgumentException();
        }

        private void SetEffectiveBias(Agilent.B1500.DataModels.IDescriptor sourceMode)
        {
            if (iBias.SourceMode.Equals(sourceMode))
            {
                effective = SetupSwitch.IBias;
            }
            else
            {
                effective = SetupSwitch.VBias;
            }
        }

        private static void Fallback(SmuIvBiasSetup sender, EventArgs e)
        { }

        public enum SetupSwitch
        {
            IBias = 0,
            VBias = 1,
        }
    }
}
