/*
 * Keeps the high-voltage pulse generator units found on the mainframe as a typed collection built
 * on ChannelUnitCollection. Collect is the discovery step: given a channel and its unit query
 * result, it adds an HvSpgu when the channel is a SpguChannel reporting model "PGU", and returns
 * whether it added one. The indexers and ToArray cast the stored units back to HvSpgu.
 */
using System;
using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;



namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    public class HvSpguCollection : ChannelUnitCollection, IHvSpguCollection, IChannelUnitCollectable
    {
        public HvSpguCollection() : base()
        {}


        public HvSpguCollection(params HvSpgu[] units) : base(units)
        {}


        protected HvSpguCollection(HvSpguCollection x) : base(x)
        {}


        IHvSpgu IHvSpguCollection.this[int index]
        {
            get
            {
                return (HvSpgu)this[index];
            }
        }
        

        public new HvSpgu this[int index]
        {
            get
            {
                return (HvSpgu)base[index];
            }
        }
        


        #region IChannelUnitCollectable member
        ChannelUnit[] IChannelUnitCollectable.ToArray()
        {
            return ToArray();
        }
        

        public new HvSpgu[] ToArray()
        {
            return (HvSpgu[])ToArray(typeof(HvSpgu));
        }
        #endregion


        public override object Clone()
        {
            return new HvSpguCollection(this);
        }



        /// <summary>
        /// Returns false for a non-SPGU channel, for another model, or for a channel that IndexOf
        /// already finds, so repeated calls add no duplicates. A null ch fails the type test and
        /// returns false, while a null untQR raises a NullReferenceException that is rethrown as
        /// ArgumentNullException.
        /// </summary>
        public bool Collect(Channel ch, UntQR untQR)
        {
            try
            {
                if (!(ch is SpguChannel)) {return false;}


                if (untQR.Model != "PGU" || IndexOf(ch) >= 0)
                {                              
                    return false;
                }


                // The new unit records the revision reported by the query.
                Add(new HvSpgu(ch, untQR.Revision));
                return true;
            }
            catch (NullReferenceException)
            {
                throw new ArgumentNullException();
            }
        }
    }
}
