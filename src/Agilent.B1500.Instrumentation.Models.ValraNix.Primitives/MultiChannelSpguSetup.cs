/*
 * Groups the run control, pulse and output-impedance setups for Spgu channels and drives them in a
 * fixed order. Align and Associate pass a bias setup to the children that use it, and Preset
 * passes the current context to all three. SetUp runs only when at least one pulse entry exists.
 * It inspects everything, writes a clear command to each configured Spgu channel, derives a pulse
 * count from the run mode, sets up output impedance and then sets up the pulses. Load and Alwg
 * views return null.
 */
using System;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
public class MultiChannelSpguSetup : Setup, IMultiChannelSpguSetup
{


    private SpguRunControlSetup     runControl;
    private MultiChannelSpguPulseSetup   pulses;
    private MultiChannelSpguOutputImpedanceSetup outputImpedance;


    ////////////////////////////////////////////////////////////////
    //
    // CONSTRUCTORS & DESTRUCTOR
    //


    public MultiChannelSpguSetup()
        :
        this(new NullSetupContext())
    {
    }

    public MultiChannelSpguSetup(ISetupContext context)
        :
        base(context)
    {
        runControl = new SpguRunControlSetup(context);
        pulses = new MultiChannelSpguPulseSetup(context);
        outputImpedance = new MultiChannelSpguOutputImpedanceSetup(context);
    }


    protected MultiChannelSpguSetup(ISetupContext context, 
                                SpguRunControlSetup runControl,
                                MultiChannelSpguPulseSetup pulses,
                                MultiChannelSpguOutputImpedanceSetup outputImpedance)
        :
        base(context)
    {
        Throw.ForNullArgs(runControl, pulses);

        // Each child is stored and then preset with the shared context.
        this.runControl = runControl;
        runControl.Preset(context);

        this.pulses = pulses;
        pulses.Preset(context);

        this.outputImpedance = outputImpedance;
        outputImpedance.Preset(context);
    }


    protected MultiChannelSpguSetup(MultiChannelSpguSetup x)
        :
        base(x)
    {
        // The copy clones all three children rather than sharing them.
        runControl = (SpguRunControlSetup) x.runControl.Clone();
        pulses = (MultiChannelSpguPulseSetup) x.pulses.Clone();
        outputImpedance = (MultiChannelSpguOutputImpedanceSetup) x.outputImpedance.Clone();
    }


    #region IMultiChannelSpguSetup Members


    ISpguRunControlSetup IMultiChannelSpguSetup.RunControl
    {
        get { return runControl; }
    }


    public SpguRunControlSetup RunControl
    {
        get { return runControl; }
    }


    IMultiChannelSpguLoadSetup IMultiChannelSpguSetup.Load 
    {
        get { return null; }
    }


    IMultiChannelSpguPulseSetup IMultiChannelSpguSetup.Pulse 
    {
        get { return pulses; }
    }


    public MultiChannelSpguPulseSetup Pulse
    {
        get { return pulses; }
    }


    IMultiChannelSpguAlwgSetup IMultiChannelSpguSetup.Alwg 
    {
        get { return null; }
    }


    IMultiChannelSpguOutputImpedanceSetup IMultiChannelSpguSetup.OutputImpedance
    {
        get { return outputImpedance; }
    }


    public MultiChannelSpguOutputImpedanceSetup OutputImpedance
    {
        get { return outputImpedance; }
    }


    /// <summary>
    /// True only when the pulse sequence has entries; output-impedance entries alone do not make
    /// the setup operative.
    /// </summary>
    public bool Operative
    {
        get { return GetOperative(); }
    }


    #endregion
    public override object Clone()
    {
        return new MultiChannelSpguSetup(this);
    }


    public override void Preset(ISetupContext context)
    {
        base.Preset(context);

        Preset();
    }


    public void Align(MultiChannelBiasSetup bias)
    {
        Throw.ForNull(bias);

        // Pulses are aligned before output impedance. The two use different filters, so their
        // sequences can differ in length.
        pulses.Align(bias);
        outputImpedance.Align(bias);
    }


    public void Associate(MultiChannelBiasSetup bias)
    {
        Throw.ForNull(bias);

        // Only the pulse setup keeps the bias link, which its SetUp needs to find pulse biases.
        pulses.Associate(bias);
    }


    #region IMultiChannelSpguSetup Members


    public void Inspect()
    {
        runControl.Inspect();
        pulses.Inspect();
        outputImpedance.Inspect();
    }


    #endregion
    #region Setup Members


    public override void SetUp()
    {
        if (GetOperative()) {
            Inspect();
            // Clears every configured Spgu channel after inspection and before any new settings
            // are sent.
            ClearSettings();

            int pulseCount;
            // Continuous mode gives a pulse count of 0, and burst mode gives the burst count, so a
            // burst of 5 gives 5. Any other effective mode throws InvalidOperationException.
            if (runControl.Effective == runControl.Continuous) {
                pulseCount = 0;
            }
            else if (runControl.Effective == runControl.Burst) {
                pulseCount = RunControl.Burst.CountValue;
            }
            else {
                throw new InvalidOperationException();
            }

            // Output impedance is set before the pulses are set up.
            outputImpedance.SetUp();
            pulses.SetUp(pulseCount);
        }
    }


    #endregion
    private void ClearSettings()
    {
        // Reuses one Spg in clear mode and changes only its Channel before each Cuio.Write.
        Spgu[] spgus = Context.Configuration.GetSpgus();

        Intrinsics.Spg spg = new Intrinsics.Spg();
        spg.Mode = Intrinsics.SpguSource.Clear;

        foreach (Spgu spgu in spgus) {
            spg.Channel = spgu.Channel;
            Context.Cuio.Write(spg);
        }
    }

    private bool GetOperative()
    {
        return pulses.Sequence.Count > 0;
    }


    private void Preset()
    {
        // Presets the three children in the order run control, pulses, output impedance.
        runControl.Preset(Context);
        pulses.Preset(Context);
        outputImpedance.Preset(Context);
    }


}


}
