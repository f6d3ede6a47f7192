/*
 * Implicit values run zero to three, with unknown at three.
 */
using UnityEngine;
namespace SponsorPay
{
	public enum SPUserSexualOrientation {
		straight,
		bisexual,
		gay,
		unknown
	}
}
