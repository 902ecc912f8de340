// Stand-in for LocalAuthentication's LAContext: Touch ID is a device this machine lacks, so every
// policy is reported as not available.
using System;

namespace LocalAuthentication
{
	public enum LAPolicy
	{
		DeviceOwnerAuthenticationWithBiometrics = 1,
		DeviceOwnerAuthentication = 2
	}

	public class LAContext : IDisposable
	{
		public bool CanEvaluatePolicy(LAPolicy policy, out string error)
		{
			error = "Biometry is not available on this device.";
			return false;
		}

		public void Dispose()
		{
		}
	}
}
