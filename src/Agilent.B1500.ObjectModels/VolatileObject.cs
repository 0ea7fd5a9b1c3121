using System;

namespace Agilent.B1500.ObjectModels
{
	public abstract class VolatileObject : ICloneable
	{
		public virtual object Clone()
		{
			return this.MemberwiseClone();
		}
	}
}
