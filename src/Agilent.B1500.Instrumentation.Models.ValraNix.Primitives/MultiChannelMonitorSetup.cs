/*
 * Base for setups that monitor several channel units through one MonitorSetupSequence. The
 * sequence is required at construction and is preset there with the given context. Preset(context)
 * runs the base preset and then presets the sequence against Context. The copy constructor clones
 * the sequence for the copy.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    public abstract class MultiChannelMonitorSetup : Setup, IMultiChannelMonitorSetup
    {
        /// <summary>
        /// Visible to derived classes and the assembly; IvSweepMonitorSetup walks it directly.
        /// </summary>
        protected internal MonitorSetupSequence sequence;


        protected MultiChannelMonitorSetup(ISetupContext context, MonitorSetupSequence sequence) : base(context)
        {
            Throw.ForNull(sequence);
            (this.sequence = sequence).Preset(context);
        }


        protected MultiChannelMonitorSetup(MultiChannelMonitorSetup x) : base(x)
        {
            sequence = (MonitorSetupSequence) x.sequence.Clone();
        }


        IMonitorSetupSequence IMultiChannelMonitorSetup.Sequence
        {
            get
            {
                return sequence;
            }
        }
        

        public MonitorSetupSequence Sequence
        {
            get
            {
                return sequence;
            }
        }
        


        public abstract IChannelDataReader SelectData(DatumDescriptorSet data);


        public override void Preset(ISetupContext context)
        {
            base.Preset(context);
            Preset();
        }


        protected void Preset()
        {
            sequence.Preset(Context);
        }
    }
}
