using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface
{
	// An SMU's identity, with the default names of its current and voltage data (e.g. "I1", "V1").
	public abstract class SpaSmuDescriptor : ResourceDescriptor, ISmuDescriptor
	{
		private readonly ISmuQualifier qualifier;

		protected SpaSmuDescriptor(ISmuQualifier qualifier)
		{
			this.qualifier = qualifier;
		}

		public ISmuQualifier Qualifier
		{
			get { return this.qualifier; }
		}

		public abstract string IName { get; }

		public abstract string VName { get; }
	}
}
