/*
 * Supplies ground-unit traits: everything comes from the virtual SMU traits except the qualifier,
 * which is a new GnduQualifier on each read.
 */
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	/// <summary>
	/// Traits of the ground unit.
	/// </summary>
	public class GnduSmuTraits : VirtualSmuTraits
	{
		public GnduSmuTraits()
		{
		}

		public override SmuQualifier Qualifier
		{
			get { return new GnduQualifier(); }
		}
	}
}
