/*
 * Implicit values rise from Verbose at zero to Off at six.
 */
namespace SponsorPay
{
	public enum SPLogLevel {
		Verbose,
		Debug,
		Info,
		Warn,
		Error,
		Fatal,
		Off
	};
}
