using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	/// <summary>
	/// Port provider for HpSmu.
	/// </summary>
	public class HpSmuPortProvider : ISmuPortProvider 
	{

		/// <summary>
		/// Creates the voltage standby port.
		/// </summary>
		/// <param name="intrinsic">SMU intrinsic</param>
		/// <returns>SMU voltage standby port</returns>
		public ChannelUnitPort CreateStandbyOn(SmuVStepBiasIntrinsic intrinsic)
		{
			// A null intrinsic, or one whose Smu is not an HpSmu, gives null instead of throwing,
			// so callers must test the result.
			if (intrinsic != null && intrinsic.Smu is HpSmu )
			{
				return new SmuVStandbyPort(intrinsic.Smu as HpSmu, intrinsic);
			}
			else
				return null;
		}
        
		/// <summary>
		/// Creates the current standby port.
		/// </summary>
		/// <param name="intrinsic">SMU intrinsic</param>
		/// <returns>SMU current standby port</returns>
		public ChannelUnitPort CreateStandbyOn(SmuIStepBiasIntrinsic intrinsic)
		{
			if (intrinsic != null && intrinsic.Smu is HpSmu )
			{
				return new SmuIStandbyPort(intrinsic.Smu as HpSmu, intrinsic);
			}
			else
				return null;
		}

		/// <summary>
		/// Creates the port for a unit that is not in standby.
		/// </summary>
		/// <param name="unit">Channel unit</param>
		/// <param name="currentPort">Current port</param>
		/// <returns>Port</returns>
		public ChannelUnitPort CreateNonStandbyOn(ChannelUnit unit, ChannelUnitPort currentPort)
		{
			// A null unit fails the type test, so null is returned; currentPort is ignored and a
			// new SmuPort is built each call.
			if (unit is HpSmu)
			{
				return new SmuPort(unit as HpSmu);
			}
			else
				return null;
		}

		/// <summary>
		/// Creates the port for standby off.
		/// </summary>
		/// <param name="unit">Channel unit</param>
		/// <returns>Port</returns>
		public ChannelUnitPort CreateStandbyOff(ChannelUnit unit)
		{
			// Standby off and both non-standby cases yield the same plain SmuPort; only the
			// standby-on overloads create standby ports.
			if (unit is HpSmu)
			{
				return new SmuPort(unit as HpSmu);
			}
			else
				return null;
		}

		/// <summary>
		/// Creates the port for a unit that is not in standby, when turned off.
		/// </summary>
		/// <param name="unit">Channel unit</param>
		/// <param name="currentPort">Current port</param>
		/// <returns>Port</returns>
		public ChannelUnitPort CreateNonStandbyOff(ChannelUnit unit, ChannelUnitPort currentPort)
		{
			if (unit is HpSmu)
			{
				return new SmuPort(unit as HpSmu);
			}
			else
				return null;
		}
	} 
}
