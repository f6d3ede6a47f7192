/*
 * Implicit values run from single at zero to engaged at four.
 */
using UnityEngine;
namespace SponsorPay
{
	public enum SPUserMaritalStatus {
		single,
		relationship,
		married,
		divorced,
		engaged
	}
}
