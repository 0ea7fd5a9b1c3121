using Xunit;

namespace Primitives.Tests
{
	public class SmokeTests
	{
		[Fact]
		public void BenchOpens()
		{
			using (Bench bench = Bench.Open4156C())
			{
				Assert.Equal("4156C", bench.MainFrame.Model);
				Assert.Equal(4, bench.Context.Configuration.Map.GetSmuDescriptors().Count);
			}
		}
	}
}
