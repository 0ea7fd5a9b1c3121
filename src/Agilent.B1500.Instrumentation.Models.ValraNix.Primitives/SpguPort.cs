namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
    {
    public class SpguPort : ChannelUnitPort
    {
        public SpguPort() : base() {}

        public SpguPort(HvSpgu unit) :
            base(Verify.NotNull(unit).Channel)
        {}

        protected override void IdleChannel(IControlUnitIO cuio)
        {
            base.IdleChannel(cuio);

            // In spite that manual says output imp. is not settable, load impedance is determined by command POR.
            cuio.Write(new Intrinsics.Por(Intrinsics.SpguOutputImpedance.R50ohm) { Channel = channel });
        }
    }
}
