// Stand-in for the licence service: it holds no licences, so every claim is refused.
using System;
using Agilent.B1500.License.ServiceInterface;

namespace Agilent.B1500.License
{
	public static class Feature
	{
		public static IDisposable Claim(FeatureDescriptor feature)
		{
			throw new FunctionNotLicensedException("Feature \"" + feature.Name + "\" is not licensed for host " + LicenseServiceProvider.GetHostId() + ".");
		}
	}
}
