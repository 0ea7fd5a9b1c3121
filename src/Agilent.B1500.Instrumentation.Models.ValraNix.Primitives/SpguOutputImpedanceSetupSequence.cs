/*
 * Keeps an ordered list of output-impedance setups, one per pulse generator descriptor, on top of
 * the generic SetupSequence. Callers add or insert by descriptor, and the sequence builds each
 * setup through the overridable Create with its own Context, so a subclass can supply a derived
 * setup type. Lookups, moves and removals take the interface type and pass it down as a Setup,
 * while the typed indexer and ToArray cast the stored items back. ResourceEquality lets IndexOf
 * find a setup by descriptor equality.
 */
using System;

using ISpguOutputImpedanceSetup = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.ISpguOutputImpedanceSetup;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	public class SpguOutputImpedanceSetupSequence :
		SetupSequence, ISpguOutputImpedanceSetupSequence
	{
		public SpguOutputImpedanceSetupSequence() 
		{
		}

		public SpguOutputImpedanceSetupSequence(SpguOutputImpedanceSetup[] setups) :
			base(setups)
		{
		}

		/// <summary>
		/// Used by Clone; the copying itself is done by the SetupSequence base constructor.
		/// </summary>
		protected SpguOutputImpedanceSetupSequence(SpguOutputImpedanceSetupSequence x) : 
			base(x)
		{
		}

		#region Properties

		/// <summary>
		/// The explicit interface indexer forwards to the typed indexer, so both views return the
		/// same element.
		/// </summary>
		ISpguOutputImpedanceSetup 
		ISpguOutputImpedanceSetupSequence.this[int index]
        { 
			get { return this[index]; }
		} 

		public new SpguOutputImpedanceSetup this[int index]
		{ 
			get { return (SpguOutputImpedanceSetup)base[index]; }
		} 

		#endregion Properties


		#region Accessor

		public override object Clone()
		{
			return new SpguOutputImpedanceSetupSequence(this);
		}

		public int IndexOf(ISpguOutputImpedanceSetup setup)
		{
			// An argument that is not a Setup becomes null through the as-cast before reaching the
			// base search.
			return base.IndexOf(setup as Setup);
		}
			
		public int IndexOf(ValraNix.Primitives.ServiceInterface.ISpguDescriptor spguDscr)
		{
			return base.IndexOf(new ResourceEquality(spguDscr));
		}

		public SpguOutputImpedanceSetup
		Insert(int index, ValraNix.Primitives.ServiceInterface.ISpguDescriptor spguDscr)
		{
			Throw.ForNull(spguDscr);

			// Only the concrete SpguDescriptor can build a setup; any other implementation of the
			// interface is rejected with ArgumentException.
			var dscr = spguDscr as ValraNix.Primitives.ServiceInterface.SpguDescriptor;

			if(dscr == null)
			{
				throw new ArgumentException();
			}

			var setup = Create(Context, dscr);

			base.Insert(index, setup);
			return setup;
		}

		public SpguOutputImpedanceSetup
		Add(ValraNix.Primitives.ServiceInterface.ISpguDescriptor spguDscr)
		{
			Throw.ForNull(spguDscr);

			var dscr = spguDscr as ValraNix.Primitives.ServiceInterface.SpguDescriptor;

			if(dscr == null)
			{
				throw new ArgumentException();
			}

			var setup = Create(Context, dscr);

			base.Add(setup);
			return setup;
		}

		public int Move(ISpguOutputImpedanceSetup setup, int step)
		{
			return base.Move(setup as Setup, step);
		}
		
		public void Remove(ISpguOutputImpedanceSetup setup)
		{
			base.Remove(setup as Setup);
		}

		public SpguOutputImpedanceSetup[] ToArray()
		{
			return (SpguOutputImpedanceSetup[])ToArray(typeof(SpguOutputImpedanceSetup));
		}

		protected virtual
		SpguOutputImpedanceSetup
		Create(ISetupContext context, 
			ValraNix.Primitives.ServiceInterface.
			SpguDescriptor spguDscr)
		{
			return new SpguOutputImpedanceSetup(context, spguDscr);
		}

		#endregion Accessor


		#region SetupSequence.IPredicate : ResourceEquality

		public class ResourceEquality : IPredicate
		{
			private readonly 
				ValraNix.Primitives.ServiceInterface.
				ISpguDescriptor key;

			public ResourceEquality(
				ValraNix.Primitives.ServiceInterface.
				ISpguDescriptor key)
	        {
				this.key = key;
	        }

			/// <summary>
			/// Matches only SpguOutputImpedanceSetup items whose descriptor equals the key; other
			/// setup types never match.
			/// </summary>
			public bool Test(Setup x)
			{
				var s = x as SpguOutputImpedanceSetup;
				return s != null && s.SpguDscr.Equals(key);
			}
		}

		#endregion SetupSequence.IPredicate : ResourceEquality
	}
}
