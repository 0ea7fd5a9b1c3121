/*
 * Keeps an ordered list of per-channel port setups and switches instrument ports to match it.
 * Shift maps each entry to a ChannelUnitPort from the configuration's port map, or to a new one,
 * and works out which known ports are idle. It then damps retained ports that are going idle,
 * inactivates idle ports, activates the sequence's ports and sets up each entry. Every batch goes
 * through a Cuio queue that is opened, flushed and closed. SetDown, Retain and Stabilize reuse the
 * same port lookup, and a lazily built Smus view is dropped whenever the sequence may change.
 */
using System;

using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
public class MultiChannelPortSetup : Setup, IMultiChannelPortSetup
{


    private PortSetupSequence   sequence;
    /// <summary>
    /// Cached SMU-only extraction of sequence. Null means it has not been built yet or has been
    /// invalidated by ClearExtractions.
    /// </summary>
    private PortSetupSequence   smus;


    ////////////////////////////////////////////////////////////////
    //
    // INSTANCE INITIALIZATION
    //


    public MultiChannelPortSetup()
        :
        this(new NullSetupContext())
    {
    }

    public MultiChannelPortSetup(ISetupContext context)
        :
        this(context, new PortSetupSequence())
    {
    }
    
    protected MultiChannelPortSetup(ISetupContext context, 
                                    PortSetupSequence sequence)
        :
        base(context)
    {
        Throw.ForNull(sequence);

        (this.sequence = sequence).Preset(context);
        // Makes sure no Smus view is cached before the first access.
        ClearExtractions();
    }


    protected MultiChannelPortSetup(MultiChannelPortSetup x)
        :
        base(x)
    {
        sequence = (PortSetupSequence) x.sequence.Clone();
        ClearExtractions();
    }


    ////////////////////////////////////////////////////////////////
    //
    // INSTANCE PROPERTIES
    //


    #region IMultiChannelPortSetup Members


    IPortSetupSequence IMultiChannelPortSetup.Sequence
    {
        get { return sequence; }
    }


    public IPortSetupSequence Smus
    {
        // Built on first access by filtering the sequence with SmuConformity, then reused until
        // something clears it.
        get { return smus ?? (smus = sequence.Extract(new SmuConformity())); }
    }


    public IPortSetupSequence Cmus 
    {
        // No CMU view is offered; callers always get null.
        get { return null; }
    }


    #endregion
    public PortSetupSequence Sequence
    {
        // Callers can edit the returned sequence directly. For that reason the getter clears the
        // cached Smus view after the return value is taken, so the next Smus read rebuilds it.
        get {
            try {
                return sequence; 
            }
            finally {
                ClearExtractions();
            }
        }
    }
    

    ////////////////////////////////////////////////////////////////
    //
    // INSTANCE OPERATIONS
    //


    public override object Clone()
    {
        return new MultiChannelPortSetup(this);
    }


    public void Add(IResourceDescriptor resDscr)
    {
        // A descriptor that is already in the sequence is ignored, so no duplicates enter and the
        // cache is kept.
        if (sequence.IndexOf(resDscr) < 0) {

            sequence.Add(resDscr);
            ClearExtractions();
        }
    }


    public void Remove(IChannelUnitPortSetup setup)
    {
        // Removing a setup that is not in the sequence does nothing and leaves the cache in place.
        if (sequence.IndexOf(setup) >= 0) {
            
            sequence.Remove(setup);
            ClearExtractions();
        }
    }


    public void Clear()
    {
        sequence.Clear();
        ClearExtractions();
    }


    public override void Preset(ISetupContext context)
    {
        base.Preset(context);

        Preset();
    }


    #region IMultiChannelPortSetup Members


    public override void SetUp()
    {
        try {
            Shift();
        }
        catch (GenericSetupException e) {
            // Error code 523 is reported as HighVoltageBiasRetentionException wrapping the
            // original; every other code is rethrown unchanged.
            switch (e.Code) {
            default:
                throw e;
            case 523:
                throw new HighVoltageBiasRetentionException(e);
            }
        }
    }


