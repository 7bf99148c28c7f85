/*
 * Tests the shop screen. The constructor enters the hangar and opens the shop before each test,
 * waiting for the doubler's buy button. Purchases are refused unless a test sets
 * TestPaysPurchases, which ServerTest resets afterwards. Each test starts with 500 credits.
 */
using aldetor;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static Aldetor.Tests.TestHost;

namespace Aldetor.Tests
{
	/// <summary>The shop: the offers, a purchase unpaid and (a test's own switch) paid, the ad for credits.</summary>
	public class ShopTests : ServerTest
	{
		public ShopTests()
		{
			EnterHangar(port);
			Press("CurrencyButton");
			Until(() => Shows("[Buy_credit_doubler]"), "the shop");
		}

		[Fact]
		public void UnpaidPurchaseFails()
		{
			Press("Buy_credits_large");
			Until(() => Shows("Header: Purchase Failed!") && Shows("Text: UserCancelled"), "the failure");
			Press("ErrorOKButton");
			Until(() => !Shows("Header: Purchase Failed!"), "the error to close");
			// The cancelled purchase leaves the starting 500 credits untouched.
			Assert.True(Shows("Credits: 500"));
		}

		[Fact]
		public void PaidPurchaseIsValidatedAndGrantedOnceOwnedTheDoublerShowsBought()
		{
			UnityPurchasing.TestPaysPurchases = true;
			Press("Buy_credits_small");
			// The small pack adds 1000 to the 500, giving 1500.
			Until(() => Shows("Text: Thank you for your purchase!") && Shows("Credits: 1500"), "the purchase");
			Press("PurchasedOKButton");

			Press("CurrencyButton");
			Press("Buy_credit_doubler");
			Until(() => ModifierManager.Instance.HasCreditDoubler, "the credit doubler");
			Press("PurchasedOKButton");
			Press("CurrencyButton");
			// Once bought, the doubler shows an "already bought" label in place of its buy button.
			Until(() => Shows("credit_doublerOwned: already bought") && !Shows("[Buy_credit_doubler]"), "the doubler owned");
		}

		[Fact]
		public void AdForCreditsShowsTheRewardThenItsCountdown()
		{
			Press("WatchAdForCredits");
			Until(() => Shows("AdditionalCredits: + 100"), "the reward");
			Press("CollectButton");
			Until(() => Shows("Credits: 600"), "the credits");
			// After the reward of 100 is collected, the ad timer shows a countdown.
			Assert.Contains(Example.Host.Show(), l => l.StartsWith("AdTimerText: 1"));
		}
	}
}
