namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
	// The sweep scales of the 4155/4156: linear, and log with 10, 25 or 50 points per decade.
	public static class SweepScale
	{
		public static readonly Series Linear = new LinearSeries();

		public static readonly Series Log10 = new ExponentialSeries(10);

		public static readonly Series Log25 = new ExponentialSeries(25);

		public static readonly Series Log50 = new ExponentialSeries(50);

		public static readonly SeriesSet Set = new SeriesSet(Linear, Log10, Log25, Log50);

		public static readonly SeriesSet LinearSet = new SeriesSet(Linear);
	}
}
