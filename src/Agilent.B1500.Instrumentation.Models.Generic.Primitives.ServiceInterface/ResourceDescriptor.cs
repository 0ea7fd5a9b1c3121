using System;

namespace Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface
{
	// Value equality: same concrete type and same ToString() (the resource name), so clones find the mapped unit.
	public abstract class ResourceDescriptor : IResourceDescriptor, ICloneable
	{
		object ICloneable.Clone()
		{
			return this.MemberwiseClone();
		}

		public override bool Equals(object obj)
		{
			return obj != null && obj.GetType() == this.GetType() && obj.ToString() == this.ToString();
		}

		public override int GetHashCode()
		{
			return this.GetType().GetHashCode() ^ this.ToString().GetHashCode();
		}
	}
}
