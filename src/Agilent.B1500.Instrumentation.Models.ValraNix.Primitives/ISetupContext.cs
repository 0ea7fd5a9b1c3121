/*
 * Extends the Spa setup context into a cloneable view carrying the unit configuration, the
 * control-unit IO, a retention port collection and a selector flag.
 */
namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives {
	using System;
	using Agilent.B1500.Instrumentation.Models.Spa.Primitives;

	public interface ISetupContext: Spa.Primitives.ISetupContext, ICloneable {
		UnitConfiguration Configuration { get; }
		IControlUnitIO Cuio { get; }
		ChannelUnitPortCollection Retention { get; }
		/// <summary>
		/// The only settable member here.
		/// </summary>
		bool SelectorSetting { get; set; }
	}
}
