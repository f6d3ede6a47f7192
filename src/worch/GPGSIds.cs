/*
 * Holds string constants for achievement and leaderboard identifiers plus a package name, with no
 * behavior. Because the members are const, their values are copied into each assembly that
 * references them when it compiles, so changing a value means rebuilding those assemblies. The
 * members are not grouped, and the 40 constants appear in mixed order.
 */
using UnityEngine;
namespace worch
{
	public static class GPGSIDs
	{
		/// <summary>
		/// Tiered achievements use roman-numeral suffixes, and each tier is its own constant. The
		/// tiers are scattered through the class, so search by name prefix rather than reading in
		/// order.
		/// </summary>
		public const string achievement_worch_master_ii = "CgkIraCRzukQEAIQBw";
		public const string achievement_box_explorer_i = "CgkIraCRzukQEAIQEg";
		/// <summary>
		/// Each leaderboard name ends in a language suffix. Six are declared, one for each of six
		/// languages.
		/// </summary>
		public const string leaderboard_worch_infini__franais = "CgkIraCRzukQEAIQJQ";
		public const string achievement_shuffle_discoverer = "CgkIraCRzukQEAIQGw";
		public const string achievement_worch_master_i = "CgkIraCRzukQEAIQBg";
		public const string achievement_worch_detective_i = "CgkIraCRzukQEAIQAQ";
		public const string achievement_stop_discoverer = "CgkIraCRzukQEAIQHA";
		public const string achievement_worch_master_iv = "CgkIraCRzukQEAIQCQ";
		public const string achievement_letter_lover_i = "CgkIraCRzukQEAIQCw";
		public const string achievement_worch_master_v = "CgkIraCRzukQEAIQCg";
		public const string achievement_worch_detective_v = "CgkIraCRzukQEAIQBQ";
		public const string achievement_nonstop_worcher_ii = "CgkIraCRzukQEAIQFg";
		public const string achievement_worch_detective_iii = "CgkIraCRzukQEAIQAw";
		/// <summary>
		/// The speedy pencil achievements differ by a mode suffix, blitz, rush, normal or shuffle,
		/// rather than by a tier numeral.
		/// </summary>
		public const string achievement_speedy_pencil_in_blitz = "CgkIraCRzukQEAIQDw";
		public const string achievement_worch_helper_ii = "CgkIraCRzukQEAIQHg";
		public const string achievement_letter_lover_ii = "CgkIraCRzukQEAIQDA";
		public const string leaderboard_infinite_worch__english = "CgkIraCRzukQEAIQIw";
		public const string achievement_nonstop_worcher_iii = "CgkIraCRzukQEAIQFw";
		public const string achievement_worch_master_iii = "CgkIraCRzukQEAIQCA";
		public const string leaderboard_infinito_worch__portugus = "CgkIraCRzukQEAIQKA";
		public const string achievement_hint_discoverer = "CgkIraCRzukQEAIQGg";
		public const string achievement_letter_lover_iii = "CgkIraCRzukQEAIQDQ";
		public const string achievement_worch_helper_iv = "CgkIraCRzukQEAIQIA";
		public const string leaderboard_unendlichkeit_worch__deutsch = "CgkIraCRzukQEAIQJg";
		/// <summary>
		/// Unlike the other constants, this value is a dotted package name, not an identifier
		/// token.
		/// </summary>
		public const string package_name = "com.velvavan.worch";
		public const string achievement_worch_helper_v = "CgkIraCRzukQEAIQIQ";
		public const string achievement_box_explorer_iii = "CgkIraCRzukQEAIQFA";
		public const string achievement_box_explorer_ii = "CgkIraCRzukQEAIQEw";
		public const string leaderboard_worch_infinito__italiano = "CgkIraCRzukQEAIQJw";
		public const string achievement_nonstop_worcher_i = "CgkIraCRzukQEAIQFQ";
		public const string achievement_nonstop_worcher_iv = "CgkIraCRzukQEAIQGQ";
		public const string achievement_worch_detective_ii = "CgkIraCRzukQEAIQAg";
		public const string achievement_worch_helper_iii = "CgkIraCRzukQEAIQHw";
		public const string achievement_nonstop_worcher_v = "CgkIraCRzukQEAIQGA";
		public const string achievement_worch_detective_iv = "CgkIraCRzukQEAIQBA";
		public const string achievement_speedy_pencil_in_rush = "CgkIraCRzukQEAIQEQ";
		public const string leaderboard_worch_infinito__espaol = "CgkIraCRzukQEAIQJA";
		public const string achievement_speedy_pencil_in_normal = "CgkIraCRzukQEAIQDg";
		public const string achievement_speedy_pencil_in_shuffle = "CgkIraCRzukQEAIQEA";
		public const string achievement_worch_helper_i = "CgkIraCRzukQEAIQHQ";
	}
}
