/*
 * Holds per-channel pulse setups, a shared Spg command object that carries the pulse period, and
 * an optional link to the bias setup that supplies each channel's pulse bias. Align makes the
 * sequence mirror the bias entries whose Bias is their PulseBias, in bias order, and Associate
 * stores the bias setup used later. SetUp(pulseCount) presets and inspects the entries, copies
 * each pulse's base level into its matching pulse bias, then sets each entry up for sampling or
 * plain output with the shared period. A non-empty sequence needs Associate first, or
 * SetUp(pulseCount) throws.
 */
using System;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{


public class MultiChannelSpguPulseSetup : Setup, IMultiChannelSpguPulseSetup
{


    /// <summary>
    /// Fixed list of suggested periods from 2 µs to 10 s, returned by Periods. Its ends match the
    /// limits that InspectPeriod enforces.
    /// </summary>
    private static readonly IQualifiedDouble[] typicalPeriods = {
        new FullScaleQualifiedDouble(2.0E-6),
        new FullScaleQualifiedDouble(1.0E-5),
        new FullScaleQualifiedDouble(1.0E-4),
        new FullScaleQualifiedDouble(1.0E-3),
        new FullScaleQualifiedDouble(1.0E-2),
        new FullScaleQualifiedDouble(1.0E-1),
        new FullScaleQualifiedDouble(1.0),
        new FullScaleQualifiedDouble(10.0)
    };

    private SpguPulseSetupSequence  sequence;
    /// <summary>
    /// Shared command object whose Period is used by every entry's setup.
    /// </summary>
    private Intrinsics.Spg          spg;
    /// <summary>
    /// Set only by Associate. The copy constructor resets it to null, so a clone must be associated
    /// again.
    /// </summary>
    private MultiChannelBiasSetup   bias;


    ////////////////////////////////////////////////////////////////
    //
    // INSTANCE INITIALIZATION
    //


    public MultiChannelSpguPulseSetup()
        :
        this(new NullSetupContext())
    {
    }
    
    public MultiChannelSpguPulseSetup(ISetupContext context)
        :
        this(context, new SpguPulseSetupSequence())
    {
    }

    public MultiChannelSpguPulseSetup(ISetupContext context, 
                                      SpguPulseSetupSequence sequence)
        :
        base(context)
    {
        (this.sequence = sequence).Preset(context);

        spg = new Intrinsics.Spg();
        bias = null;
    }


    protected MultiChannelSpguPulseSetup(MultiChannelSpguPulseSetup x)
        :
        base(x)
    {
        sequence = (SpguPulseSetupSequence) x.sequence.Clone();
        spg = (Intrinsics.Spg) x.spg.Clone();

        bias = null;
    }


    ////////////////////////////////////////////////////////////////
    //
    // INSTANCE PROPERTIES
    //


    #region IMultiChannelSpguPulseSetup Members


    ISpguPulseSetupSequence IMultiChannelSpguPulseSetup.Sequence
    {
        get { return sequence; }
    }


    /// <summary>
    /// Pulse switching is always reported as unavailable.
    /// </summary>
    bool IMultiChannelSpguPulseSetup.PulseSwitchCapable 
    {
        get { return false; }
    }
    

    #endregion
    public virtual IQualifiedDouble Period
    {
        get { return spg.Period; }

        // The setter stores the value without the 2 µs to 10 s check that SetPeriod applies.
        set { spg.Period = value; }
    }


    public IQualifiedDouble[] Periods
    {
        get { return typicalPeriods; }
    }


    public SpguPulseSetupSequence Sequence
    {
        get { return sequence; }
    }


    ////////////////////////////////////////////////////////////////
    //
    // INSTANCE OPERATIONS
    //


    public override object Clone()
    {
        return new MultiChannelSpguPulseSetup(this);
    }


    public override void Preset(ISetupContext context)
    {
        base.Preset(context);

        Preset();
    }


    #region IMultiChannelSpguPulseSetup Members


    public void Associate(MultiChannelBiasSetup bias)
    {
        Throw.ForNull(bias);

        this.bias = bias;
    }


    public void Align(MultiChannelBiasSetup bias)
    {
        BiasSetupSequence biasSequence = bias.Sequence;
        int index = 0;

        for (int i = 0; i < biasSequence.Count; i++) {

            SpguVBiasSetup spguBias = biasSequence[i] as SpguVBiasSetup;
            // Only entries whose Bias is their PulseBias object take part. Other SpguVBiasSetup
            // entries are treated like non-SPGU ones and drop out of the sequence.
            if (spguBias != null && spguBias.Bias == spguBias.PulseBias) {

                int j = sequence.IndexOf(spguBias.SpguDscr);

                if (j < 0) {
                    sequence.Insert(index, spguBias.SpguDscr.Clone());
                }
                else if (j != index) {
                    sequence.Move(j, index);                                        
                    sequence[index].SpguDscr = spguBias.SpguDscr.Clone();
                }
                else {
                    sequence[j].SpguDscr = spguBias.SpguDscr.Clone();
                }

                index++;
            }
        }

        if (sequence.Count > index) {
            sequence.RemoveRange(index, sequence.Count - index);
        }
    }


    #endregion
    #region Setup Members

    /// <summary>
    /// Each entry inspects itself first, then its enabled primary source is checked against the
    /// shared period.
    /// </summary>
    public void Inspect()
    {
        for (int i = 0; i < sequence.Count; i++) {

            SpguPulseSetup setup = sequence[i];

            setup.Inspect();
            InspectPulse(setup);
        }
    }


    public override void SetUp()
    {
        // Do nothing emptily because it must not be called directly
        // generically but rather setting up with the pulse count of 
        // the MP is needed. 
    }


    public void SetUp(int pulseCount)
    {
        // An empty sequence returns before presetting or inspecting.
        if (sequence.Count == 0) {
            return;
        }

        Preset();

        Inspect();

        for (int i = 0; i < sequence.Count; i++) {

            SpguPulseSetup setup = sequence[i];
            // Every pulse entry needs a matching pulse bias from the associated setup. Without
            // Associate, or with no match, InvalidOperationException is thrown.
            SpguVPulseBiasSetup bias = FindBiasFor(setup.SpguDscr);
            if (bias == null) {
                throw new InvalidOperationException();
            }

            // The pulse's base level is written into the bias before the pulse itself is set up.
            bias.Base = setup.Primary.Base;

            // This granularity of distinction is NECESSARY.
            if (bias.Sampling) {
                // Sampling biases use the sampling form of setup. Both forms receive the shared
                // period and the pulse count, which MultiChannelSpguSetup passes as 0 for
                // continuous output.
                setup.SetUpForSampling(spg.Period, pulseCount);
            }
            else {
                setup.SetUp(spg.Period, pulseCount);
            }
        }
    }


    #endregion
    /// <summary>
    /// Unlike the Period setter, this path validates the period before storing it.
    /// </summary>
    protected void SetPeriod(IQualifiedDouble value)
    {
        spg.Period = InspectPeriod(value);
    }
    

    private void Preset()
    {
        sequence.Preset(Context);
    }
    

    private SpguVPulseBiasSetup FindBiasFor(ISpguDescriptor spguDscr)
    {
        if (bias == null) {
            return null;
        }

        for (int i = 0; i < bias.Sequence.Count; i++) {

            SpguVBiasSetup setup = bias.Sequence[i] as SpguVBiasSetup;

            // Returns the first bias whose descriptor equals the given one and whose Bias is its
            // PulseBias, the same filter Align uses.
            if (setup != null && 
                setup.SpguDscr.Equals(spguDscr) && 
                setup.Bias == setup.PulseBias) {
                return setup.PulseBias;
            }
        }

        return null;
    }


    private IQualifiedDouble InspectPeriod(IQualifiedDouble period)
    {
        double min = 2.0E-6;
        double max = 10.0;

        // Bounds are inclusive: 2 µs and 10 s pass, while 1 µs throws
        // SpguPulsePeriodOutOfRangeException carrying both limits.
        if (!InRange(period,
                     SpguPulseTraits.PeriodTraits.CreateValue(min),
                     SpguPulseTraits.PeriodTraits.CreateValue(max))) {
            throw new SpguPulsePeriodOutOfRangeException(min, max);
        }

        return period;
    }


    private void InspectPulse(SpguPulseSetup setup)
    {
        // A disabled primary source is not checked against the period.
        if (!setup.Primary.Enabled) {
            return;
        }

        InspectPulseSource(setup.Primary);
    }


    private void InspectPulseSource(SpguPulseSourceSetup source)
    {
        // The trailing time is weighted by 1.25. For example, a delay of 1 µs, a width of 5 µs and
        // a trailing time of 2 µs give 8.5 µs.
        double transient =
            source.Delay.Value +
            source.Width.Value +
            source.Trailing.Value * 1.25;

        // The nested Min reduces to 1 ns, so the allowed overshoot is 0.5 ns. With a 10 µs period,
        // a transient of up to 10.0005 µs passes.
        if (transient - spg.Period.Value  >
            Math.Min(1.0E-9, 
                     Math.Min(
                        1.0E-7, 
                        Math.Min(1.0E-7, 1.0E-7))) / 2) {
            throw new SpguPulseSourceProtrudingPulseException(source.SpguDscr.VName);
        }
    }


    /// <summary>
    /// Compares raw Value fields only, with both ends inclusive.
    /// </summary>
    private static bool InRange(IQualifiedDouble value, 
                                IQualifiedDouble min, 
                                IQualifiedDouble max)
    {
        return value.Value >= min.Value && value.Value <= max.Value; 
    }


}


}
