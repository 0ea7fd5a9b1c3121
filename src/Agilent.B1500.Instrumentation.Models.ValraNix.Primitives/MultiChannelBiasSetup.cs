/*
 * Holds an ordered sequence of per-channel bias setups and passes each multi-channel operation on
 * to its entries in sequence order. Dependent entries are skipped for range confinement and for
 * data collection and selection, while subordination and inspection reach every entry. SetUp
 * presets the sequence with the current context and drops GnduSmu and VmuSmu units. It sets up the
 * remaining channels except the last, checking errors after each one, then queues a time-stamp
 * reset if the mainframe supports it and finishes with WrapUp on the last sourcing channel.
 */
using System;
using System.Collections;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
public class MultiChannelBiasSetup : Setup, IMultiChannelBiasSetup
{


    private BiasSetupSequence   sequence;


    ////////////////////////////////////////////////////////////////
    //
    // INSTANCE INITIALIZATION
    //


    public MultiChannelBiasSetup()
        :
        this(new NullSetupContext())
    {
    }

    public MultiChannelBiasSetup(ISetupContext context)
        :
        this(context, new BiasSetupSequence())
    {
    }
    
    /// <summary>
    /// Rejects a null sequence, then stores it and presets it with the given context in a single
    /// step.
    /// </summary>
    protected MultiChannelBiasSetup(ISetupContext context, 
                                    BiasSetupSequence sequence)
        :
        base(context)
    {
        Throw.ForNull(sequence);

        (this.sequence = sequence).Preset(context);
    }


    protected MultiChannelBiasSetup(MultiChannelBiasSetup x)
        :
        base(x)
    {
        // The copy takes a clone of the source's sequence rather than sharing the same instance.
        sequence = (BiasSetupSequence) x.sequence.Clone();
    }


    ////////////////////////////////////////////////////////////////
    //
    // INSTANCE PROPERTIES
    //


    #region IMultiChannelBiasSetup Members


    IBiasSetupSequence IMultiChannelBiasSetup.Sequence
    {
        get { return sequence; }
    }


    #endregion
    public BiasSetupSequence Sequence
    {
        get { return sequence; }
    }


    ////////////////////////////////////////////////////////////////
    //
    // INSTANCE OPERATIONS
    //


    public override object Clone()
    {
        return new MultiChannelBiasSetup(this);
    }


    /// <summary>
    /// The base preset runs first, then the sequence is preset with the Context property.
    /// </summary>
    public override void Preset(ISetupContext context)
    {
        base.Preset(context);

        Preset();
    }


    #region IMultiChannelBiasSetup Members


    /// <summary>
    /// Every entry is subordinated, including dependent ones.
    /// </summary>
    public void Subordinate(ResourceDescriptorSet dscrs)
    {
        for (int i = 0; i < sequence.Count; i++) {

            sequence[i].Subordinate(dscrs);
        }
    }


    /// <summary>
    /// Only independent entries confine their source range; dependent entries are left untouched.
    /// </summary>
    public void ConfineSourceRange()
    {
        for (int i = 0; i < sequence.Count; i++) {

            if (!sequence[i].Dependent) {
                sequence[i].ConfineSourceRange();
            }
        }
    }


    /// <summary>
    /// Dependent entries contribute no data descriptors to the collection.
    /// </summary>
    public void CollectData(DatumDescriptorSet collection)
    {
        Throw.ForNull(collection);

        for (int i = 0; i < sequence.Count; i++) {

            if (!sequence[i].Dependent) {
                sequence[i].CollectData(collection);
            }
        }
    }


    /// <summary>
    /// Builds the returned reader from the generators of independent entries. An entry that returns
    /// null for the selection adds nothing.
    /// </summary>
    public IChannelDataReader SelectData(DatumDescriptorSet selection)
    {
        Throw.ForNull(selection);

        var generators = new ChannelDataGeneratorSet();

        for (int i = 0; i < sequence.Count; i++) {

            if (!sequence[i].Dependent) {

                var generator = sequence[i].SelectDatum(selection);

                if (generator != null) {
                    // If Add raises ArgumentException, it is rethrown as
                    // DuplicateDataNameException naming the generator's datum. This happens, for
                    // example, when two channels yield a datum with the same name.
                    try {
                        generators.Add(generator);
                    }
                    catch (ArgumentException) {
                        throw new DuplicateDataNameException(generator.DatumDscr.Name);
                    }
                }
            }
        }

        return generators;
    }


    #endregion
    /// <summary>
    /// Only SmuIvBiasSetup entries report current compliance; other channel types are skipped.
    /// </summary>
    public void CollectCurrentCompliance(CurrentComplianceTable table)
    {
        for (int i = 0; i < sequence.Count; i++) {

            SmuIvBiasSetup setup = sequence[i] as SmuIvBiasSetup;
            if (setup != null) {
                setup.CollectCurrentCompliance(table);
            }
        }
    }


    #region IMultiChannelBiasSetup Members


    public void Inspect()
    {
        for (int i = 0; i < sequence.Count; i++) {
            sequence[i].Inspect();
        }
    }


    #endregion
    #region Setup Members


    public override void SetUp()
    {
        Preset();

        // GnduSmu and VmuSmu units are left out, so only the remaining channels are driven below,
        // in their original order.
        ArrayList sourcing = new ArrayList();
        for (int i = 0; i < sequence.Count; i++) {
            if (!(sequence[i].ChannelUnit is GnduSmu) &&
                !(sequence[i].ChannelUnit is VmuSmu)) {
                sourcing.Add(sequence[i]);
            }
        }

        BiasSetupSequence sourcingSequence = new BiasSetupSequence(
                (ChannelUnitBiasSetup[]) sourcing.ToArray(typeof(ChannelUnitBiasSetup)));

        // With no sourcing channels, end is -1 and nothing is sent. With three channels, indexes 0
        // and 1 get SetUp and index 2 gets WrapUp.
        int end = sourcingSequence.Count - 1;
        if (end >= 0) {
            
            int i;
            ChannelUnitBiasSetup setup;
            for (i = 0; i < end; i++) {
                setup = sourcingSequence[i];
                setup.SetUp();
                setup.ThrowOnError();
            }

            // The time-stamp reset is queued after the earlier channels are set up and before the
            // last one wraps up.
            ResetTimeStamp();

            setup = sourcingSequence[end];
            setup.WrapUp();
            setup.ThrowOnError();
        }
    }


    public override void ThrowOnError()
    {
        // The error query timeout scales with sequence size. Four entries wait four default
        // periods, and an empty sequence still waits one.
        ThrowOnError(DefaultErrorQueryTimeout * (sequence.Count == 0 ? 1 : sequence.Count));
    }


    #endregion
    /// <summary>
    /// The Tsr command is enqueued on Context.Cuio only when the mainframe reports time-stamp
    /// capability.
    /// </summary>
    private void ResetTimeStamp()
    {
        if (Context.Configuration.MainFrame.TimeStampCapable) {
            Context.Cuio.Enqueue(new Intrinsics.Tsr());
        }
    }


    private void Preset()
    {
        sequence.Preset(Context);
    }


}


}
