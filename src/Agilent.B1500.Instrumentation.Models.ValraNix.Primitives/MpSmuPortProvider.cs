/*
 * Creates the ports that drive an MPSMU unit. Standby-on requests build voltage or current standby
 * ports from step-bias intrinsics, and the other three requests each build a plain SmuPort. Every
 * method returns null when the unit, or the intrinsic's Smu, is not an MpSmu.
 */
namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
  using Intrinsics;

  public class MpSmuPortProvider
    : ISmuPortProvider
  {
    public ChannelUnitPort CreateStandbyOn(SmuVStepBiasIntrinsic intrinsic)
    {
      // A null intrinsic gives null rather than an exception.
      if (intrinsic != null && intrinsic.Smu is MpSmu)
        return new SmuVStandbyPort(intrinsic.Smu as MpSmu, intrinsic);

      return null;
    }

    public ChannelUnitPort CreateStandbyOn(SmuIStepBiasIntrinsic intrinsic)
    {
      if (intrinsic != null && intrinsic.Smu is MpSmu)
        return new SmuIStandbyPort(intrinsic.Smu as MpSmu, intrinsic);

      return null;
    }

    /// <summary>
    /// currentPort is not used, so this method returns the same port as the standby-off case.
    /// </summary>
    public ChannelUnitPort CreateNonStandbyOn(ChannelUnit unit, ChannelUnitPort currentPort)
    {
      if (unit is MpSmu)
        return new SmuPort(unit as MpSmu);

      return null;
    }

    public ChannelUnitPort CreateStandbyOff(ChannelUnit unit)
    {
      if (unit is MpSmu)
        return new SmuPort(unit as MpSmu);

      return null;
    }

    public ChannelUnitPort CreateNonStandbyOff(ChannelUnit unit, ChannelUnitPort currentPort)
    {
      if (unit is MpSmu)
        return new SmuPort(unit as MpSmu);

      return null;
    }
  }
}
