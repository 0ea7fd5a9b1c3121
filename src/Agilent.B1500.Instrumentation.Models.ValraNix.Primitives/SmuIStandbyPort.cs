/*
 * Holds one SMU at a fixed current through a step-bias intrinsic and turns that setting into the
 * commands for each channel state. The public constructors accept only the three SMU types. They
 * either build the intrinsic from a source and a compliance, or clone a given intrinsic, and they
 * inspect it in both cases, so invalid settings throw at construction. Damp and Idle queue their
 * commands through the control unit, Stabilize writes them directly, and Inactivate sends nothing.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    /// <summary>
    /// SMU port for I-STANDBY
    /// </summary>
    public class SmuIStandbyPort : ChannelUnitPort
    {
        #region Members
        /// <summary>
        /// Owned by this port; external intrinsics are cloned before they are stored here.
        /// </summary>
        private SmuIStepBiasIntrinsic intrinsic;
        #endregion
        #region Constructor
        /// <summary>
        /// Default constructor for instantiation by SPA Data Model Framework.
        /// </summary>
        public SmuIStandbyPort() : base()
        {
            this.intrinsic = new SmuIStepBiasIntrinsic();
        }
        public SmuIStandbyPort(HrSmu unit, IQualifiedDouble source, IQualifiedDouble compliance)
            : this(source, compliance, unit)
        {
        }
        public SmuIStandbyPort(MpSmu unit, IQualifiedDouble source, IQualifiedDouble compliance)
            : this(source, compliance, unit)
        {
        }
        public SmuIStandbyPort(HpSmu unit, IQualifiedDouble source, IQualifiedDouble compliance)
            : this(source, compliance, unit)
        {
        }
        /// <summary>
        /// Shared by the public source/compliance constructors. The unit's channel goes to the
        /// base, both values must be non-null, and Inspect rejects out-of-range values here.
        /// </summary>
        private SmuIStandbyPort(IQualifiedDouble source, IQualifiedDouble compliance, Smu unit)
            : base(Verify.NotNull(unit).Channel)
        {
            this.intrinsic = new SmuIStepBiasIntrinsic(unit);
            this.intrinsic.Source = Verify.NotNull(source);
            this.intrinsic.Compliance = Verify.NotNull(compliance);
            this.intrinsic.Inspect();
        }
        public SmuIStandbyPort(HrSmu unit, SmuIStepBiasIntrinsic intrinsic)
            : this(intrinsic, unit)
        {
        }
        public SmuIStandbyPort(MpSmu unit, SmuIStepBiasIntrinsic intrinsic)
            : this(intrinsic, unit)
        {
        }
        public SmuIStandbyPort(HpSmu unit, SmuIStepBiasIntrinsic intrinsic)
            : this(intrinsic, unit)
        {
        }
        private SmuIStandbyPort(SmuIStepBiasIntrinsic intrinsic, Smu unit)
            : base(Verify.NotNull(unit).Channel)
        {
            Throw.ForNull(intrinsic);
            // The supplied intrinsic must have been built for this same SMU; otherwise an
            // ArgumentException is thrown.
            if (!unit.Equals(intrinsic.Smu)) throw new ArgumentException();

            // Cloning keeps later changes to the caller's intrinsic from reaching this port.
            this.intrinsic = (SmuIStepBiasIntrinsic)intrinsic.Clone();
            this.intrinsic.Inspect();
        }
        #endregion

        #region ChannelUnitPort Members
        protected override void InactivateChannel(IControlUnitIO cuio)
        {
        }
        protected override void DampChannel(IControlUnitIO cuio)
        {
            // Cn for this channel is queued ahead of the intrinsic's source commands.
            cuio.Enqueue(new Cn(new Channel[] { base.channel }));
            foreach (ICommand command in this.intrinsic.ToCommands())
            {
                cuio.Enqueue(command);
            }
        }
        protected override void StabilizeChannel(IControlUnitIO cuio)
        {
            // Same sequence as DampChannel, but sent with Write instead of queued with Enqueue.
            cuio.Write(new Cn(new Channel[] { base.channel }));
            foreach (ICommand command in this.intrinsic.ToCommands())
            {
                cuio.Write(command);
            }
        }
        protected override void IdleChannel(IControlUnitIO cuio)
        {
            cuio.Enqueue(new Cn(new Channel[] { base.channel }));
            // Fl with Switch.Off is queued between the Cn and the intrinsic's commands;
            // DampChannel has no such step.
            cuio.Enqueue(new Fl(Switch.Off, new Channel[] { base.channel }));
            foreach (ICommand command in this.intrinsic.ToCommands())
            {
                cuio.Enqueue(command);
            }
        }
        #endregion
    }
}
