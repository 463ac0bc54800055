// Stand-in for the licence registration server (licensing/api.php): it always refuses, so it registers no device.
namespace StandIns
{
	public static class LicensingServer
	{
		// Any status but 200/208 is the refusal that ProductRegistrationHandler reads as an invalid email or serial.
		public static StandInReply Register(StandInRequest request)
		{
			return StandInReply.Message(403, "Invalid email or serial number", "refused");
		}
	}
}
