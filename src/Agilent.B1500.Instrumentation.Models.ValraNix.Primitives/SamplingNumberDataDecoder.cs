/*
 * Turns a sampling index from raw measurement data into a time stamp using a linear formula: bias
 * hold time plus interval times (index - 1). Every value it creates carries the fixed 1E-5
 * resolution and a valid qualifier.
 */
namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
    using Agilent.B1500.DataModels;
    using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;


    public class SamplingNumberDataDecoder : ChannelDataDecoder {
        /// <summary>
        /// With the default datum "Time" ranging from 0 to 1, a hold time of 0 and an interval of
        /// 1, index n decodes to n - 1.
        /// </summary>
        public SamplingNumberDataDecoder() :
            this(CreateDatum("Time",0,1),0,1) {
        }

        public SamplingNumberDataDecoder(DatumDescriptor datumDscr, double biasHoldTime, double interval) :
            base(datumDscr) {
            this.biasHoldTime=biasHoldTime;
            this.interval=interval;
        }


        public override IQualifiedDouble Decode(DataFmtXBin6B data) {
            return CreateTimeStamp(data.D);
        }


        private IQualifiedDouble CreateTimeStamp(ulong samplingIndex) {
            // Example: hold time 0.5, interval 0.01 and index 3 give 0.5 + 0.01 * 2 = 0.52. The
            // subtraction is done in ulong, so an index of 0 wraps to ulong.MaxValue.
            double value=biasHoldTime+interval*(samplingIndex-1);
            return new QualifiedDouble(value,int.MaxValue,resolution,new ValidValidityQualifier());
        }

        public static DatumDescriptor CreateDatum(string name, double minimum, double maximum) {
            QualifiedDoubleRange range=new QualifiedDoubleRange(
                new QualifiedDouble(minimum,int.MaxValue,resolution,new ValidValidityQualifier()),
                new QualifiedDouble(maximum,int.MaxValue,resolution,new ValidValidityQualifier()));
            return new DatumDescriptor(name,null,PhysicalUnit.Time,range);
        }


        private const double resolution=1E-5;
        private readonly double biasHoldTime;
        private readonly double interval;
    }
}
