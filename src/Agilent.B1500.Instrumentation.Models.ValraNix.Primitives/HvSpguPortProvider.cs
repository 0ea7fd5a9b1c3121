/*
 * Creates SPGU ports for HvSpgu units, both when the non-standby setting is turned on and when it
 * is turned off; any other unit type yields null.
 */
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;


namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    public class HvSpguPortProvider : ISpguPortProvider, INonStandbyPortProvider
    {
        #region INonStandbyPortProvider member
        public ChannelUnitPort CreateNonStandbyOn(ChannelUnit unit)
        {
            HvSpgu spgu = unit as HvSpgu;
            if (spgu == null) {return null;}

            return new SpguPort(spgu);
        }


        public ChannelUnitPort CreateNonStandbyOff(ChannelUnit unit)
        {
            HvSpgu spgu = unit as HvSpgu;
            if (spgu == null) {return null;}

            return new SpguPort(spgu);
        }
        #endregion
    }
}
