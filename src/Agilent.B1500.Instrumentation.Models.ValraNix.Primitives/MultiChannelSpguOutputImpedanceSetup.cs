/*
 * Holds one output-impedance setup per Spgu descriptor and keeps that list in step with a bias
 * setup. Align walks the bias sequence and reorders, inserts and trims entries so the list mirrors
 * the SpguVBiasSetup entries in bias order. SetUp presets the list with the current context and
 * then sets up each entry in order, while Inspect passes straight through to every entry.
 */
using System;

using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{


public class MultiChannelSpguOutputImpedanceSetup : Setup, IMultiChannelSpguOutputImpedanceSetup
{


    SpguOutputImpedanceSetupSequence    sequence;


    ////////////////////////////////////////////////////////////////
    //
    // INSTANCE INITIALIZATION
    //


    public MultiChannelSpguOutputImpedanceSetup()
        :
        this(new NullSetupContext())
    {
    }

    public MultiChannelSpguOutputImpedanceSetup(ISetupContext context)
        :
        this(context, new SpguOutputImpedanceSetupSequence())
    {
    }

    /// <summary>
    /// The given sequence is preset with the context as it is stored.
    /// </summary>
    public MultiChannelSpguOutputImpedanceSetup(
            ISetupContext context, 
            SpguOutputImpedanceSetupSequence sequence)
        :
        base(context)
    {
        (this.sequence = sequence).Preset(context);
    }


    protected MultiChannelSpguOutputImpedanceSetup(
            MultiChannelSpguOutputImpedanceSetup x)
        :
        base(x)
    {
        // The copy gets a clone of the source's sequence instead of the same instance.
        sequence = (SpguOutputImpedanceSetupSequence) x.sequence.Clone();
    }


    ////////////////////////////////////////////////////////////////
    //
    // INSTANCE PROPERTIES
    //


    #region IMultiChannelSpguOutputImpedanceSetup Members


    ISpguOutputImpedanceSetupSequence IMultiChannelSpguOutputImpedanceSetup.Sequence
    {
        get { return sequence; }
    }


    #endregion
    public SpguOutputImpedanceSetupSequence Sequence
    {
        get { return sequence; }
    }


    ////////////////////////////////////////////////////////////////
    //
    // INSTANCE OPERATIONS
    //


    public override object Clone()
    {
        return new MultiChannelSpguOutputImpedanceSetup(this);
    }


    public override void Preset(ISetupContext context)
    {
        base.Preset(context);

        Preset();
    }


    #region IMultiChannelSpguOutputImpedanceSetup Members


    public void Align(MultiChannelBiasSetup bias)
    {
        BiasSetupSequence biasSequence = bias.Sequence;
        // index is the next position to fill. It advances only for SpguVBiasSetup entries, so
        // other bias entries leave no gap.
        int index = 0;

        for (int i = 0; i < biasSequence.Count; i++) {

            SpguVBiasSetup spguBias = biasSequence[i] as SpguVBiasSetup;
            if (spguBias != null) {

                int j = sequence.IndexOf(spguBias.SpguDscr);

                // Missing descriptors are inserted at index and misplaced ones are moved there. In
                // every case the stored descriptor ends up as a clone of the bias one. For
                // example, with sequence {B,A} and bias {A,B}, A moves from 1 to 0, and B is then
                // already at 1.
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

        // Entries past index have no matching bias entry and are removed. For example, five
        // entries with three matches drop the last two.
        if (sequence.Count > index) {
            sequence.RemoveRange(index, sequence.Count - index);
        }
    }


    #endregion
    #region Setup Members


    public void Inspect()
    {
        for (int i = 0; i < sequence.Count; i++) {
            sequence[i].Inspect();
        }
    }


    /// <summary>
    /// No error query follows the per-entry setups here.
    /// </summary>
    public override void SetUp()
    {
        Preset();

        for (int i = 0; i < sequence.Count; i++) {
            sequence[i].SetUp();
        }
    }

    #endregion
    private void Preset()
    {
        sequence.Preset(Context);
    }


}


}
