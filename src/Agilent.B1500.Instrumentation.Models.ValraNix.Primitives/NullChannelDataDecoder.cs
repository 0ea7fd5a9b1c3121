/*
 * Channel data decoder that yields no value: Decode returns null for every six-byte binary datum
 * it is given.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;


namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
public class NullChannelDataDecoder : ChannelDataDecoder
{


    public NullChannelDataDecoder()
        :
        base()
    {
    }


    public override IQualifiedDouble Decode(DataFmtXBin6B data)
    {
        // NULL
        return null;
    }


}


}
