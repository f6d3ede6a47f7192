/*
 * Implicit values: male is zero, female is one and other is two.
 */
using UnityEngine;
namespace SponsorPay
{
	public enum SPUserGender {
		male,
		female,
		other
	}
}
