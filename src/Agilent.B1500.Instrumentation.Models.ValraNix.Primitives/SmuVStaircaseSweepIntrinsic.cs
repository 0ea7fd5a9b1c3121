using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;


namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    /// <summary>
    /// This class provides a function of a voltage source/monitor unit (VSU)
    /// for staircase sweep measurement. Users can set a source output to follow
    /// a SMU staircase sweep mode. 
    /// </summary>
    public class SmuVStaircaseSweepIntrinsic : SmuVSweepIntrinsic
    {
        #region Default Sweep Setting Parameters

        /// <summary> 
        /// The interface of the structure to managet the default values of the 
        /// voltage source/monitor unit (VSU) sweep setting parameters. 
        /// </summary>
        public new class Default : SmuVSweepIntrinsic.Default
        {
            /// <summary>
            /// Stands for the default value of a single linear sweeping.
            /// </summary>
            public static readonly SweepMode Mode = SweepMode.LinearSingle;
            /// <summary>
            /// Stands for the default value of the sweeping sequence (Linear Staircase).
            /// </summary>
            public static readonly Series Scale = SweepScale.Linear;
        }

        #endregion

        #region Wv Intrinsic Commands

        private Wv wv;
        private Wsv wsv;
        private Series scale;

        #endregion

        #region Constructors

        /// <summary>
        /// Simplifies this base constructor to the fundamentals excluding both 
        /// the primary and synchronous outputs that may be unsafe from the view point 
        /// of invalid parameters. The commitment to swiching process will also be 
        /// prevented by reserving the two smu instances so that a synchonized 
        /// voltage source/monitor unit (VSU) is still ignorance, and it can be replaced 
        /// with a real one using the extentional member function named 
        /// <see cref="SmuVSweepIntrinsic.AssociateVSync"/> later if synchronized with the
        /// existing VSU. As the object construction process will normalize the 
        /// attributes, the virtual smu instance will be replaced with a real one when a host VSU 
        /// is associated with this one-argument type constructor.
        /// </summary>
        public SmuVStaircaseSweepIntrinsic()
            : this(new VirtualSmu(), null)
        {
        }

        /// <summary>
        /// This constructor takes a primary smu instance to create its object.
        /// A virtual synchronized voltage source/monitor unit (VSU) is used to 
        /// prevent the commit unit from switching. As the object construction process will 
        /// normalize the attributes, the virtual smu instance will be replaced with 
        /// a real one when a host VSU is associated with the two-argument type constructor.
        /// </summary>
        /// <param name="primSmu"> The host voltage source/monitor unit (VSU). </param>
        public SmuVStaircaseSweepIntrinsic(Smu primSmu)
            : this(primSmu, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of this class with default values. 
        /// The default values are stored in the Default nested struct. 
        ///  *  Sweep Through Mode                   : Linear Single
        ///  *  Source Output Initial Offset Value   : 0 V
        ///  *  Source Output Final Offset Value     : 1 V
        ///  *  Measurement Source Range Code        : VsAuto
        ///  *  Current Limit (compliance)           : 0.1 A   
        ///  *  Trip Power Compliance (trig power)    : 0 W   
        ///  *  Sampling Number                      : 101
        ///  *  Sweeping Scale                       : Linear
        /// </summary>
        /// <param name="primSmu"> The voltage source/monitor unit (VSU) for 
        /// the primary main sweep. </param>
        /// <param name="syncSmu"> The synchronized voltage source/monitor unit (VSU). </param>
        public SmuVStaircaseSweepIntrinsic(Smu primSmu, Smu syncSmu)
            : base(primSmu, syncSmu)
        {
            wv = new Wv();
            wsv = new Wsv();
            wv.Mode = Default.Mode;
            wv.Step = Default.Step;
            wv.Ranging = wsv.Ranging = Default.Ranging;
            wv.Start = wsv.Start = Default.Start;
            wv.Stop = wsv.Stop = Default.Stop;
            wv.Compliance = wsv.Compliance = Default.Compliance;
            wv.PowerCompliance = wsv.PowerCompliance = Default.PowerCompliance;
            scale = Default.Scale;
        }

        /// <summary>
        /// Initializes a new instance of this class as a clone of another similar
        /// object; that is, this class provides a feature of voltage source with current 
        /// measurement. 
        /// </summary>
        /// <param name="x"> The similar object to be duplicated. </param>
        public SmuVStaircaseSweepIntrinsic(SmuVSweepIntrinsic x)
            : base(x)
        {
            wv = new Wv();
            wsv = new Wsv();
            wv.Mode = x.Mode;
            wv.Step = x.Step;

            ISmuPrimVSweepIntrinsic p = x;
            try { SetPrimRanging(p.Ranging); } catch { wv.Ranging = Default.Ranging; }
            try { SetPrimStart(p.Start); } catch { wv.Start = Default.Start; }
            try { SetPrimStop(p.Stop); } catch { wv.Stop = Default.Stop; }
            try { SetPrimCompliance(p.Compliance); } catch { wv.Compliance = Default.Compliance; }
            try { SetPrimPowerCompliance(p.PowerCompliance); } catch { wv.PowerCompliance = Default.PowerCompliance; }

            ISmuSyncVSweepIntrinsic s = x;
            try { SetSyncRanging(s.Ranging); } catch { wsv.Ranging = Default.Ranging; }
            try { SetSyncStart(s.Start); } catch { wsv.Start = Default.Start;}
            try { SetSyncStop(s.Stop); } catch { wsv.Stop = Default.Stop;}
            try { SetSyncCompliance(s.Compliance); } catch { wsv.Compliance = Default.Compliance;}
            try { SetSyncPowerCompliance(s.PowerCompliance); } catch { wsv.PowerCompliance = Default.PowerCompliance; }

            scale = x.Scale;
        }

        /// <summary> 
        /// Initializes a new instance of this class as a copy of the specified 
        /// object. 
        /// </summary>
        /// <param name="x"> The object to copy. </param>
        protected SmuVStaircaseSweepIntrinsic(SmuVStaircaseSweepIntrinsic x)
            : base(x)
        {
            wv = (Wv)x.wv.Clone();
            wsv = (Wsv)x.wsv.Clone();
            scale = x.scale;
        }
        #endregion

        #region IIntrinsicModel Members
        /// <summary>
        /// Creates a deep copy of this object.
        /// </summary>
        /// <returns> The service instance. </returns>
        public override object Clone()
        {
            return (new SmuVStaircaseSweepIntrinsic(this));
        }
        #endregion

        #region INegotiatedModel Members

        /// <summary>
        /// This inspection carries out very careful 
        /// check about whether the values specified are appropriate or 
        /// not. The function is provided to validate the volatile state.
        /// </summary>
        /// <exception cref="SmuVSrcOutOfRangeException"> The source voltage is not valid. </exception>
        /// <exception cref="ISmuICmpOutOfRangeException"> The compliance is not valid. </exception>
        /// <exception cref="ISmuICmpOutOfPowerRangeException"> The compliance exceeds the 
        /// power limitation. </exception>
        /// <exception cref="SmuLogSweepPolarityException"> The signs are not consitent 
        /// in the Log sweeping mode. </exception>
        /// <exception cref="SmuOutOfMessageTimeoutException"> The timeout offset is not
        /// invalid with the equipments connected. </exception>
        public override SmuVSweepIntrinsic Inspect()
        {
            VerifyPrimSource(wv.Start = GetPrimStart().Value);
            VerifyPrimSource(wv.Stop = GetPrimStop().Value);
            VerifyPrimCompliance(wv.Compliance = GetPrimCompliance().Value);
            VerifyPrimPowerCompliance(wv.PowerCompliance = GetPrimPowerCompliance().Value);

            AssertPrimPowerInRange();

            if (!SyncSmu.Channel.Equals(Intrinsics.Channel.Null))
            {
                SetSyncDomain();
                VerifySyncSource(wsv.Start = GetSyncStart().Value);
                VerifySyncSource(wsv.Stop = GetSyncStop().Value);
                VerifySyncCompliance(wsv.Compliance = GetSyncCompliance().Value);
                VerifySyncPowerCompliance(wsv.PowerCompliance = GetSyncPowerCompliance().Value);
                AssertSyncPowerInRange();
            }

            AssertLogSweepPolarityConsistency();

            return (this);
        }
        #endregion

        #region ILeadable2 Members

        /// <summary>
        /// Outputs the multichannel intrinsic instrument commands collected. 
        /// </summary>
        /// <returns> The service instance for B1500A. </returns>
        public override ICommand[] ToCommands()
        {
            // EXT-CHK :
            // Evaluation result of step resolution specified
            //
            AssertPrimKeepingResolution();

            // Make the pair of the commands
            //
            wv.Channel = (PrimSmu.Channel);
            wsv.Channel = (SyncSmu.Channel);

            if (wsv.Channel.Equals(Intrinsics.Channel.Null) ||
                wv.Channel.Equals(wsv.Channel))
                 return(new ICommand[] { wv });
            else return(new ICommand[] { wv, wsv });

        }
        #endregion

        #region SmuVSweepIntrinsic Members
        /// <summary>
        /// Returns the sweep mode (A staircase sweep). 
        /// </summary>
        /// <returns> The mode setting code set as the number 0. </returns>
        protected override SweepMode GetMode()
        {
            return (wv.Mode);
        }

        /// <summary>
        /// Gets the value of the locus scale selected. 
        /// </summary>
        /// <returns> The locus value. </returns>
        protected override IDescriptor GetLocus()
        {
            return(wv.Mode.Locus);
        }

        /// <summary>
        /// Sets the locus scale specified with the X-axis. 
        /// </summary>
        /// <param name="value"> The mode setting value (scale&amp;type). 
        /// For the mode name, <see cref="ValraNix.Instruments"/></param>
        protected override void SetLocus(IDescriptor value)
        {
            if (wv.Mode.Locus.Equals(value))
                return;

            if(wv.Mode is LinearSweepMode)
                wv.Mode = (LinearSweepMode.Double.Locus.Equals(
                    value) ? LinearSweepMode.Double : LinearSweepMode.Single);
            else if(wv.Mode is LogSweepMode)
                wv.Mode = (LogSweepMode.Double.Locus.Equals(
                    value) ? LogSweepMode.Double : LogSweepMode.Single);
        }

        /// <summary>
        /// Gets the sweeping mode details (Linear/Log, Single/Double)
        /// </summary>
        /// <returns> The code value. </returns>
        protected override Series GetScale()
        {
            return (scale);
        }

        /// <summary>
        /// Sets the scale (Linear/Log) of sweeping in the mode. 
        /// </summary>
        /// <param name="value"> The mode describing the scale. </param>
        protected override void SetScale(Series value)
        {
            if(value is LinearSeries)
            {
                wv.Mode = (LinearSweepMode.Double.Locus.Equals(
                    wv.Mode.Locus) ? LinearSweepMode.Double : LinearSweepMode.Single);
                scale = value;
            }
            else if(value is ExponentialSeries)
            {
                wv.Mode = (LogSweepMode.Double.Locus.Equals( 
                    wv.Mode.Locus) ? LogSweepMode.Double : LogSweepMode.Single);
                scale = value;
            }
            else
            {
                wv.Mode = LinearSweepMode.Single;
                scale = SweepScale.Linear;
            }

            RecalcStep();
        }

        /// <summary>
        /// Returns the sweep setting container that includes combinations of the 
        /// mode and type available. 
        /// </summary>
        protected override SeriesSet GetScales()
        {
            return (SweepScale.Set);
        }

        /// <summary>
        /// Gets the step value of the points sampled. 
        /// </summary>
        /// <returns> The step value. </returns>
        protected override int GetStep()
        {
            return (wv.Step);
        }

        /// <summary>
        /// Sets the step value to be specified in total points. 
        /// </summary>
        /// <param name="value"></param>
        protected override void SetStep(int value)
        {
            wv.Step = value;
        }

        /// <summary>
        /// Gets the measurement range code of the main sweeping. 
        /// </summary>
        /// <returns> The range code. For the code names, <see cref="ValraNix.Instruments"/></returns>
        protected override SmuVsRanging GetPrimRanging()
        {
            return (wv.Ranging);
        }

        /// <summary>
        /// Sets the measurement range code of the main sweeping.
        /// </summary>
        /// <param name="value"> The range code. 
        /// For the related names, <see cref="ValraNix.Instruments"/> </param>
        protected override void SetPrimRanging(SmuVsRanging value)
        {
            wv.Ranging = value;
        }

        /// <summary>
        /// Gets the container of measurement ranging available with the smu.       
        /// </summary>
        /// <returns></returns>
        protected override SmuVsRangingSet GetPrimRangings()
        {
            return (PrimSmu.Traits.VsRangings);
        }

        /// <summary>
        /// Gets the start value of the primary sweeping. 
        /// </summary>
        /// <returns> The start instance. </returns>
        protected override DataModels.IQualifiedDouble GetPrimStart()
        {
            return (SetupIntrinsic.CreateQualifiedDouble(wv.Start, 
                GetPrimSourceRange().Resolution));
        }

        /// <summary>
        /// Sets the start value of the primary sweeping and drops the 
        /// resolution for normalization.
        /// </summary>
        /// <param name="value"> The start instance. </param>
        protected override void SetPrimStart(DataModels.IQualifiedDouble value)
        {
            wv.Start = VerifyPrimSource(value == null ? Default.Start : value.Value);
            RecalcStep();
        }

        /// <summary>
        /// Gets the stop value of the primary sweeping.
        /// </summary>
        /// <returns> The stop instance. </returns>
        protected override DataModels.IQualifiedDouble GetPrimStop()
        {
            return (SetupIntrinsic.CreateQualifiedDouble(wv.Stop, 
                GetPrimSourceRange().Resolution));
        }

        /// <summary>
        /// Sets the stop value of the primary sweeping and drops the 
        /// resolution for normalization.
        /// </summary>
        /// <param name="value"> The stop value. </param>
        protected override void SetPrimStop(DataModels.IQualifiedDouble value)
        {
            wv.Stop = VerifyPrimSource(value == null ? Default.Stop : value.Value);
            RecalcStep();
        }

        /// <summary>
        /// Gets the value of the current compliance in the primary sweeping.
        /// </summary>
        /// <returns> The compliance instance. </returns>
        protected override DataModels.IQualifiedDouble GetPrimCompliance()
        {
            return (SetupIntrinsic.IsPwrCmpOff(wv.PowerCompliance) ? 
                PrimSmu.Traits.CreateAutoRangingIsValue(wv.Compliance) : 
                SetupIntrinsic.CreateQualifiedDouble(wv.Compliance, 0, false));
        }

        /// <summary>
        /// Sets the current compliance and drops the resolution for normalization.
        /// </summary>
        /// <param name="value"> The compliance instance. </param>
        protected override void SetPrimCompliance(DataModels.IQualifiedDouble value)
        {
            wv.Compliance = VerifyPrimCompliance(value == null ? Default.Compliance : value.Value);
        }

        /// <summary>
        /// Gets the value of the power compliance in the primary sweeping. 
        /// </summary>
        /// <returns> The power compliance instance. </returns>
        protected override DataModels.IQualifiedDouble GetPrimPowerCompliance()
        {
            return (SetupIntrinsic.CreatePwrCmp(PrimSmu, wv.PowerCompliance));
        }

        /// <summary>
        /// Sets the power compliance and drops the resolution for normalization.
        /// </summary>
        /// <param name="value"> The power compliance instance. </param>
        protected override void SetPrimPowerCompliance(DataModels.IQualifiedDouble value)
        {
            wv.PowerCompliance = VerifyPrimPowerCompliance(value == null ? Default.PowerCompliance : value.Value);
        }

        /// <summary>
        /// Gets the measurement range code of the synchronized sweeping.
        /// </summary>
        /// <returns> The range code. For the related names, <see cref="ValraNix.Instruments"/></returns>
        protected override SmuVsRanging GetSyncRanging()
        {
            return (wsv.Ranging);
        }

        /// <summary>
        /// Sets the measurement range of the synchronized sweeping.
        /// </summary>
        /// <param name="value"> The range code.
        /// For the related names, <see cref="ValraNix.Instruments"/> </param>
        protected override void SetSyncRanging(SmuVsRanging value)
        {
            wsv.Ranging = value;
        }

        /// <summary>
        /// Gets the container of measurement ranging available with the smu. 
        /// </summary>
        /// <returns></returns>
        protected override SmuVsRangingSet GetSyncRangings()
        {
            return (SyncSmu.Traits.VsRangings);
        }

        /// <summary>
        /// Sets the domain of the sync smu's resolution. 
        /// </summary>
        protected override void SetSyncDomain()
        {
            wsv.Start = offset + (ratio * wv.Start);
            wsv.Stop = offset + (ratio * wv.Stop);
        }

        /// <summary>
        /// Gets the voltage source range of the synchronized sweeping.
        /// </summary>
        /// <returns> The range instance. </returns>
        protected override SmuVsRange GetSyncSourceRange()
        {
            try
            {
                return (SyncSmu.Traits.GetVsRange(wsv.Ranging, 
                    Math.Max(Math.Abs(wsv.Start), Math.Abs(wsv.Stop))));
            }
            catch
            {
                return(SyncSmu.Traits.GetVsRange(SmuVsRanging.VsAuto, 
                    SyncSmu.Traits.GetMaxVsFor(0)));
            }
        }

        /// <summary>
        /// Gets the start value of the synchronized sweeping. 
        /// </summary>
        /// <returns> The stop instance. </returns>
        protected override DataModels.IQualifiedDouble GetSyncStart()
        {
            return (SetupIntrinsic.CreateQualifiedDouble(wsv.Start, 
                GetSyncSourceRange().Resolution));
        }

        /// <summary>
        /// Gets the stop value of the synchronized sweeping. 
        /// </summary>
        /// <returns> The stop instance. </returns>
        protected override DataModels.IQualifiedDouble GetSyncStop()
        {
            return (SetupIntrinsic.CreateQualifiedDouble(wsv.Stop, 
                GetSyncSourceRange().Resolution));
        }

        /// <summary>
        /// Gets the current compliance value of the synchronized sweeping. 
        /// </summary>
        /// <returns> The compliance instance. </returns>
        protected override DataModels.IQualifiedDouble GetSyncCompliance()
        {
            return (SetupIntrinsic.IsPwrCmpOff(wsv.PowerCompliance) ?
                SyncSmu.Traits.CreateAutoRangingIsValue(wsv.Compliance) :
                SetupIntrinsic.CreateQualifiedDouble(wsv.Compliance, 0, false));
        }

        /// <summary>
        /// Sets the current compliance of the synchronized sweeping and drops the resolution. 
        /// </summary>
        /// <param name="value"> The compliance instance. </param>
        protected override void SetSyncCompliance(DataModels.IQualifiedDouble value)
        {
            wsv.Compliance = VerifySyncCompliance(value == null ? Default.Compliance : value.Value);
        }

        /// <summary>
        /// Gets the power compliance value of the synchronized sweeping. 
        /// </summary>
        /// <returns> The power compliance instance. </returns>
        protected override DataModels.IQualifiedDouble GetSyncPowerCompliance()
        {
            return (SetupIntrinsic.CreatePwrCmp(SyncSmu, wsv.PowerCompliance));
        }

        /// <summary>
        /// Sets the power compliance of the synchronized sweeping and drops the resolution.
        /// </summary>
        /// <param name="value"> The power compliance instance. </param>
        protected override void SetSyncPowerCompliance(DataModels.IQualifiedDouble value)
        {
            wsv.PowerCompliance = VerifySyncPowerCompliance(value == null ? Default.PowerCompliance : value.Value);
        }
        #endregion

        #region SmuVStaircaseSweepIntrinsic Members

        private void SetSyncStart(DataModels.IQualifiedDouble value)
        {
            wsv.Start = value == null ? Default.Start : value.Value;
        }

        private void SetSyncStop(DataModels.IQualifiedDouble value)
        {
            wsv.Stop = value == null ? Default.Stop : value.Value;
        }

        private SmuVsRange GetPrimSourceRange()
        {
            try
            {
                return (PrimSmu.Traits.GetVsRange(wv.Ranging, 
                    Math.Max(Math.Abs(wv.Start), Math.Abs(wv.Stop))));
            }
            catch
            {
                return(PrimSmu.Traits.GetVsRange(SmuVsRanging.VsAuto, 
                    PrimSmu.Traits.GetMaxVsFor(0)));
            }
        }

        private void RecalcStep()
        {
            ExponentialSeries e = scale as ExponentialSeries;
            if (e != null)
            {
                wv.Step = (e.CalcSampleCount(wv.Start, wv.Stop));
            }
        }

        private double VerifyPrimSource(double value)
        {
            double max = PrimSmu.Traits.GetMaxVsFor(0);

            if (Math.Abs(value) > max)
            {
                throw (new SmuVSrcOutOfRangeException(
                    PrimSmu.Traits.Qualifier.Name, max));
            }

            return (value);
        }

        private double VerifyPrimCompliance(double value)
        {
            // We could have to confirm the power compliance in case of SMU/VRUs or
            // would have to move to the other intrinsic model, excluding the 
            // the power compliance for VSU(s), as held at now.
            // This is same for syncSmu.
            //
            VerifyComplianceForVsu(PrimSmu, value);

            double max = PrimSmu.Traits.GetMaxIsFor(0);

            if (Math.Abs(value) > max)
            {
                throw (new SmuICmpOutOfRangeException(
                    PrimSmu.Traits.Qualifier.Name, max));
            }

            return (value);
        }

        private double VerifyPrimPowerCompliance(double value)
        {
            VerifyPowerComplianceForVsu(PrimSmu, value);

            double max = PrimSmu.Traits.MaxPower;

            if (Math.Abs(value) > max)
            {
                throw (new SmuPwrCmpOutOfRangeException(
                    PrimSmu.Traits.Qualifier.Name, max));
            }

            return (value);
        }

        private double VerifySyncSource(double value)
        {
            double max = SyncSmu.Traits.GetMaxVsFor(0);

            if (Math.Abs(value) > max)
            {
                throw (new SmuVSrcOutOfRangeException(
                    SyncSmu.Traits.Qualifier.Name, max));
            }

            return (value);
        }

        private double VerifySyncCompliance(double value)
        {
            VerifyComplianceForVsu(SyncSmu, value);

            double max = SyncSmu.Traits.GetMaxIsFor(0);

            if (Math.Abs(value) > max)
            {
                throw (new SmuICmpOutOfRangeException(
                    SyncSmu.Traits.Qualifier.Name, max));
            }

            return (value);
        }

        private double VerifySyncPowerCompliance(double value)
        {
            VerifyPowerComplianceForVsu(SyncSmu, value);

            double max = SyncSmu.Traits.MaxPower;

            if (Math.Abs(value) > max)
            {
                throw (new SmuPwrCmpOutOfRangeException(
                    SyncSmu.Traits.Qualifier.Name, max));
            }

            return (value);
        }

        private void AssertPrimPowerInRange()
        {
            if (wv.PowerCompliance > 0)
                return;

            double max = Math.Min(
                PrimSmu.Traits.GetMaxIsFor(wv.Start),
                PrimSmu.Traits.GetMaxIsFor(wv.Stop));

            if (Math.Abs(wv.Compliance) > max)
            {
                throw (new SmuICmpOutOfPowerRangeException(
                    PrimSmu.Traits.Qualifier.Name,
                    max));
            }
        }

        private void AssertSyncPowerInRange()
        {
            if (wsv.PowerCompliance > 0)
                return;

            double max = Math.Min(
                SyncSmu.Traits.GetMaxIsFor(wsv.Start),
                SyncSmu.Traits.GetMaxIsFor(wsv.Stop));

            if (Math.Abs(wsv.Compliance) > max)
            {
                throw (new SmuICmpOutOfPowerRangeException(
                    SyncSmu.Traits.Qualifier.Name,
                    max));
            }
        }

        private void AssertLogSweepPolarityConsistency()
        {
            if(!(wv.Mode is LogSweepMode))
                return;

            // Check for the main sweep domain.
            //
            if(wv.Start * wv.Stop <= 0)
            {
                throw(new SmuLogSweepPolarityException());
            }

            // The following will be valid only for the syncmode
            // having been assigned.
            //
            if(SyncSmu.Channel.Equals(Intrinsics.Channel.Null))
                return;

            if(wsv.Start * wsv.Stop <= 0)
            {
                throw(new SmuLogSweepPolarityException());
            }
        }

        private static void VerifyComplianceForVsu(Smu smu, double value)
        {
            VsuSmu vsu = smu as VsuSmu;
            if (vsu != null) vsu.VerifyICompliance(value);
        }

        private static void VerifyPowerComplianceForVsu(Smu smu, double value)
        {
            VsuSmu vsu = smu as VsuSmu;
            if (vsu != null) vsu.VerifyPowerCompliance(value);
        }
        #endregion
    }
}
