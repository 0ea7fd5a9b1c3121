/*
 * Models an HRSMU channel unit and its high-resolution ADC settings. HrSmuPortProvider builds
 * ports only for HrSmu units. HrSmuCollection gathers HrSmu units from channels whose queried
 * model is "HRSMU", and HrSmu supplies its traits, descriptor and monitor-data decoders.
 * HrAdcSetup owns one auto, one manual and one PLC integration-time setup. On SetUp it writes its
 * auto-zero command, then presets and sets up only the setup chosen by Effective, which turns its
 * range-checked coefficient into Sit and Sli commands.
 */
using System;

using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    /// <summary>
    /// Every method returns null instead of throwing when the unit or intrinsic is not an HrSmu, or
    /// when the intrinsic is null.
    /// </summary>
    public class HrSmuPortProvider : ISmuPortProvider
    {
        /// <summary>
        /// Needs a non-null intrinsic whose Smu is an HrSmu; the voltage standby port receives both
        /// that unit and the intrinsic itself.
        /// </summary>
        public ChannelUnitPort CreateStandbyOn(SmuVStepBiasIntrinsic intrinsic)
        {
            if (intrinsic != null && intrinsic.Smu is HrSmu)
                return new SmuVStandbyPort(intrinsic.Smu as HrSmu, intrinsic);
            else
                return null;
        }

        /// <summary>
        /// Current counterpart of the voltage overload above, producing an SmuIStandbyPort from the
        /// same checks.
        /// </summary>
        public ChannelUnitPort CreateStandbyOn(SmuIStepBiasIntrinsic intrinsic)
        {
            if (intrinsic != null && intrinsic.Smu is HrSmu)
                return new SmuIStandbyPort(intrinsic.Smu as HrSmu, intrinsic);
            else
                return null;
        }

        /// <summary>
        /// This method and the two below all yield a plain SmuPort for the unit, with no standby
        /// behaviour attached.
        /// </summary>
        public ChannelUnitPort CreateNonStandbyOn(ChannelUnit unit, ChannelUnitPort currentPort)
        {
            if (unit is HrSmu)
                return new SmuPort(unit as HrSmu);
            else
                return null;
        }

        public ChannelUnitPort CreateStandbyOff(ChannelUnit unit)
        {
            if (unit is HrSmu)
                return new SmuPort(unit as HrSmu);
            else
                return null;
        }

        public ChannelUnitPort CreateNonStandbyOff(ChannelUnit unit, ChannelUnitPort currentPort)
        {
            if (unit is HrSmu)
                return new SmuPort(unit as HrSmu);
            else
                return null;
        }
    }

    public class HrSmu : Smu, IHrSmu
    {
        public HrSmu() { }
        public HrSmu(Channel channel) : this(channel, null) { }
        public HrSmu(Channel channel, string revision) : base(channel, revision) { }

        /// <summary>
        /// One static traits object is shared by every HrSmu instance, so Traits returns the same
        /// reference for all of them.
        /// </summary>
        private static readonly HrSmuTraits traits = new HrSmuTraits();
        public override SmuTraits Traits { get { return traits; } }
        public override SmuMonitorDataDecoder CreateImDataDecoder(Agilent.B1500.DataModels.DatumDescriptor datumDscr)
        {
            return new HrSmuImDataDecoder(datumDscr);
        }

        public override SmuMonitorDataDecoder CreateVmDataDecoder(Agilent.B1500.DataModels.DatumDescriptor datumDscr)
        {
            return new HrSmuVmDataDecoder(datumDscr);
        }

        public override SmuDescriptor CreateDescriptor(int number)
        {
            return SmuDescriptor.CreateHr(number);
        }

        /// <summary>
        /// Same literal that HrSmuCollection.Collect compares against the queried model, so units
        /// it creates report the model they were collected under.
        /// </summary>
        protected override string GetModel()
        {
            return "HRSMU";
        }
    }

    public class HrSmuCollection : ChannelUnitCollection, IChannelUnitCollectable, IHrSmuCollection
    {
        public HrSmuCollection() { }
        public HrSmuCollection(params HrSmu[] units) : base(units) { }
        protected HrSmuCollection(HrSmuCollection x) : base(x) { }

        #region IHrSmuCollection members

        IHrSmu IHrSmuCollection.this[int index] { get { return this[index]; } }

        #endregion

        /// <summary>
        /// Hides the base indexer to return HrSmu; the cast throws InvalidCastException if the base
        /// ever holds another unit type at that index.
        /// </summary>
        public new HrSmu this[int index] { get { return (HrSmu)base[index]; } }

        /// <summary>
        /// Explicit interface form forwards to the typed ToArray, so callers through
        /// IChannelUnitCollectable get an HrSmu[] seen as ChannelUnit[] through array covariance.
        /// </summary>
        ChannelUnit[] IChannelUnitCollectable.ToArray()
        {
            return ToArray();
        }

        public new HrSmu[] ToArray()
        {
            return (HrSmu[])base.ToArray(typeof(HrSmu));
        }

        public override object Clone()
        {
            return new HrSmuCollection(this);
        }

        /// <summary>
        /// Adds a new HrSmu for ch only when the queried model is exactly "HRSMU" and ch is not yet
        /// present; otherwise returns false. Calling twice with the same channel adds it once and
        /// returns true, then false.
        /// </summary>
        public bool Collect(Channel ch, UntQR untQR)
        {
            try
            {
                if (untQR.Model != "HRSMU" || 0 <= IndexOf(ch))
                    return false;

                Add(new HrSmu(ch, untQR.Revision));
                return true;
            }
            catch (NullReferenceException)
            {
                throw new ArgumentNullException();
            }
        }
    }

    public class HrAdcSetup : Setup, IHrAdcSetup
    {
        private readonly Az az;

        /// <summary>
        /// Selects which of the three integration-time setups is in effect; Auto is the default
        /// after every constructor except the copy constructor.
        /// </summary>
        public enum SetupSwitch
        {
            Auto, Manual, Plc
        }
        private HrAdcAutoIntegTimeSetup auto;
        private HrAdcManualIntegTimeSetup manual;
        private HrAdcPlcIntegTimeSetup plc;
        private SetupSwitch effective;

        public HrAdcSetup() : this(new NullSetupContext()) { }
        public HrAdcSetup(ISetupContext context) : base(context)
        {
            az = new Az();
            auto = new HrAdcAutoIntegTimeSetup(context);
            manual = new HrAdcManualIntegTimeSetup(context);
            plc = new HrAdcPlcIntegTimeSetup(context);
            effective = SetupSwitch.Auto;
        }

        /// <summary>
        /// Lets a subclass supply its own integration-time setups, each passed through
        /// Verify.NotNull before being stored.
        /// </summary>
        protected HrAdcSetup(ISetupContext context, HrAdcAutoIntegTimeSetup auto, HrAdcManualIntegTimeSetup manual, HrAdcPlcIntegTimeSetup plc)
            : base(context)
        {
            az = new Az();
            this.auto = (HrAdcAutoIntegTimeSetup)Verify.NotNull(auto);
            this.manual = (HrAdcManualIntegTimeSetup)Verify.NotNull(manual);
            this.plc = (HrAdcPlcIntegTimeSetup)Verify.NotNull(plc);
            effective = SetupSwitch.Auto;
        }

        /// <summary>
        /// Deep copy: the auto-zero command and all three setups are cloned, so a clone and its
        /// source never share a setup object; the selection carries over.
        /// </summary>
        protected HrAdcSetup(HrAdcSetup x) : base(x)
        {
            az = (Az)x.az.Clone();
            auto = (HrAdcAutoIntegTimeSetup)x.auto.Clone();
            manual = (HrAdcManualIntegTimeSetup)x.manual.Clone();
            plc = (HrAdcPlcIntegTimeSetup)x.plc.Clone();
            effective = x.effective;
        }

        #region IHrAdcSetup members

        /// <summary>
        /// Looks the value up in Switch.Set and stores the set's own element; a descriptor not
        /// found there throws ArgumentException and leaves the switch unchanged.
        /// </summary>
        Agilent.B1500.DataModels.IDescriptor IHrAdcSetup.AutoZeroSwitch { get { return AutoZeroSwitch; } set { int index = Switch.Set.IndexOf(value); if (index < 0) throw new ArgumentException(); AutoZeroSwitch = Switch.Set[index]; } }
        Agilent.B1500.DataModels.IDescriptorSet IHrAdcSetup.AutoZeroSwitches { get { return Switch.Set; } }

        IHrAdcAutoIntegTimeSetup IHrAdcSetup.Auto { get { return auto; } }
        IHrAdcManualIntegTimeSetup IHrAdcSetup.Manual { get { return manual; } }
        IHrAdcPlcIntegTimeSetup IHrAdcSetup.Plc { get { return plc; } }

        #endregion

        public Switch AutoZeroSwitch { get { return az.OffsetCancel; } set { az.OffsetCancel = Verify.NotNull(value); } }

        /// <summary>
        /// Reading returns the selected setup's mode; writing selects by mode, and an unrecognised
        /// mode selects Auto rather than throwing.
        /// </summary>
        public virtual Agilent.B1500.DataModels.IDescriptor Mode
        {
            get { return GetEffectiveIntegTime().Mode; }
            set { SetEffectiveIntegTime(value); }
        }

        public Agilent.B1500.DataModels.IDescriptorSet Modes { get { return HrAdcIntegTimeSetup.IntegrationMode.Set; } }

        /// <summary>
        /// The setter compares by reference against this instance's own three setups, so passing a
        /// setup taken from another HrAdcSetup, including a clone, throws ArgumentException.
        /// </summary>
        public IHrAdcIntegTimeSetup IntegTime { get { return GetEffectiveIntegTime(); } set { SetEffectiveIntegTime(value); } }
        public SetupSwitch Effective { get { return effective; } set { effective = value; } }

        public HrAdcAutoIntegTimeSetup Auto { get { return auto; } }
        public HrAdcManualIntegTimeSetup Manual { get { return manual; } }
        public HrAdcPlcIntegTimeSetup Plc { get { return plc; } }

        /// <summary>
        /// base.Preset runs first, then the private Preset re-presets all three setups with
        /// Context, not only the selected one.
        /// </summary>
        public override void Preset(ISetupContext context)
        {
            base.Preset(context);
            Preset();
        }
        /// <summary>
        /// The auto-zero command is written first; then the selected setup is preset with this
        /// setup's context before its SetUp writes Sit and Sli. The other two setups write nothing.
        /// </summary>
        public override void SetUp()
        {
            Context.Cuio.Write(az);
            HrAdcIntegTimeSetup setup = GetEffectiveIntegTime();
            setup.Preset(Context);
            setup.SetUp();
        }

        public override object Clone()
        {
            return new HrAdcSetup(this);
        }
        private void Preset()
        {
            auto.Preset(Context);
            manual.Preset(Context);
            plc.Preset(Context);
        }

        /// <summary>
        /// Effective is public and unchecked, so a value cast from outside the three members
        /// reaches the default and throws InvalidOperationException.
        /// </summary>
        private HrAdcIntegTimeSetup GetEffectiveIntegTime()
        {
            switch (effective)
            {
                case SetupSwitch.Auto: return auto;
                case SetupSwitch.Manual: return manual;
                case SetupSwitch.Plc: return plc;
                default: throw new InvalidOperationException();
            }
        }

        private void SetEffectiveIntegTime(IHrAdcIntegTimeSetup x)
        {
            if (x == auto)
                effective = SetupSwitch.Auto;
            else if (x == manual)
                effective = SetupSwitch.Manual;
            else if (x == plc)
                effective = SetupSwitch.Plc;
            else
                throw new ArgumentException();
        }

        /// <summary>
        /// Manual is checked first, then Plc; any descriptor matching neither, the Auto mode
        /// included, selects Auto.
        /// </summary>
        private void SetEffectiveIntegTime(Agilent.B1500.DataModels.IDescriptor mode)
        {
            if (manual.Mode.Equals(mode))
                effective = SetupSwitch.Manual;
            else if (plc.Mode.Equals(mode))
                effective = SetupSwitch.Plc;
            else
                effective = SetupSwitch.Auto;
        }
    }

    public abstract class HrAdcIntegTimeSetup : Setup, IHrAdcIntegTimeSetup
    {
        public class IntegrationMode
        {
            public static readonly Agilent.B1500.DataModels.IDescriptor Auto;
            public static readonly Agilent.B1500.DataModels.IDescriptor Manual;
            public static readonly Agilent.B1500.DataModels.IDescriptor Plc;

            public static readonly Agilent.B1500.DataModels.IDescriptorSet Set;
            /// <summary>
            /// Builds the set in the order Auto, Manual, Plc; the three static fields are the same
            /// instances held in Set, so comparisons against them match members of Set.
            /// </summary>
            static IntegrationMode()
            {
                Agilent.B1500.DataModels.DescriptorSet d = new Agilent.B1500.DataModels.DescriptorSet();
                d.Add(Auto = new Agilent.B1500.DataModels.Descriptor("AUTO"));
                d.Add(Manual = new Agilent.B1500.DataModels.Descriptor("MANUAL"));
                d.Add(Plc = new Agilent.B1500.DataModels.Descriptor("PLC"));

                Set = d;
            }

            /// <summary>
            /// Linear search comparing each member's ToString() to value with case-sensitive string
            /// equality; returns null when no member matches.
            /// </summary>
            public static Agilent.B1500.DataModels.IDescriptor FindInSet(string value)
            {
                for (int i = 0; i < Set.Count; i++)
                {
                    if ((Set[i]).ToString() == value)
                    {
                        return Set[i];
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Starts at 1, which lies inside the range of every subclass.
        /// </summary>
        private int coeff;
        public abstract Agilent.B1500.DataModels.IDescriptor Mode { get; }

        protected HrAdcIntegTimeSetup(ISetupContext context) : base(context)
        {
            coeff = 1;
        }
        protected HrAdcIntegTimeSetup(HrAdcIntegTimeSetup x) : base(x)
        {
            coeff = x.coeff;
        }

        /// <summary>
        /// The setter rounds with Math.Round's default to-even rule before the range check: 2.5
        /// becomes 2 and 3.5 becomes 4. 127.4 rounds to 127, which passes for Auto or Manual but
        /// throws for Plc.
        /// </summary>
        public virtual Agilent.B1500.DataModels.IQualifiedDouble Coeff
        {
            get { return new Agilent.B1500.DataModels.IntegralQualifiedDouble(CoeffValue); }
            set { CoeffValue = (int)Math.Round(Verify.NotNull(value).Value); }
        }

        /// <summary>
        /// Sit is optional and written before Sli only when present; Sli is always written.
        /// </summary>
        public override void SetUp()
        {
            if (Sit != null)
            {
                Context.Cuio.Write(Sit);
            }
            Context.Cuio.Write(Sli);

            CommitSetting();
        }

        protected void CommitSetting()
        {
        }

        protected int CoeffValue
        {
            get { return coeff; }
            // Rejects values outside MinCoeff to MaxCoeff without changing coeff; the exception
            // carries this setup's Mode and both bounds.
            set
            {
                if (value < MinCoeff || MaxCoeff < value)
                    throw new HrAdcIntegTimeCoeffOutOfRangeException(Mode, MinCoeff, MaxCoeff);
                coeff = value;
            }
        }

        protected abstract int MinCoeff { get; }
        protected abstract int MaxCoeff { get; }
        protected abstract Sit Sit { get; }
        protected abstract Sli Sli { get; }
    }

    /// <summary>
    /// Auto mode accepts coefficients 1 to 127, but it sends only an Sli with Medium integration
    /// and never a Sit.
    /// </summary>
    public class HrAdcAutoIntegTimeSetup : HrAdcIntegTimeSetup, IHrAdcAutoIntegTimeSetup
    {
        public HrAdcAutoIntegTimeSetup() : this(new NullSetupContext()) { }
        public HrAdcAutoIntegTimeSetup(ISetupContext context) : base(context) { }
        protected HrAdcAutoIntegTimeSetup(HrAdcAutoIntegTimeSetup x) : base(x){ }

        public override Agilent.B1500.DataModels.IDescriptor Mode { get { return IntegrationMode.Auto; } }

        public override object Clone()
        {
            return new HrAdcAutoIntegTimeSetup(this);
        }

        protected override int MinCoeff { get { return 1; } }
        protected override int MaxCoeff { get { return 127; } }

        /// <summary>
        /// Builds a fresh Sli on each read, so a caller changing the returned command does not
        /// affect later reads.
        /// </summary>
        protected override Sli Sli
        {
            get
            {
                Sli x = new Sli();
                x.IntegrationType = IntegrationType.Medium;
                return x;
            }
        }

        protected override Sit Sit { get { return null; } }
    }

    /// <summary>
    /// Manual mode sends an Sli with Short integration plus an SitShort whose Factor is the
    /// coefficient, which ranges from 1 to 127.
    /// </summary>
    public class HrAdcManualIntegTimeSetup : HrAdcIntegTimeSetup, IHrAdcManualIntegTimeSetup
    {
        public HrAdcManualIntegTimeSetup() : this(new NullSetupContext()) { }
        public HrAdcManualIntegTimeSetup(ISetupContext context) : base(context) { }
        protected HrAdcManualIntegTimeSetup(HrAdcManualIntegTimeSetup x) : base(x) { }

        public override Agilent.B1500.DataModels.IDescriptor Mode { get { return IntegrationMode.Manual; } }

        protected override int MinCoeff { get { return 1; } }
        protected override int MaxCoeff { get { return 127; } }

        public override object Clone()
        {
            return new HrAdcManualIntegTimeSetup(this);
        }

        protected override Sli Sli
        {
            get
            {
                Sli x = new Sli();
                x.IntegrationType = IntegrationType.Short;
                return x;
            }
        }

        protected override Sit Sit
        {
            get
            {
                SitShort x = new SitShort();
                x.Factor = CoeffValue;
                return x;
            }
        }
    }

    /// <summary>
    /// PLC mode allows coefficients 1 to 100, with the Sit and Sli commands depending on whether
    /// the coefficient is 1.
    /// </summary>
    public class HrAdcPlcIntegTimeSetup : HrAdcIntegTimeSetup, IHrAdcPlcIntegTimeSetup
    {
        public HrAdcPlcIntegTimeSetup() : this(new NullSetupContext()) { }
        public HrAdcPlcIntegTimeSetup(ISetupContext context) : base(context) { }
        protected HrAdcPlcIntegTimeSetup(HrAdcPlcIntegTimeSetup x) : base(x) { }

        public override Agilent.B1500.DataModels.IDescriptor Mode { get { return IntegrationMode.Plc; } }

        protected override int MinCoeff { get { return 1; } }
        protected override int MaxCoeff { get { return 100; } }

        public override object Clone()
        {
            return new HrAdcPlcIntegTimeSetup(this);
        }

        /// <summary>
        /// Coefficient 1 gives Medium integration and no Sit; anything above 1 gives Long. For
        /// example, 1 writes only Sli(Medium), while 10 writes an SitLong followed by Sli(Long).
        /// </summary>
        protected override Sli Sli
        {
            get
            {
                Sli x = new Sli();
                x.IntegrationType = (CoeffValue == 1) ? IntegrationType.Medium : IntegrationType.Long;
                return x;
            }
        }

        protected override Sit Sit
        {
            get
            {
                if (CoeffValue == 1) return null;

                SitLong x = new SitLong();
                // Reads the line frequency from Context.Cuio on every access, so the computed time
                // follows the context current at SetUp.
                x.IntegrationTime = Sit.NPlcToSeconds(CoeffValue, Context.Cuio.LineFrequency);
                return x;
            }
        }
    }

    /// <summary>
    /// Maps the voltage range code in data.C to its full scale in volts, five codes from 2 V to 200
    /// V; any other code throws ArgumentException.
    /// </summary>
    public class HpSmuVmDataDecoder : SmuMonitorDataDecoder
    {
        public HpSmuVmDataDecoder() { }
        public HpSmuVmDataDecoder(Agilent.B1500.DataModels.DatumDescriptor datumDscr) : base(datumDscr) { }

        protected override double GetRangeFullScale(DataFmtXBin6B data)
        {
            switch ((DataFmtXBin6B.VRangeCodes)data.C)
            {
                case DataFmtXBin6B.VRangeCodes.V2V: return 2.0;
                case DataFmtXBin6B.VRangeCodes.V20V: return 20.0;
                case DataFmtXBin6B.VRangeCodes.V40V: return 40.0;
                case DataFmtXBin6B.VRangeCodes.V100V: return 100.0;
                case DataFmtXBin6B.VRangeCodes.V200V: return 200.0;

                default: throw new ArgumentException();
            }
        }
    }

    /// <summary>
    /// Maps the current range code in data.C to its full scale in amperes, eleven codes a decade
    /// apart from 10 pA to 100 mA; for example, I1uA gives 1E-6. Any other code throws
    /// ArgumentException.
    /// </summary>
    public class HrSmuImDataDecoder : SmuMonitorDataDecoder
    {
        public HrSmuImDataDecoder() { }
        public HrSmuImDataDecoder(Agilent.B1500.DataModels.DatumDescriptor datumDscr) : base(datumDscr) { }

        protected override double GetRangeFullScale(DataFmtXBin6B data)
        {
            switch ((DataFmtXBin6B.IRangeCodes)data.C)
            {
                case DataFmtXBin6B.IRangeCodes.I10pA: return 0.01E-9;
                case DataFmtXBin6B.IRangeCodes.I100pA: return 0.1E-9;
                case DataFmtXBin6B.IRangeCodes.I1nA: return 1E-9;
                case DataFmtXBin6B.IRangeCodes.I10nA: return 10E-9;
                case DataFmtXBin6B.IRangeCodes.I100nA: return 100E-9;
                case DataFmtXBin6B.IRangeCodes.I1uA: return 1E-6;
                case DataFmtXBin6B.IRangeCodes.I10uA: return 10E-6;
                case DataFmtXBin6B.IRangeCodes.I100uA: return 100E-6;
                case DataFmtXBin6B.IRangeCodes.I1mA: return 1E-3;
                case DataFmtXBin6B.IRangeCodes.I10mA: return 10E-3;
                case DataFmtXBin6B.IRangeCodes.I100mA: return 100E-3;

                default: throw new ArgumentException();
            }
        }
    }
}
