/*
 * Models a voltage source/monitor channel unit. VsuSmu plugs into the Smu hierarchy with shared
 * static traits and a fixed model name, and checks requested compliance values against those
 * traits. VsuSmuCollection builds its units through Collect, which accepts only VsuChannel
 * instances whose queried model matches. VmuVmDataDecoder returns the full-scale voltage for a
 * binary range code.
 */
namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
    using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
    using System;

    public class VmuVmDataDecoder : SmuMonitorDataDecoder
    {
        public VmuVmDataDecoder()
        {
        }

        public VmuVmDataDecoder(DataModels.DatumDescriptor datumDscr) : base(datumDscr)
        {
        }

        /// <summary>
        /// Maps the range code in field C to its full scale in volts, so code V20V gives 20.0. Any
        /// code other than V2V or V20V falls out of the switch into an ArgumentException.
        /// </summary>
        protected override double GetRangeFullScale(Intrinsics.DataFmtXBin6B data)
        {
            switch ((Intrinsics.DataFmtXBin6B.VRangeCodes)data.C)
            {
                case Intrinsics.DataFmtXBin6B.VRangeCodes.V2V:
                    return 2.0;
                case Intrinsics.DataFmtXBin6B.VRangeCodes.V20V:
                    return 20.0;
            }
            throw new ArgumentException();
        }
    }

    public class VsuSmu :
        Smu,
        ServiceInterface.IVsuSmu, Spa.Primitives.ServiceInterface.IChannelUnit
    { 
        #region Traits
        /// <summary>
        /// A single static instance is shared by every VsuSmu, so Traits and VerifyICompliance
        /// always read the same values.
        /// </summary>
        private static readonly VsuSmuTraits traits = new VsuSmuTraits();
        #endregion

        #region Constructors
        public VsuSmu()
        { 
        }

        public VsuSmu(
            Intrinsics.VsuChannel ch,
            string revision) : base(ch, revision)
        {
        }
        #endregion

        #region Overrides
        public override SmuTraits Traits
        {
            get { return traits; }
        }

        /// <summary>
        /// VsuSmu creates neither current nor voltage monitor decoders through these factories;
        /// both throw.
        /// </summary>
        public override SmuMonitorDataDecoder CreateImDataDecoder(
            DataModels.DatumDescriptor datumDscr)
        {
            throw new NotSupportedException();
        }

        public override SmuMonitorDataDecoder CreateVmDataDecoder(
            DataModels.DatumDescriptor datumDscr)
        {
            throw new InvalidOperationException();
        }

        public override ServiceInterface.SmuDescriptor CreateDescriptor(int number)
        {
            return ServiceInterface.SmuDescriptor.CreateVsu(number);
        }

        protected override string GetModel()
        {
            return "VSUVMU";
        }
        #endregion

        #region IVsuSmu

        /// <summary>
        /// Throws unless value equals the absolute current compliance from traits to within
        /// double.Epsilon, so in practice only an exact match passes.
        /// </summary>
        public void VerifyICompliance(double value)
        {
            double dif = Math.Abs(value - traits.GetAbsICompliance());
            if (dif > double.Epsilon)
            {
                throw new ServiceInterface.VsuInvalidICompException();
            }
        }

        public void VerifyPowerCompliance(double value)
        {
            // Zero or negative power compliance passes; any positive value throws.
            if (value > 0)
            {
                throw new ServiceInterface.VsuInvalidPowerCompException();
            }
        }

        #endregion
    }

    public class VsuSmuCollection :
        ChannelUnitCollection, IChannelUnitCollectable,
        ServiceInterface.IVsuSmuCollection, Spa.Primitives.ServiceInterface.IChannelUnitCollection
    {
        #region C'tors
        public VsuSmuCollection()
        {
        }

        public VsuSmuCollection(params VsuSmu[] units)
            : base(units)
        {
        }

        protected VsuSmuCollection(VsuSmuCollection x)
            : base(x)
        {
        }
        #endregion

        #region Overrides
        #region IVsuSmuCollection
        /// <summary>
        /// The explicit interface indexer forwards to the typed indexer below, which casts the base
        /// element to VsuSmu.
        /// </summary>
        ServiceInterface.IVsuSmu ServiceInterface.IVsuSmuCollection.this[int index]
        {
            get { return this[index]; }
        }
        #endregion
        public new VsuSmu this[int index]
        {
            get { return (VsuSmu)base[index]; }
        }

        ChannelUnit[] IChannelUnitCollectable.ToArray()
        {
            return ToArray();
        }

        public new VsuSmu[] ToArray()
        {
            // Asking the base for an array of element type VsuSmu is what makes the cast to
            // VsuSmu[] valid.
            return (VsuSmu[])base.ToArray(typeof(VsuSmu));
        }

        public override object Clone()
        {
            // Copies through the protected constructor so the clone stays a VsuSmuCollection.
            return new VsuSmuCollection(this);
        }
        #endregion
        #region IVsuSmuCollection

        /// <summary>
        /// Returns true only when it adds a new unit. A null or non-VSU channel, a channel already
        /// in the collection, or an unrecognized model returns false and adds nothing.
        /// </summary>
        public bool Collect(Intrinsics.Channel ch, Intrinsics.UntQR untQR)
        {
            // A null untQR fails on the Model access, and that NullReferenceException is rethrown
            // as ArgumentNullException; a null ch returns false instead.
            try
            {
                var vsuChannel = ch as Intrinsics.VsuChannel;
                if (null == vsuChannel)
                    return false;
                if (IndexOf(vsuChannel) >= 0)
                    return false;
                // Both VSUVMUHR and VSUVMU are accepted, while the created unit reports VSUVMU
                // from GetModel.
                if (untQR.Model != "VSUVMUHR" && untQR.Model != "VSUVMU")
                    return false;
                Add(new VsuSmu(vsuChannel, untQR.Revision));
                return true;
            }
            catch (NullReferenceException)
            {
                throw new ArgumentNullException();
            }
        }

        #endregion
    }
}
