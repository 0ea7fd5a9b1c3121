using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.ValraNix.Primitives;
using Agilent.B1500.License;
using Xunit;

namespace Primitives.Tests
{
	public class MainFrameTests
	{
		[Theory]
		[InlineData("4155C", 60, true)]
		[InlineData("4156C", 50, true)]
		[InlineData("4155B", 50, false)]
		[InlineData("4156B", 60, false)]
		public void J3_MainFrame_IdentifiesTheInstrument(string model, int hertz, bool timeStamp)
		{
			RecordingIO io = new RecordingIO(new SimulatedAnalyzer(model, hertz, Bench.Slots4156C));
			ControlUnitIO cuio = new ControlUnitIO(io);
			io.Written.Clear();
			MainFrame mainFrame = model == "4155C" ? new Ag4155CMainFrame(cuio)
				: model == "4156C" ? new Ag4156CMainFrame(cuio)
				: model == "4155B" ? (MainFrame)new Ag4155BMainFrame(cuio)
				: new Ag4156BMainFrame(cuio);
			Assert.Equal(new[] { "BC", "*IDN?" }, io.Written);
			Assert.Equal(model, mainFrame.Model);
			Assert.Equal("1.0", mainFrame.RomRevision);
			Assert.Same(hertz == 50 ? MainFrame.LineFreqOption.LF50Hz : MainFrame.LineFreqOption.LF60Hz, mainFrame.LineFrequency);
			Assert.Equal(timeStamp, mainFrame.TimeStampCapable);
			Assert.Equal(LicenseServiceProvider.GetHostId(), mainFrame.LicensingHostId);
			cuio.Close();
		}
	}
}