    public void Shift()
    {
        Preset();

        // sequencePorts follows sequence order. idlePorts holds the known ports that are not in
        // that list, taken from the retained ports if there are any and otherwise from all
        // configured ports.
        ChannelUnitPortCollection sequencePorts = GetPortSequence();
        ChannelUnitPortCollection idlePorts = GetIdleSequence(sequencePorts);
        ChannelUnitPortCollection relaxPorts = new ChannelUnitPortCollection();

        // Retained ports are walked from last to first. Those about to go idle are damped, and the
        // rest go into relaxPorts so they can be damped later if the shift fails.
        if (Context.Retention.Count > 0) {

            Context.Cuio.OpenQueue();
            try {
                int dampedCount = 0;
                int i = Context.Retention.Count;

                while (i > 0) {

                    ChannelUnitPort port = Context.Retention[--i];

                    if (idlePorts.Contains(port)) {
                        port.Damp(Context.Cuio);
                        dampedCount++;
                    }
                    else {
                        relaxPorts.Add(port);
                    }                    
                }

                Context.Cuio.FlushQueue();
                // Errors are queried only when at least one damp command was sent.
                if (dampedCount > 0) {
                    ThrowOnError();
                }

                // Retention is emptied once the damp batch has been flushed and checked, before
                // any port is inactivated or activated.
                Context.Retention.Clear();
            }
            finally {
                Context.Cuio.CloseQueue();
            }
        }

        try {
            // Idle ports are inactivated before the sequence's ports are activated. Each batch is
            // flushed and error-checked before the next one starts.
            if (idlePorts.Count > 0) {
                Context.Cuio.OpenQueue();
                try {
                    for (int i = 0; i < idlePorts.Count; i++) {
                        idlePorts[i].Inactivate(Context.Cuio);
                    }
                    Context.Cuio.FlushQueue();
                    ThrowOnError();
                }
                finally {
                    Context.Cuio.CloseQueue();
                }
            }
            
            Context.Cuio.OpenQueue();
            try {
                for (int i = 0; i < sequencePorts.Count; i++) {
                    sequencePorts[i].Activate(Context.Cuio);
                }
                Context.Cuio.FlushQueue();
                ThrowOnError();
            }
            finally {
                Context.Cuio.CloseQueue();
            }
            
            // Per-entry setups run only after all ports are active, and one error query covers all
            // of them.
            for (int i = 0; i < sequence.Count; i++) {
                sequence[i].SetUp();
            }
            ThrowOnError();
        }
        catch (SetupException e) {

            // When any setup step fails, ports that stayed retained are damped in reverse order.
            // The original exception is then rethrown from the finally block after the queue
            // closes.
            Context.Cuio.OpenQueue();
            try {
                int i = relaxPorts.Count;
                while (i > 0) {
                    relaxPorts[--i].Damp(Context.Cuio);
                }
                Context.Cuio.FlushQueue();
            }
            finally {
                Context.Cuio.CloseQueue();
                throw e;
            }
        }
    }


    /// <summary>
    /// Damps the sequence's ports from last to first. It opens no queue and checks no errors here.
    /// </summary>
    public void SetDown()
    {
        Preset();

        ChannelUnitPortMap ports = Context.Configuration.Ports;
        int i = sequence.Count;

        while (i > 0) {
            
            ChannelUnit channelUnit = GetChannelUnit(sequence[--i].ResDscr);
            ChannelUnitPort port = ports[channelUnit.Channel];
            // A channel with no entry in the port map gets a new ChannelUnitPort built from its
            // channel unit.
            if (port == null) {
                port = new ChannelUnitPort(channelUnit);
            }

            port.Damp(Context.Cuio);
        }
    }


