/*
 * Implicit values run from other at zero to doctorate at eight.
 */
using UnityEngine;
namespace SponsorPay
{
	public enum SPUserEducation {
		other,
		none,
		high_school,
		in_college,
		some_college,
		associates,
		bachelors,
		masters,
		doctorate
	}
}
