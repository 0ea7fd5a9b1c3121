// Stand-in for the licence service, which always refuses (see Feature.Claim).
using System;

namespace Agilent.B1500.License
{
	public static class LicenseServiceProvider
	{
		public static FeatureDescriptor CreateFeatureDescriptor(string featureName)
		{
			return new FeatureDescriptor(featureName);
		}

		// The identity licences are bound to: this machine's name.
		public static string GetHostId()
		{
			return Environment.MachineName;
		}
	}
}
