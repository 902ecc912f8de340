/*
 * Asks the system whether owner authentication, either biometric only or any kind, is available,
 * without prompting the user; the error detail is dropped and HasSucceeded is always set.
 */
using LocalAuthentication;

namespace Daldevel.RemoteDesktopManager.Helpers
{
	public static class LocalAuthenticationHelper
	{
		public class Result
		{
			public bool? HasSucceeded { get; set; }
		}

		public static Result CanEvaluatePolicy(bool biometricsOnly)
		{
			using (var context = new LAContext())
			{
				var policy = biometricsOnly ? LAPolicy.DeviceOwnerAuthenticationWithBiometrics : LAPolicy.DeviceOwnerAuthentication;
				return new Result { HasSucceeded = context.CanEvaluatePolicy(policy, out _) };
			}
		}
	}
}
