using System;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    /// <summary>
    /// This class provides a function of a voltage source/monitor unit (VSU) 
    /// for sampling DC bias-setup. Users can set a base and a source output 
    /// voltage together with a compliance current.
    /// </summary>
    public class SmuVSamplingBiasIntrinsic : SmuVBiasIntrinsic
    {
        #region Default VS Bias Setting Parameters

        /// <summary>
        /// The structure manages the default values of the voltage source/monitor unit (VSU) 
        /// bias setting parameters.
        /// </summary>
        public struct Default
        {
            /// <summary>
            /// Stands for the default value (0 V) of the base output voltage that as well be 
            /// applied to the voltage source/monitor unit (VSU) in common for both the 
            /// primary and synchronous modes where either another VSU for auto ranging, an 
            /// MPSU, or none is available instead.
            /// </summary>
            public const double Base = 0d;

            /// <summary>
            /// Stands for the default value (0 V) of the output voltage for main sweeps that will be
            /// applied to the voltage source/monitor unit (VSU). The source output is directly
            /// specified with this property in case that another VSU for auto ranging is not
            /// available in synchronous mode.
            /// </summary>
            public const double Source = 0d;

            /// <summary>
            /// Stands for the default value (0.1 A) of the compliance current (the maximum output 
            /// current) for sweeps that will be applied to the voltage source/monitor unit (VSU). 
            /// </summary>
            public const double Compliance = 0.1;

            /// <summary>
            /// Stands for the default value that the source output voltage uses the 
            /// auto ranging mode to determine how large the input is.
            /// </summary>
            public static readonly SmuVsRanging Ranging = SmuVsRanging.VsAuto;
        }

        #endregion

        #region Bias Setting Parameters

        /// <summary>
        /// Stands for the value of the base output voltage that will be applied to the voltage 
        /// source/monitor unit (VSU) in common for both the primary and synchronous modes 
        /// where either another VSU for auto ranging, an MPSU, or none is available instead. 
        /// </summary>
        public DataModels.IQualifiedDouble Base
        {
            get { return(GetBase()); }
            set { SetBase(value); }
        }

        #endregion

        #region Mv Intrinsic Commands

        private Mv mv;

        #endregion

        #region Constructors

        /// <summary>
        /// Will invoke another constructor of the one-argument type with a virtual, 
        /// temporary voltage source/monitor unit (VSU), that provides maximum specifications 
        /// in all the ranges available. As the object construction process will normalize the 
        /// attributes, the virtual smu instance will be replaced with a real one when a host VSU 
        /// is associated with the one-argument type constructor.
        /// </summary>
        public SmuVSamplingBiasIntrinsic()
            : this(new VirtualSmu())
        {
        }

        /// <summary>
        /// Initializes a new instance of this class with default values. 
        /// The default values are stored in the <see cref="SmuVSamplingBiasIntrinsic.Default"/> 
        /// structure. 
        ///  *  Source = 0 V, with auto ranging
        ///  *  Base = 0 V, with auto ranging
        ///  *  Compliance(the maximum output current) = 0.1A
        /// </summary>
        /// <param name="smu"> The host voltage source/monitor unit(VSU). </param>
        public SmuVSamplingBiasIntrinsic(Smu smu)
            : base(smu)
        {
            mv = new Mv();
            mv.Ranging = Default.Ranging;
            mv.StepBase = Default.Base;
            mv.StepPeak = Default.Source;
            mv.Compliance = Default.Compliance;
        }

        /// <summary>
        /// Initializes a new instance of this class as a clone of another similar
        /// object; that is, this class provides a feature of voltage source with current 
        /// measurement. 
        /// </summary>
        /// <param name="x"> The similar object to be duplicated. </param>
        public SmuVSamplingBiasIntrinsic(SmuVBiasIntrinsic x)
            : base(x)
        {
            mv = new Mv();
            try { SetRanging(x.Ranging); } catch { mv.Ranging = Default.Ranging; }
            mv.StepBase = Default.Base;
            try { SetSource(x.Source); } catch { mv.StepPeak = Default.Source; }
            try { SetCompliance(x.Compliance); } catch { mv.Compliance = Default.Compliance; }
        }

        /// <summary> 
        /// Initializes a new instance of this class as a copy of the specified 
        /// object. 
        /// </summary>
        /// <param name="x"> The object to copy. </param>
        protected SmuVSamplingBiasIntrinsic(SmuVSamplingBiasIntrinsic x)
            : base(x)
        {
            mv = (Mv)x.mv.Clone();
        }

        #endregion

        #region IIntrinsicModel Members
        /// <summary>
        /// Creates a deep copy of this object.
        /// </summary>
        /// <returns> The service instance. </returns>
        public override object Clone()
        {
            return ( new SmuVSamplingBiasIntrinsic( this ) );
        }
        #endregion

        #region INegotiatedModel Members
        /// <summary>
        /// Inspects the integrity and consistency of 
        /// the property set of this object.
        /// </summary>
        /// <exception cref="ISmuSrcOutOfRangeException"> The source voltage is beyond
        /// the calculated resolution range. </exception>
        /// <exception cref="ISmuICmpOutOfRangeException"> The specified compliance is 
        /// beyond the limit of the resource. </exception>
        /// <exception cref="ISmuICmpOutOfPowerRangeException"> The calculated compliance 
        /// according to the source voltage exceeds the limit of the measurement 
        /// channel. </exception>
        /// <exception cref="SmuOutOfMessageTimeoutException"> The requested time-out 
        /// offset may be invalid in the synchronous mode. </exception>
        public override SmuVBiasIntrinsic Inspect()
        {
            VerifySource(mv.StepBase = GetBase().Value);
            VerifySource(mv.StepPeak = GetSource().Value);
            VerifyCompliance(mv.Compliance = GetCompliance().Value);

            AssertPowerInRange(mv.StepBase, mv.Compliance);
            AssertPowerInRange(mv.StepPeak, mv.Compliance);

            return (this);
        }
        #endregion

        #region ILeadable2 Members
        /// <summary>
        /// Creates the subsidary instance for source/measurement setup on the condition 
        /// that it works in parallel with an original instance of this object. For 
        /// example, a smu-i-h instance is created while a voltage source/monitor unit
        /// (smu-v) is invoked.
        /// </summary>
        /// <returns> The instance of an intrinsic model. </returns>
        public override SmuVBiasIntrinsic CreateLeadBias()
        {
            return (new SmuVStepBiasIntrinsic(this));
        }

        /// <summary>
        /// Outputs the intrinsic command instance to accumulated to the equivalent collection. 
        /// </summary>
        /// <returns> The service instance. </returns>
        public override ICommand[] ToCommands()
        {
            mv.Channel = (this.Smu.Channel);

            return (new ICommand[] { mv });
        }
        #endregion

        #region SmuVBiasIntrinsic Members
        /// <summary>
        /// Returns the value of the measurement range code which 
        /// has been set to the voltage source. 
        /// </summary>
        /// <returns> The voltage source/measurement range code. For
        /// the code name, <see cref="InstrumentsBase"/> </returns>
        protected override SmuVsRanging GetRanging()
        {
            return (mv.Ranging);
        }

        /// <summary>
        /// Gets the container of the ranging code values each of which
        /// shows the maximum limit for a voltage source. 
        /// </summary>
        /// <returns></returns>
        protected override SmuVsRangingSet GetRangings()
        {
            return (this.Smu.Traits.VsRangings);
        }

        /// <summary>
        /// Sets the measurement range code value to the voltage source. 
        /// </summary>
        /// <param name="value"> The value of the setting range. 
        /// For the related names, <see cref="Spa.InstrumentsBase"/> </param>
        protected override void SetRanging(SmuVsRanging value)
        {
            mv.Ranging = value;
        }

        /// <summary>
        /// Gets the instance of the source voltage level with the 
        /// resolution that has been set.
        /// </summary>
        /// <returns> The source instance. </returns>
        protected override DataModels.IQualifiedDouble GetSource()
        {
            return (SetupIntrinsic.CreateQualifiedDouble(mv.StepPeak, GetSourceRange().Resolution));
        }

        /// <summary>
        /// Sets the source voltage level and drops the resolution to normalize.
        /// </summary>
        /// <param name="value"> The source instance. </param>
        protected override void SetSource(DataModels.IQualifiedDouble value)
        {
            mv.StepPeak = VerifySource(value == null ? Default.Source : value.Value);
        }

        /// <summary>
        /// Gets the instance of the compliance current with 
        /// the resolution that have has been set.
        /// </summary>
        /// <returns> The compliance instance. </returns>
        protected override DataModels.IQualifiedDouble GetCompliance()
        {
            return (this.Smu.Traits.CreateAutoRangingIsValue(mv.Compliance));
        }

        /// <summary>
        /// Sets the compliance current and drops the resolution to normalize.
        /// </summary>
        /// <param name="value"> The compliance instance. </param>
        protected override void SetCompliance(DataModels.IQualifiedDouble value)
        {
            mv.Compliance = VerifyCompliance(value == null ? Default.Compliance : value.Value);
        }

        #endregion

        #region SmuVSamplingBiasIntrinsic Members

        private DataModels.IQualifiedDouble GetBase()
        {
            return (SetupIntrinsic.CreateQualifiedDouble(mv.StepBase, GetSourceRange().Resolution));
        }

        private void SetBase(DataModels.IQualifiedDouble value)
        {
            mv.StepBase = VerifySource(value == null ? Default.Base : value.Value);
        }

        private SmuVsRange GetSourceRange()
        {
            try
            {
                return (this.Smu.Traits.GetVsRange(
                    mv.Ranging, (Math.Max(Math.Abs(mv.StepPeak),
                    Math.Abs(mv.StepBase)))));
            }
            catch
            {
                return (this.Smu.Traits.GetVsRange(
                    SmuVsRanging.VsAuto, this.Smu.Traits.GetMaxVsFor(0)));
            }
        }
        #endregion
    }
}
