using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
	// Translates the names an instrument model uses for units and ranges into descriptors.
	public interface IParameterTranslatorSet
	{
		IUnitTranslator Unit { get; }

		ISmuMonitorSetupTranslator SmuMonitorSetup { get; }
	}

	public interface IUnitTranslator
	{
		ResourceDescriptor Translate(string unit);
	}

	public interface ISmuMonitorSetupTranslator
	{
		IDescriptor TranslateVmRange(string value);

		IDescriptor TranslateImRange(string value);
	}
}
