using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using System;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    /// <summary>
    /// Represents an I measurement setting.
    /// </summary>
    public class SmuIMonitorSetup : SmuMonitorSetup, ISmuIMonitorSetup
    {
        #region Fields

        /// <summary>
        /// ri carries the ranging and the channel. rm carries the range rating mode and rate. SetUp
        /// writes both after the CMM command.
        /// </summary>
        private Ri ri;
        private Rm rm;

        #endregion

        #region SmuIMonitorSetup

        /// <summary>
        /// Construct an instance with default settings.
        /// </summary>
        public SmuIMonitorSetup()
            : this(new NullSetupContext(), SmuDescriptor.CreateVirtual()) { }

        /// <summary>
        /// Construct an instance with the specified SMU descriptor.
        /// </summary>
        /// <param name="smuDscr">SMU descriptor</param>
        public SmuIMonitorSetup(ISetupContext context, SmuDescriptor smuDscr)
            : base(context, smuDscr)
        {
            ri = new ValraNix.Intrinsics.Ri();
            // Assigned directly rather than through SetRanging, so this default is not checked
            // against the SMU's ImRangings here. InspectBoundary checks its boundary later.
            ri.Ranging = SmuImRanging.Im1nALimitedAuto;
            rm = new Rm();
        }

        /// <summary>
        /// Construct a copy.
        /// </summary>
        /// <param name="x">source instance</param>
        protected SmuIMonitorSetup(SmuIMonitorSetup x)
            : base(x)
        {
            // Both registers are cloned, so changing the ranging or rating on the copy leaves the
            // source instance unchanged.
            this.ri = (Ri)x.ri.Clone();
            this.rm = (Rm)x.rm.Clone();
        }

        #endregion

        #region SmuMonitorSetup

        /// <summary>
        /// Gets the monitor's name. The name is also used as a part of output data name.
        /// </summary>
        public override string DatumName
        {
            get { return SmuDscr.IName; }
        }

        /// <summary>
        /// Gets a value indicating whether or not mutable setup is supported.
        /// </summary>
        public override bool Mutable
        {
            get
            {
                // GNDU and VSU are never mutable. Every other SMU uses the base value.
                if ((SmuDscr.Qualifier is GnduQualifier) || (SmuDscr.Qualifier is VsuQualifier))
                {
                    return false;
                }
                else
                {
                    return base.Mutable;
                }
            }
        }

        #endregion

        #region ISmuIMonitorSetup members

        /// <summary>
        /// Gets or sets the current measurement's ranging type.
        /// </summary>
        /// <exception cref="ObjectOutOfOptionsException">Value is not in Rangings</exception>
        ISmuImRanging ISmuIMonitorSetup.Ranging
        {
            // The explicit interface members share the same SetRanging validation as the public
            // property.
            get { return ri.Ranging; }
            set { SetRanging(value); }
        }

        /// <summary>
        /// Gets or sets the current measurement's ranging type.
        /// </summary>
        /// <exception cref="ObjectOutOfOptionsException">Value is not in Rangings</exception>
        public SmuImRanging Ranging
        {
            get { return ri.Ranging; }
            set { SetRanging(value); }
        }

        /// <summary>
        /// Gets available ranging types. Setting a value that is not in the set causes an exception being thrown.
        /// </summary>
        ISmuImRangingSet ISmuIMonitorSetup.Rangings
        {
            get { return GetSmu().Traits.ImRangings; }
        }

        /// <summary>
        /// Gets or sets the ranging mode or sets the ranging mode keeping the range boundary as is with respect to the specified descriptor.
        /// </summary>
        /// <exception cref="ObjectOutOfOptionsException">Value is not in RangingModes</exception>
        public virtual IDescriptor RangingMode
        {
            get { return Ranging.Mode;  }
            set
            {
                // The mode is first checked against the general mode set. The resolved ranging is
                // then checked by SetRanging against this SMU's ImRangings, so a listed mode can
                // still be rejected.
                if (SmuRanging.Mode.Set.IndexOf(value) < 0)
                {
                    throw new SmuImRangingModeOutOfOptionsException(SmuDscr.ToString(), value, SmuRanging.Mode.Set);
                }

                // Keeps the current boundary and changes only the mode.
                SetRanging(SmuImRanging.Resolve(value, Ranging.Boundary));
            }
        }

        /// <summary>
        /// Gets available ranging modes. Setting a value that is not in the set causes an exception being thrown.
        /// </summary>
        public IDescriptorSet RangingModes
        {
            get { return SmuRanging.Mode.Set; }
        }

        /// <summary>
        /// Gets or sets the current measurement's range boundary or sets the range boundary keeping the ranging mode as is with respect to the specified descriptor.
        /// </summary>
        /// <exception cref="ObjectOutOfOptionsException">Value is not in RangeBoundaries</exception>
        public virtual IDescriptor RangeBoundary
        {
            get { return Ranging.Boundary; }
            set
            {
                IDescriptorSet boundaries = RangeBoundaries;

                // IBoundary.None is accepted even though RangeBoundaries never lists it.
                if ((boundaries.IndexOf(value) < 0) && (SmuRanging.IBoundary.None.Equals(value) == false))
                {
                    throw new SmuImRangeOutOfOptionsException(SmuDscr.ToString(), value, boundaries);
                }

                // Keeps the current mode and changes only the boundary.
                SetRanging(SmuImRanging.Resolve(Ranging.Mode, value));
            }
        }

        /// <summary>
        /// Gets available range boundaries. Setting a value that is not in the set causes an exception being thrown.
        /// </summary>
        public IDescriptorSet RangeBoundaries
        {
            get
            {
                // Lists distinct boundaries in order of first appearance and skips boundaries with
                // no name. For example, auto and limited rangings at the same boundary plus a
                // fixed ranging at another boundary give two entries.
                SmuImRangingSet candidates = GetSmu().Traits.ImRangings;

                DescriptorSet set = new DescriptorSet();

                for (int i = 0; i < candidates.Count; i++)
                {
                    if ((set.IndexOf(candidates[i].Boundary) < 0) && (candidates[i].Boundary.Name.Length > 0))
                    {
                        set.Add(candidates[i].Boundary);
                    }
                }

                return set;
            }
        }

        /// <summary>
        /// Gets or sets the current measurement's range rating type.
        /// </summary>
        /// <exception cref="ObjectOutOfOptionsException">Value is not in Rangings</exception>
        public virtual IDescriptor RangeRating
        {
            get
            {
                // A fixed ranging always reports None, whatever rm.Mode holds.
                if (ri.Ranging is SmuImFixedRanging)
                {
                    return SmuRanging.IRating.None;
                }
                else
                {
                    // Every mode other than Ceiling and Clipping is reported as Net.
                    switch (rm.Mode)
                    {
                        case Rm.Modes.Ceiling: return SmuRanging.IRating.Ceiling;
                        case Rm.Modes.Clipping: return SmuRanging.IRating.Clipping;

                        // Rm.Modes.Auto:
                        default: return SmuRanging.IRating.Net;
                    }
                }
            }
            set
            {
                // None is accepted and leaves rm.Mode unchanged. Any value outside the four
                // ratings throws. A rating set while the ranging is fixed is stored, but the
                // getter reports None.
                if (SmuRanging.IRating.Ceiling.Equals(value))
                {
                    SetRangeRatingMode(Rm.Modes.Ceiling);
                }
                else if (SmuRanging.IRating.Clipping.Equals(value))
                {
                    SetRangeRatingMode(Rm.Modes.Clipping);
                }
                else if (SmuRanging.IRating.Net.Equals(value))
                {
                    SetRangeRatingMode(Rm.Modes.Auto);
                }
                else if (SmuRanging.IRating.None.Equals(value))
                {
                    // Do nothing.
                }
                else
                {
                    throw new SmuImRangeRatingOutOfOptionsException(SmuDscr.ToString(), value, SmuRanging.IRating.Set);
                }
            }
        }

        /// <summary>
        /// Gets available range ratings. Setting a value that is not in the set causes an exception being thrown.
        /// </summary>
        public IDescriptorSet RangeRatings
        {
            get { return SmuRanging.IRating.Confines; }
        }

        /// <summary>
        /// Gets or sets the coefficient to decide auto ranging level change timing. This parameter is automatically set to 50 when Rating is Auto.
        /// </summary>
        public virtual IQualifiedDouble RangeRatingCoeff
        {
            get
            {
                // The coefficient is valid only for a Ceiling or Clipping rating with a non-fixed
                // ranging. Otherwise the result is NaN, qualified as invalid.
                if ((rm.Mode != Rm.Modes.Auto) && ((ri.Ranging is SmuImFixedRanging) == false))
                {
                    return new IntegralQualifiedDouble(rm.Rate, new ValidValidityQualifier());
                }
                else
                {
                    return new IntegralQualifiedDouble(double.NaN, new InvalidValidityQualifier());
                }
            }
            set
            {
                // Null stores 50. Otherwise the value is rounded with Math.Round's default to-even
                // rule, so 50.5 stores 50 and 51.5 stores 52.
                SetRangeRatingCoeff(value == null ? 50 : (int)Math.Round(value.Value));
            }
        }

        /// <summary>
        /// Gets or sets the coefficient to decide auto ranging level change timing. The parameter is set to 50 if RangeRating is Auto.
        /// </summary>
        public int RangeRatingCoeffValue
        {
            // Returns the stored rate even in cases where RangeRatingCoeff reports it as invalid.
            get { return rm.Rate; }
            set { SetRangeRatingCoeff(value); }
        }

        #endregion

        #region ISmuOutputSetup

        /// <summary>
        /// Creates an output data accessor to the result set. The data accessor specifies the necessary amount of memory and a physical location to receive the data, as well as information about where to store the acquired data and how to interpret it.
        /// </summary>
        /// <param name="selection">search result set</param>
        /// <returns>created data accessor, or null if selection doesn't contain the intended output datum</returns>
        public override SmuMonitorDataDecoder SelectDatum(DatumDescriptorSet selection)
        {
            Throw.ForNull(selection);

            int index = selection.IndexOf(new DatumDescriptor(DatumName));

            try
            {
                // Returns null when the datum is absent. A NotSupportedException from decoder
                // creation is rethrown as IMonitorNotSupportedException naming this SMU.
                return (index >= 0) ? GetSmu().CreateImDataDecoder(selection[index]) : null;
            }
            catch (NotSupportedException)
            {
                throw new IMonitorNotSupportedException(SmuDscr.ToString());
            }
        }

        /// <summary>
        /// Creates a copy of the instance, but removes PMM-sensitive status registers.
        /// </summary>
        /// <returns>copy of the instance</returns>
        public override SmuMonitorSetup CloneForPulsed()
        {
            // The copy is forced to auto ranging and auto rating. The ranging is assigned
            // directly, without the SetRanging check against the SMU's rangings.
            SmuIMonitorSetup copy = new SmuIMonitorSetup(this);

            // Omit status related setting
            copy.ri.Ranging = SmuImRanging.ImAuto;
            copy.rm.Mode = Rm.Modes.Auto;
            return copy;
        }

        /// <summary>
        /// Inspects the setting consistence and validation.
        /// Depending on the individual implementations, if inappropriate value is detected, it might coerce the value into an acceptable one or throw an exception to inform user the bad setting.
        /// </summary>
        public override void Inspect()
        {
            // Only the boundary is checked. An invalid one throws and is not coerced.
            InspectBoundary();
        }

        /// <summary>
        /// Sets up the instrument.
        /// </summary>
        public override void SetUp()
        {
            // Runs before any write, so an invalid boundary throws with nothing sent. It also runs
            // for GNDU and VSU.
            Inspect();

            Smu smu = GetSmu();

            if ((smu is GnduSmu) || (smu is VsuSmu))
            {
                // GNDU/VSU don't have measurement function.
                return;
            }

            // Enable monitor
            Cmm cmm = new Cmm();
            cmm.Mode = Cmm.Modes.Current;
            // The SMU's channel is written into the CMM command, ri and rm together, so all three
            // address the SMU resolved at this point.
            cmm.Channel = ri.Channel = rm.Channel = smu.Channel;

            Context.Cuio.Write(cmm);

            // Write STB setup
            Context.Cuio.Write(ri);

            // Write I range setup
            Context.Cuio.Write(rm);
        }

        /// <summary>
        /// Fixes the range setting by using the specified table.
        /// </summary>
        /// <param name="table">table</param>
        public void FixUpImRanging(CurrentComplianceTable table)
        {
            Smu smu = GetSmu();

            if ((smu is GnduSmu) || (smu is VsuSmu))
            {
                // GNDU/VSU don't have measurement function.
                return;
            }

            // Location is critical to test
            Ri x = table.FixUp((Ri)ri.Clone());

            // FixUp is given a clone, so ri keeps its own setting. A null result writes nothing.
            // The clone carries the channel last assigned by SetUp.
            if (x != null)
            {
                Context.Cuio.Write(x);
            }
        }

        #endregion

        #region SmuOutputSetup

        /// <summary>
        /// Creates a deep copy of the object.
        /// </summary>
        /// <returns>copied SmuSetup</returns>
        public override object Clone()
        {
            return new SmuIMonitorSetup(this);
        }

        #endregion

        #region SmuIMonitorSetup

        /// <summary>
        /// Sets the current measurement's ranging type.
        /// </summary>
        /// <param name="value">to-be-set measurement ranging type</param>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is null</exception>
        private void SetRanging(ISmuImRanging value)
        {
            SmuImRangingSet candidates = GetSmu().Traits.ImRangings;
            // Stores the matching instance from the SMU's ImRangings, not the value passed in.
            ri.Ranging = candidates[Verify.ContainedIn(candidates, value)];
        }

        /// <summary>
        /// Do not call this method. Use RangingMode instead.
        /// </summary>
        private void SetRangeRatingMode(Rm.Modes mode)
        {
            rm.Mode = mode;
        }

        /// <summary>
        /// Do not call this method. Use RangingRateCoeff instead.
        /// </summary>
        private void SetRangeRatingCoeff(int coeff)
        {
            rm.Rate = coeff;
        }

        /// <summary>
        /// Inspects the RangeBoundary.
        /// </summary>
        /// <exception cref="ObjectOutOfOptionsException">Value is not in RangeBoundaries</exception>
        private void InspectBoundary()
        {
            IDescriptor boundary = RangeBoundary;
            IDescriptorSet boundaries = RangeBoundaries;

            if ((boundaries.IndexOf(boundary) < 0) && (SmuRanging.IBoundary.None.Equals(boundary) == false))
            {
                throw new SmuImRangeOutOfOptionsException(SmuDscr.ToString(), boundary, boundaries);
            }
        }

        #endregion

        private static readonly IDescriptor empty = new Descriptor();
    }
}
