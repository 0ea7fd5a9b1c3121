namespace Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface
{
	// The kind of a resource; Name is used in error texts.
	public abstract class ResourceQualifier
	{
		private readonly string name;

		protected ResourceQualifier(string name)
		{
			this.name = name;
		}

		public string Name
		{
			get { return this.name; }
		}
	}
}
