/*
 * Starts and aborts measurement by sending commands through the setup context's Cuio. Trigger,
 * which SetUp also calls, clears the buffer and then enqueues the stored Xe command, while Abort
 * writes AB. A per-instance mutex keeps these two from interleaving on one object. A clone gets
 * its own mutex and a cloned Xe.
 */
using System.Threading;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
	public class InternalTrigger : Setup
	{
		private Mutex mutex;
		private Xe xe;


		public InternalTrigger(ISetupContext context) : base(context)
		{
			mutex = new Mutex();
			xe = new Xe();
		}
		

		protected InternalTrigger(InternalTrigger x) : base(x)
		{
			mutex = new Mutex();
			xe = (Xe) x.xe.Clone();
		}



		public override void SetUp()
		{
			Trigger();
		}


		public void Trigger()
		{
			if (mutex.WaitOne())
			{
				try
				{
					Context.Cuio.ClearBuffer();
					Context.Cuio.Enqueue(xe);
				}
				finally
				{
					mutex.ReleaseMutex();
				}
			}
		}
		

		public void Abort()
		{
			if (mutex.WaitOne())
			{
				try
				{
					Context.Cuio.WriteAb();
				}
				finally
				{
					mutex.ReleaseMutex();
				}
			}
		}
		

		public override object Clone()
		{
			return new InternalTrigger(this);
		}
	}
}
