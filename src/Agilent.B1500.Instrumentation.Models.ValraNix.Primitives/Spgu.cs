/*
 * Defines the pulse generator unit types. An abstract base adds a descriptor factory to
 * ChannelUnit, and the high-voltage variant builds high-voltage descriptors and reports model
 * "PGU", the same model string HvSpguCollection.Collect requires.
 */
using Agilent.B1500.ObjectModels;
using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;



namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    public abstract class Spgu : ChannelUnit, ISpgu
    {
        public Spgu()
        {}


        public Spgu(Channel ch, string revision) : base(ch, revision)
        {}
        

        public abstract SpguDescriptor CreateDescriptor(int number);
    }


    public class HvSpgu : Spgu, IHvSpgu
    {

        public HvSpgu()
        {}


        /// <summary>
        /// Creates the unit with a null revision.
        /// </summary>
        public HvSpgu(Channel channel)
        : this(channel, null)
        {}


        public HvSpgu(Channel channel, string revision)
        : base(channel, revision)
        {}



        #region ISpgu method and property
        public override SpguDescriptor CreateDescriptor(int number)
        {
            return SpguDescriptor.CreateHv(number);
        }
        #endregion



        protected override string GetModel()
        {
            return "PGU";
        }
    }
}