    /// <summary>
    /// Replaces Context.Retention with the sequence's ports, in sequence order, so the next Shift
    /// treats them as the retained set.
    /// </summary>
    public void Retain()
    {
        Preset();

        ChannelUnitPortMap ports = Context.Configuration.Ports;

        Context.Retention.Clear();

        for (int i = 0; i < sequence.Count; i++) {
            
            ChannelUnit channelUnit = GetChannelUnit(sequence[i].ResDscr);
            ChannelUnitPort port = ports[channelUnit.Channel];

            Context.Retention.Add(port == null ? new ChannelUnitPort(channelUnit) : port);
        }
    }


    public void Stabilize()
    {
        Preset();

        ChannelUnitPortMap ports = Context.Configuration.Ports;
        // spared starts as every configured port. Each port that is matched to a sequence entry is
        // nulled out, so only the ports to be resumed remain.
        ChannelUnitPort[] spared = Context.Configuration.Ports.ToArray();
        int i = sequence.Count;

        // Sequence ports are stabilized from last to first.
        while (i > 0) {
            
            ChannelUnit channelUnit = GetChannelUnit(sequence[--i].ResDscr);
            ChannelUnitPort port = ports[channelUnit.Channel];

            if (port == null) {
                port = new ChannelUnitPort(channelUnit);
            }
            else {
                spared[Array.IndexOf(spared, port)] = null;
            }

            port.Stabilize(Context.Cuio);
        }

        for (int j = 0; j < spared.Length; j++) {
            if (spared[j] != null) {
                spared[j].Resume(Context.Cuio);
            }
        }

        // The method returns only after WaitForCompletion, once the stabilize and resume commands
        // have been issued.
        WaitForCompletion();
    }


    #endregion
    private void Preset()
    {
        sequence.Preset(Context);
    }


    private void ClearExtractions()
    {
        smus = null;
    }


    /// <summary>
    /// An ArgumentOutOfRangeException from MapInCtxt is reported as
    /// InvalidResourceDescriptorException for the descriptor.
    /// </summary>
    private ChannelUnit GetChannelUnit(IResourceDescriptor resDscr)
    {
        try {
            return MapInCtxt(resDscr);
        }
        catch (ArgumentOutOfRangeException) {
            throw new InvalidResourceDescriptorException(resDscr);
        }
    }


    private ChannelUnitPortCollection GetPortSequence()
    {
        ChannelUnitPortMap ports = Context.Configuration.Ports;
        ChannelUnitPortCollection sequencePorts = new ChannelUnitPortCollection();

        for (int i = 0; i < sequence.Count; i++) {
            
            ChannelUnit channelUnit = GetChannelUnit(sequence[i].ResDscr);
            ChannelUnitPort port = ports[channelUnit.Channel];

            sequencePorts.Add(port == null ? new ChannelUnitPort(channelUnit) : port);
        }

        return sequencePorts;
    }


    private ChannelUnitPortCollection GetIdleSequence(ChannelUnitPortCollection ports)
    {
        // The starting list is the retained ports when any exist, otherwise every configured port.
        // For example, retained {A,B,C} with sequence {B,D} leaves idle {A,C}.
        ChannelUnitPortCollection idlePorts =
            new ChannelUnitPortCollection(Context.Retention.Count > 0 ? Context.Retention.ToArray()
                                                                      : Context.Configuration.Ports.ToArray());

        for (int i = 0; i < ports.Count; i++) {

            int j = idlePorts.IndexOf(ports[i]);
            if (j >= 0) {
                idlePorts.RemoveAt(j);
            }
        }

        return idlePorts;
    }


    /// <summary>
    /// Predicate used by the Smus getter to keep only SmuPortSetup entries.
    /// </summary>
    protected class SmuConformity : SetupSequence.IPredicate
    {
        #region IPredicate Members

            public bool Test(Setup x)
            {
                return x is SmuPortSetup;
            }
            
        #endregion

    }
}


}
