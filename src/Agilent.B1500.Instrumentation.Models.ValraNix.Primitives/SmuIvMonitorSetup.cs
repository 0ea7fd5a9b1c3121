/*
 * Combines a current monitor setup and a voltage monitor setup for one SMU. The effective switch
 * chooses which one answers the descriptor, datum selection, Mutable and SetUp. The descriptor
 * setter and Preset go to both monitors, so switching effective keeps the other on the same SMU
 * and context. SetUp and SetUpForPulsed preset their target with this setup's Context just before
 * running it.
 */
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using System;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    public class SmuIvMonitorSetup : ChannelUnitMonitorSetup, ISmuIvMonitorSetup
    {
        /// <summary>
        /// Both monitors live as long as this setup; only the effective one is set up.
        /// </summary>
        private SmuIMonitorSetup iMonitor;
        private SmuVMonitorSetup vMonitor;
        /// <summary>
        /// Every constructor except the copy starts this at IMonitor.
        /// </summary>
        private SetupSwitch effective;

        public SmuIvMonitorSetup() :
            this(new NullSetupContext(), Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface.SmuDescriptor.CreateVirtual())
        { }

        public SmuIvMonitorSetup(ISetupContext context, Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface.SmuDescriptor smuDscr) :
            base(context)
        {
            Verify.NotNull(smuDscr);
            iMonitor = new SmuIMonitorSetup(context, smuDscr);
            vMonitor = new SmuVMonitorSetup(context, smuDscr);
            effective = SetupSwitch.IMonitor;
        }

        protected SmuIvMonitorSetup(ISetupContext context, Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface.SmuDescriptor smuDscr, SmuIMonitorSetup iMonitor, SmuVMonitorSetup vMonitor) :
            base(context)
        {
            // Checked before use. The injected monitors are then preset with this context and
            // given smuDscr.
            Throw.ForNullArgs(smuDscr, iMonitor, vMonitor);
            (this.iMonitor = iMonitor).Preset(context);
            this.iMonitor.SmuDscr = smuDscr;
            (this.vMonitor = vMonitor).Preset(context);
            this.vMonitor.SmuDscr = smuDscr;
            effective = SetupSwitch.IMonitor;
        }

        protected SmuIvMonitorSetup(SmuIvMonitorSetup x) :
            base(x)
        {
            // Each monitor is replaced by the result of its own Clone; effective is copied as it
            // is.
            iMonitor = (SmuIMonitorSetup)x.iMonitor.Clone();
            vMonitor = (SmuVMonitorSetup)x.vMonitor.Clone();
            effective = x.effective;
        }

        // - ISmuIvMonitorSetup I/F
        ISmuDescriptor ISmuIvMonitorSetup.SmuDscr => GetEffectiveMonitor().SmuDscr;
        public Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface.SmuDescriptor SmuDscr
        {
            get => GetEffectiveMonitor().SmuDscr;
            // Written to both monitors so that they stay on the same SMU whichever one is
            // effective.
            set
            {
                Throw.ForNull(value);
                iMonitor.SmuDscr = value;
                vMonitor.SmuDscr = value;
            }
        }
        ISmuMonitorSetup ISmuIvMonitorSetup.Monitor => GetEffectiveMonitor();
        public SmuMonitorSetup Monitor
        {
            get => GetEffectiveMonitor();
            set => SetEffectiveMonitor(value);
        }
        /// <summary>
        /// Exposed only through the interface and taken from the effective monitor.
        /// </summary>
        bool ISmuIvMonitorSetup.Mutable => GetEffectiveMonitor().Mutable;
        /// <summary>
        /// Not validated; a value outside the enum makes GetEffectiveMonitor throw
        /// InvalidOperationException.
        /// </summary>
        public SetupSwitch Effective { get => effective; set => effective = value; }
        ISmuIMonitorSetup ISmuIvMonitorSetup.IMonitor => iMonitor;
        public SmuIMonitorSetup IMonitor => iMonitor;
        ISmuVMonitorSetup ISmuIvMonitorSetup.VMonitor => vMonitor;
        public SmuVMonitorSetup VMonitor => vMonitor;

        // - ChannelUnitMonitorSetup
        public override ChannelDataDecoder SelectDatum(Agilent.B1500.DataModels.DatumDescriptorSet selection) => GetEffectiveMonitor().SelectDatum(selection);

        // - ISetup
        public override void Preset(ISetupContext context)
        {
            base.Preset(context);
            Preset();
        }
        public override void SetUp()
        {
            var x = GetEffectiveMonitor();
            x.Preset(Context);
            x.SetUp();
        }

        // - ISmuIvMonitorSetup
        public void SetUpForPulsed()
        {
            // SetUp runs on the object that CloneForPulsed returns instead of on the held monitor.
            var x = GetEffectiveMonitor().CloneForPulsed();
            x.Preset(Context);
            x.SetUp();
        }

        // - ICloneable
        public override object Clone() => new SmuIvMonitorSetup(this);

        // - ChannelUnitMonitorSetup
        protected override ChannelUnit GetChannelUnit() => GetEffectiveMonitor().Smu;
        protected override ResourceDescriptor GetResDscr() => GetEffectiveMonitor().SmuDscr;

        // ----
        private void Preset()
        {
            iMonitor.Preset(Context);
            vMonitor.Preset(Context);
        }

        /// <summary>
        /// Throws InvalidOperationException if effective holds a value outside the enum.
        /// </summary>
        private SmuMonitorSetup GetEffectiveMonitor()
        {
            switch (effective)
            {
                case SetupSwitch.IMonitor: return iMonitor;
                case SetupSwitch.VMonitor: return vMonitor;
                default: throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Compares by reference. Only the two held monitors are accepted; anything else throws
        /// ArgumentException.
        /// </summary>
        private void SetEffectiveMonitor(SmuMonitorSetup x)
        {
            if (x == iMonitor)
            {
                effective = SetupSwitch.IMonitor;
            }
            else if (x == vMonitor)
            {
                effective = SetupSwitch.VMonitor;
            }
            else throw new ArgumentException();
        }

        private static void Fallback(SmuIvMonitorSetup sender, EventArgs e)
        { }

        public enum SetupSwitch
        {
            IMonitor = 0,
            VMonitor = 1,
        }
    }
}
