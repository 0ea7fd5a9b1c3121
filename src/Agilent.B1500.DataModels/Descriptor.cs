namespace Agilent.B1500.DataModels
{
	public class Descriptor : IDescriptor
	{
		private readonly string name;

		public Descriptor()
			: this(string.Empty)
		{
		}

		public Descriptor(string name)
		{
			this.name = name;
		}

		public string Name
		{
			get { return this.name; }
		}

		public override bool Equals(object obj)
		{
			Descriptor other = obj as Descriptor;
			return other != null && other.name == this.name;
		}

		public override int GetHashCode()
		{
			return this.name.GetHashCode();
		}

		public override string ToString()
		{
			return this.name;
		}
	}
}
