// Stand-in for the app store's in-app billing. Not a store: it answers every purchase unpaid. Only a
// test's own call to SetPaidForTest makes it answer paid.
using System;
using UnityEngine;

public static class Store
{
	private static bool paidForTest;

	public static void SetPaidForTest(bool paid)
	{
		paidForTest = paid;
	}

	/// <summary>The store answers that it is ready.</summary>
	public static void Init(Action onReady)
	{
		onReady();
	}

	/// <summary>Answers the purchase of a product: paid is false unless a test set it.</summary>
	public static void Purchase(string sku, Action<string, bool> onResult)
	{
		EngineHost.Print("[store] purchase of " + sku + (paidForTest ? " paid" : " not paid"));
		onResult(sku, paidForTest);
	}
}
