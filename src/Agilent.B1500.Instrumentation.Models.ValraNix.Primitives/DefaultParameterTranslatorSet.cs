/*
 * Supplies the default unit and SMU monitor-setup translators, creating a new translator on every
 * property read.
 */
namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	using Spa.Primitives;
	using Primitives.ServiceInterface;

	public class DefaultParameterTranslatorSet : IParameterTranslatorSet
	{
		public IUnitTranslator Unit
		{
			get
			{
				return new UnitTranslator();
			}
		}
		
		public ISmuMonitorSetupTranslator SmuMonitorSetup
		{
			get
			{
				return new SmuMonitorSetupTranslator();
			}
		}
	}
}
