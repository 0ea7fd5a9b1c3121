using Agilent.B1500.DataModels;

namespace Agilent.B1500.Instrumentation.Models.Generic.Intrinsics
{
	// Base of the static singleton members of an intrinsic enumeration-like class.
	public abstract class MbrDescriptor : IDescriptor
	{
		private readonly string name;

		protected MbrDescriptor(string name)
		{
			this.name = name;
		}

		public string Name
		{
			get { return this.name; }
		}

		public override string ToString()
		{
			return this.name;
		}
	}
}
