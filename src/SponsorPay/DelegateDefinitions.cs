/*
 * Declares the void callback signatures for success, error and result events, so handlers receive
 * typed responses, availability flags or plain message strings.
 */
namespace SponsorPay
{
	// Success event handlers
	public delegate void DeltaOfCoinsResponseReceivedHandler(double deltaOfCoins, string transactionId);
	/// <summary>
	/// Takes the whole typed response object, while the delta handler above receives the coin delta
	/// and transaction id as separate arguments.
	/// </summary>
	public delegate void SuccessfulCurrencyResponseReceivedHandler(SuccessfulCurrencyResponse response);
	/// <summary>
	/// These two handlers share a bool signature but are distinct delegate types, so a variable of
	/// one cannot be assigned to the other.
	/// </summary>
	public delegate void BrandEngageRequestResponseReceivedHandler(bool offersAvailable);
	public delegate void InterstitialRequestResponseReceivedHandler(bool offersAvailable);

	// Error event handlers
	public delegate void ErrorHandler(RequestError error);
	public delegate void BrandEngageRequestErrorReceivedHandler(string message);
	public delegate void InterstitialRequestErrorReceivedHandler(string message);
	public delegate void NativeExceptionHandler(string message);

	// Result event handlers
	public delegate void BrandEngageResultHandler(string message);
	public delegate void InterstitialStatusCloseHandler(string closeReason);
	public delegate void InterstitialStatusErrorHandler(string message);
	public delegate void OfferWallResultHandler(string message);
}
