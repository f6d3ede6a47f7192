/*
 * Implicit values run zero to eight, and other is last here.
 */
using UnityEngine;
namespace SponsorPay
{
	public enum SPUserEthnicity {
		asian,
		black,
		hispanic,
		indian,
		middle_eastern,
		native_american,
		pacific_islander,
		white,
		other
	}
}
