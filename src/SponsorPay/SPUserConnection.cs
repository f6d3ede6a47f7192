using UnityEngine;
namespace SponsorPay
{
	/// <summary>
	/// This enum is used to specify the user's type of internet connection.
	/// </summary>
	public enum SPUserConnection {
		/// <summary>
		/// Only two connection types can be set; three_g cannot start with a digit, hence the
		/// spelled-out name.
		/// </summary>
		wifi,
		three_g
	}
}
