// Stand-in for the licence service, which always refuses: names a licensed feature.
namespace Agilent.B1500.License
{
	public sealed class FeatureDescriptor
	{
		private readonly string name;

		internal FeatureDescriptor(string name)
		{
			this.name = name;
		}

		public string Name
		{
			get { return this.name; }
		}
	}
}
