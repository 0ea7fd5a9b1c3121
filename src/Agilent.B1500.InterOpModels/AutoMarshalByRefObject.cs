using System;

namespace Agilent.B1500.InterOpModels
{
	public abstract class AutoMarshalByRefObject : MarshalByRefObject
	{
	}
}
