/*
 * Holds a current sweep and a voltage sweep for the same SMU, plus a switch that picks which one
 * is effective. Inspection, range confinement, data selection and setup all go to the effective
 * sweep, and both sweeps keep their own settings while inactive. A Wm object carries the
 * sweep-abort and post-sweep-output settings, and a separate switch holds bias retention. SetUp
 * presets and sets up the effective sweep, then writes the adjusted Wm through the context's Cuio.
 */
using System;
using Ag = Agilent.B1500;
using Agp = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agsp = Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agi = Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agpi = Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{


public class PrimaryIvSweepSetup :
    Setup, Agp.IPrimaryIvSweepSetup, Agp.IPostOutputSetup
{
    /// <summary>
    /// Both sweep setups exist for the whole life of the object; effective only chooses which one
    /// is used.
    /// </summary>
    private SmuPrimaryISweepSetup iSweep;
    private SmuPrimaryVSweepSetup vSweep;
    private SetupSwitch effective;

    /// <summary>
    /// Carries AutoSweepAbort and PostSweepOutput; AdjustWm may change it on read, and SetUp writes
    /// it out.
    /// </summary>
    private Agi.Wm wm;
    private Agi.Switch biasRetention;

    /// <summary>
    /// Set offers None and StopAnyAbnormal, while PowerCompliantSet offers only StopAnyAbnormal,
    /// which is the only choice left once a sweep is power compliant.
    /// </summary>
    protected class SweepStopCriterion
    {
        public static readonly Ag.DataModels.IDescriptor None;
        public static readonly Ag.DataModels.IDescriptor StopAnyAbnormal;

        public static readonly Ag.DataModels.IDescriptorSet Set;
        public static readonly Ag.DataModels.IDescriptorSet PowerCompliantSet;

        /// <summary>
        /// Each field is assigned inside the Add call, so the public fields and the set entries are
        /// the same instances, and PowerCompliantSet reuses the StopAnyAbnormal instance.
        /// </summary>
        static SweepStopCriterion()
        {
            Ag::DataModels.DescriptorSet set = new Ag::DataModels.DescriptorSet();
            set.Add(None              = Agsp.SweepStopCriterion.None             );
            set.Add(StopAnyAbnormal   = Agsp.SweepStopCriterion.StopAnyAbnormal  );
            Set                       = set;

            Ag::DataModels.DescriptorSet powerCompliantSet = new Ag::DataModels.DescriptorSet();
            powerCompliantSet.Add(StopAnyAbnormal);
            PowerCompliantSet = powerCompliantSet;
        }

        /// <summary>
        /// Searches only the full Set, not PowerCompliantSet.
        /// </summary>
        public static Ag::DataModels.IDescriptor FindInSet(string value)
        {
            return Agilent.B1500.DataModels.DescriptorFinder.Find(value, Set);
        }
    }


    public enum SetupSwitch
    {
        ISweep,
        VSweep
    }

    /// <summary>
    /// Builds a setup with a null context and a virtual SMU descriptor.
    /// </summary>
    public PrimaryIvSweepSetup()
        : this(new NullSetupContext(), Agpi.SmuDescriptor.CreateVirtual()) { }

    /// <summary>
    /// Both sweeps are built for the same SMU descriptor; the current sweep starts as effective and
    /// bias retention starts off.
    /// </summary>
    public PrimaryIvSweepSetup(
        ISetupContext context, Agpi.SmuDescriptor smuDscr)
        : base(context)
    {
        Throw.ForNull(smuDscr);

        iSweep   = new SmuPrimaryISweepSetup(context, smuDscr);
        vSweep   = new SmuPrimaryVSweepSetup(context, smuDscr);
        effective = SetupSwitch.ISweep;

        wm            = new Agi.Wm();
        biasRetention = Agi.Switch.Off;
    }

    /// <summary>
    /// Takes sweeps built by the caller, presets each with the context, and then assigns the SMU
    /// descriptor, so both sweeps end up on the given SMU.
    /// </summary>
    protected PrimaryIvSweepSetup(
        ISetupContext context,
        Agpi.SmuDescriptor smuDscr, SmuPrimaryISweepSetup iSweep, SmuPrimaryVSweepSetup vSweep)
        : base(context)
    {
        Throw.ForNullArgs(smuDscr, iSweep, vSweep);

        (this.iSweep = iSweep).Preset(context);
        this.iSweep.SmuDscr = smuDscr;

        (this.vSweep = vSweep).Preset(context);
        this.vSweep.SmuDscr = smuDscr;

        effective = SetupSwitch.ISweep;

        wm            = new Agi.Wm();
        biasRetention = Agi.Switch.Off;
    }

    /// <summary>
    /// Clones the sweeps and the Wm so the copy can be changed without touching the source; the
    /// switch fields are copied as they stand.
    /// </summary>
    protected PrimaryIvSweepSetup(PrimaryIvSweepSetup x)
        : base(x)
    {
        iSweep        = (SmuPrimaryISweepSetup)x.iSweep.Clone();
        vSweep        = (SmuPrimaryVSweepSetup)x.vSweep.Clone();
        effective     = x.effective;
        wm            = (Agi.Wm)x.wm.Clone();
        biasRetention = x.biasRetention;
    }

    public bool BiasRetentive
    {
        get { return biasRetention == Agi.Switch.On; }
        set { biasRetention = value ? Agi.Switch.On : Agi.Switch.Off; }
    }

    /// <summary>
    /// Explicit interface members expose the concrete sweeps through their interface types.
    /// </summary>
    Agp.ISmuPrimarySweepSetup Agp.IPrimaryIvSweepSetup.Sweep
    { get { return Sweep; } }

    /// <summary>
    /// The setter compares by reference, so only the iSweep or vSweep instance held here is
    /// accepted; any other object throws ArgumentException.
    /// </summary>
    public SmuPrimarySweepSetup Sweep
    {
        get    { return GetEffectiveSweep(); }
        set    { SetEffectiveSweep(value); }
    }

    /// <summary>
    /// Changing this swaps the target of Sweep, Inspect, SelectDatum and SetUp without resetting
    /// either sweep.
    /// </summary>
    public SetupSwitch Effective
    {
        get    { return effective; }
        set    { effective = value; }
    }

    Agp.ISmuPrimaryISweepSetup Agp.IPrimaryIvSweepSetup.ISweep
    { get { return ISweep; } }

    public SmuPrimaryISweepSetup ISweep
    { get { return iSweep; } }

    Agp.ISmuPrimaryVSweepSetup Agp.IPrimaryIvSweepSetup.VSweep
    { get { return VSweep; } }

    public SmuPrimaryVSweepSetup VSweep
    { get { return vSweep; } }

    /// <summary>
    /// The getter reads through AdjustWm, so while power compliant it forces AutoSweepAbort on and
    /// reports StopAnyAbnormal, even after None was set. The setter checks against the full Set,
    /// not StopConditions.
    /// </summary>
    public virtual Ag.DataModels.IDescriptor StopCondition
    {
        get {
            return AdjustWm().AutoSweepAbort.Equals(Agi.AutoSweepAbortSwitch.On)
                ? SweepStopCriterion.StopAnyAbnormal : SweepStopCriterion.None;
        }
        set {
            if (SweepStopCriterion.Set.IndexOf(value) < 0)
                throw new Agp.SmuSweepStopConditionOutOfOptionsException(
                    value, SweepStopCriterion.Set);

            wm.AutoSweepAbort = SweepStopCriterion.StopAnyAbnormal.Equals(value)
                ? Agi.AutoSweepAbortSwitch.On : Agi.AutoSweepAbortSwitch.Off;
        }
    }

    /// <summary>
    /// When power compliant, only StopAnyAbnormal is offered.
    /// </summary>
    public virtual Ag.DataModels.IDescriptorSet StopConditions
    {
        get {
            return PowerCompliant
                 ? SweepStopCriterion.PowerCompliantSet
                 : SweepStopCriterion.Set;
        }
    }

    /// <summary>
    /// A null value selects the StartValue post-sweep output.
    /// </summary>
    public virtual Ag.DataModels.IDescriptor PostOutput
    {
        get { return GetPostOutput(); }
        set {
            SetPostOutput((value == null) ? Agi.PostSweepOutput.StartValue : value);
        }
    }

    public virtual Ag.DataModels.IDescriptorSet PostOutputs
    { get { return Agi.PostSweepOutput.Set; } }

    /// <summary>
    /// A null value turns bias retention off.
    /// </summary>
    public virtual Ag.DataModels.IDescriptor BiasRetention
    {
        get { return GetBiasRetention(); }
        set { SetBiasRetention((value == null) ? Agi.Switch.Off : value); }
    }

    public Ag.DataModels.IDescriptorSet BiasRetentions
    { get { return Agi.Switch.Set; } }

    /// <summary>
    /// True when the effective sweep is power compliant, or when its synchronous output is enabled
    /// and power compliant.
    /// </summary>
    public bool PowerCompliant
    {
        get {
            return  Sweep.PowerCompliant
                || (Sweep.Synchronous.Enabled && Sweep.Synchronous.PowerCompliant);
        }
    }

    public override object Clone()
    { return new PrimaryIvSweepSetup(this); }

    public void Inspect()
    {
        GetEffectiveSweep().Inspect();
    }

    public void ConfineSourceRange()
    {
        GetEffectiveSweep().ConfineSourceRange();
    }

    /// <summary>
    /// Adds the source datum and then the compliance-side datum. A match already in the collection
    /// throws; if only the second matches, the first has already been added. Example: with the
    /// current sweep effective, it adds a current datum spanning Start to Stop and a voltage datum
    /// spanning plus and minus the current sweep's compliance.
    /// </summary>
    public void CollectData(Ag::DataModels.DatumDescriptorSet collection)
    {
        Ag.DataModels.DatumDescriptor ssDatum = CreateSsDatum();
        if (collection.IndexOf(ssDatum) >= 0)
            throw new Agp.DuplicateDataNameException(ssDatum.Name);
        collection.Add(ssDatum);

        Ag.DataModels.DatumDescriptor csDatum = CreateCsDatum();
        if (collection.IndexOf(csDatum) >= 0)
            throw new Agp.DuplicateDataNameException(csDatum.Name);
        collection.Add(csDatum);
    }

    public Agsp.ChannelDataGenerator SelectDatum(
        Ag.DataModels.DatumDescriptorSet selection)
    {
        return GetEffectiveSweep().SelectDatum(selection);
    }

    /// <summary>
    /// Adds entries only when the voltage sweep is effective, because its compliance is a current.
    /// The synchronous SMU is added only if it is enabled.
    /// </summary>
    public void CollectCurrentCompliance(CurrentComplianceTable table)
    {
        SmuPrimaryVSweepSetup effectiveVSweep
            = GetEffectiveSweep() as SmuPrimaryVSweepSetup;

        if (effectiveVSweep != null) {
            table.Add(SecureSmu(effectiveVSweep.SmuDscr), effectiveVSweep.Compliance.Value);

            if (effectiveVSweep.Synchronous.Enabled)
                table.Add(
                    SecureSmu(effectiveVSweep.Synchronous.SmuDscr),
                    effectiveVSweep.Synchronous.Compliance.Value);
        }
    }

    /// <summary>
    /// Presets the base first, then both sweeps, so the inactive sweep also receives the context.
    /// </summary>
    public override void Preset(ISetupContext context)
    {
        base.Preset(context);
        Preset();
    }

    /// <summary>
    /// The effective sweep is preset with the current Context before SetUp. Wm is written last,
    /// after AdjustWm has applied power compliance.
    /// </summary>
    public override void SetUp()
    {
        SmuPrimarySweepSetup setup = GetEffectiveSweep();
        setup.Preset(Context);
        setup.SetUp();
        Context.Cuio.Write(AdjustWm());
    }

    private void Preset()
    {
        iSweep.Preset(Context);
        vSweep.Preset(Context);
    }

    /// <summary>
    /// An enum value outside ISweep and VSweep, for example one made by a cast, throws
    /// InvalidOperationException.
    /// </summary>
    private SmuPrimarySweepSetup GetEffectiveSweep()
    {
        switch (effective) {
        case SetupSwitch.ISweep: return iSweep;
        case SetupSwitch.VSweep: return vSweep;
        default: throw new InvalidOperationException();
        }
    }

    private void SetEffectiveSweep(SmuPrimarySweepSetup x)
    {
             if (x == iSweep) effective = SetupSwitch.ISweep;
        else if (x == vSweep) effective = SetupSwitch.VSweep;
        else                  throw new ArgumentException();
    }

    /// <summary>
    /// The source datum follows the effective sweep: current for ISweep and voltage for VSweep.
    /// </summary>
    private Ag::DataModels.DatumDescriptor CreateSsDatum()
    {
        switch (effective) {
        case SetupSwitch.ISweep: return CreateIsDatum();
        case SetupSwitch.VSweep: return CreateVsDatum();
        default: throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// The compliance-side datum is the opposite quantity of the source: voltage for ISweep and
    /// current for VSweep.
    /// </summary>
    private Ag::DataModels.DatumDescriptor CreateCsDatum()
    {
        switch (effective) {
        case SetupSwitch.ISweep: return CreateVcDatum();
        case SetupSwitch.VSweep: return CreateIcDatum();
        default: throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// Min and max are taken straight from Start and Stop, so a descending sweep from 1e-3 to -1e-3
    /// gives a minimum of 1e-3 and a maximum of -1e-3.
    /// </summary>
    private Ag::DataModels.DatumDescriptor CreateIsDatum()
    {
        Ag.DataModels.QualifiedDoubleRange range
            = new Ag.DataModels.QualifiedDoubleRange();

        range.MinValue.Value = iSweep.Start.Value;
        range.MaxValue.Value = iSweep.Stop.Value;

        return new Ag::DataModels.DatumDescriptor(
            iSweep.DatumName, null, Ag.DataModels.PhysicalUnit.Current, range);
    }

    private Ag::DataModels.DatumDescriptor CreateVsDatum()
    {
        Ag.DataModels.QualifiedDoubleRange range
            = new Ag::DataModels.QualifiedDoubleRange();

        range.MinValue.Value = vSweep.Start.Value;
        range.MaxValue.Value = vSweep.Stop.Value;

        return new Ag::DataModels.DatumDescriptor(
            vSweep.DatumName, null, Ag.DataModels.PhysicalUnit.Voltage, range);
    }

    /// <summary>
    /// The measured current is named with the current sweep's DatumName. Its range is symmetric
    /// about the absolute voltage-sweep compliance, so a compliance of -0.1 gives -0.1 to 0.1.
    /// </summary>
    private Ag::DataModels.DatumDescriptor CreateIcDatum()
    {
        Ag.DataModels.QualifiedDoubleRange range
            = new Ag::DataModels.QualifiedDoubleRange();

        double compliance = Math.Abs(vSweep.Compliance.Value);
        range.MinValue.Value = -1.0 * compliance;
        range.MaxValue.Value =        compliance;

        return new Ag::DataModels.DatumDescriptor(
            iSweep.DatumName, null, Ag.DataModels.PhysicalUnit.Current, range);
    }

    /// <summary>
    /// The measured voltage is named with the voltage sweep's DatumName and bounded by plus and
    /// minus the absolute current-sweep compliance.
    /// </summary>
    private Ag::DataModels.DatumDescriptor CreateVcDatum()
    {
        Ag.DataModels.QualifiedDoubleRange range
            = new Ag::DataModels.QualifiedDoubleRange();

        double compliance = Math.Abs(iSweep.Compliance.Value);
        range.MinValue.Value = -1.0 * compliance;
        range.MaxValue.Value =        compliance;

        return new Ag::DataModels.DatumDescriptor(
            vSweep.DatumName, null, Ag.DataModels.PhysicalUnit.Voltage, range);
    }

    /// <summary>
    /// Changes the stored Wm. It can only turn AutoSweepAbort on, so the setting stays on after
    /// power compliance ends until StopCondition is set again.
    /// </summary>
    private Agi.Wm AdjustWm()
    {
        if (PowerCompliant) {
            wm.AutoSweepAbort = Agi.AutoSweepAbortSwitch.On;
        }
        return wm;
    }

    private Ag.DataModels.IDescriptor GetPostOutput()
    { return wm.PostSweepOutput; }

    /// <summary>
    /// Stores the set's own element at the matched index rather than the value passed in; values
    /// not in the set throw.
    /// </summary>
    private void SetPostOutput(Ag.DataModels.IDescriptor value)
    {
        int index = Agi.PostSweepOutput.Set.IndexOf(value);

        if (index < 0)
            throw new Agp.PostOutputOutOfOptionsException(
                value, Agi.PostSweepOutput.Set);

        wm.PostSweepOutput = Agi.PostSweepOutput.Set[index];
    }

    private Ag.DataModels.IDescriptor GetBiasRetention()
    { return biasRetention; }

    /// <summary>
    /// Like SetPostOutput, keeps the matching element of Switch.Set and throws when there is no
    /// match.
    /// </summary>
    private void SetBiasRetention(Ag.DataModels.IDescriptor value)
    {
        int index = Agi.Switch.Set.IndexOf(value);

        if (index < 0)
            throw new Agp.BiasRetentionOutOfOptionsException(
                value, Agi.Switch.Set);

        biasRetention = Agi.Switch.Set[index];
    }
}


}
