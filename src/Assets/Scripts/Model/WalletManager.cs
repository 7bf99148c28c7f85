/*
 * Holds the user's currency and battery state from WalletResponse messages and works out battery
 * recharge between server updates. Getters that read the count first call normalizeBatteryData,
 * which credits batteries recharged since the usage timestamp and uses ServerTimeManager to
 * convert between server and local time. CurrencyChanged fires only when the currency value
 * differs, while WalletUpdated fires on every response.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using aldetor.server;
using aldetor.server.command;
using aldetor.server.response;

namespace aldetor
{
	public class WalletManager
	{
		private static WalletManager instance;
		private int currency;
		private bool currencyIncreased;

		private WalletResponse.BatteryData batteryData;
		private float secondsPerCredit;
		
		// events dispatched on changes of user's wallet data
		public event Action<int> CurrencyChanged;
		public event Action WalletUpdated;
		
		private WalletManager()
		{
			ServerQueue.Instance.AddHandler<WalletResponse>(onWalletDataReceived);
		}
		
		public static WalletManager Instance {
			get {
				if(WalletManager.instance == null) {
					WalletManager.instance = new WalletManager();
				}
				return WalletManager.instance;
			}
		}

		public bool IsCurrencyIncreased {
			get {
				return currencyIncreased;
			}
		}

		public void DiscardCurrencyIncreased()
		{
			currencyIncreased = false;
		}
		
		public int Currency {
			get {
				return currency;
			}
		}

		/// <summary>
		/// Turns the seconds elapsed since usageTs into whole recharged batteries, capped at the
		/// free slots. It then advances usageTs by exactly the time those batteries used, so
		/// partial progress toward the next one is kept. Example: with reloadTime 600, 1500 s
		/// elapsed and 1 of 5 batteries, 2 are added, count becomes 3, and usageTs moves forward
		/// 1200 s, leaving 300 s of progress.
		/// </summary>
		private void normalizeBatteryData()
		{
			if(this.batteryData != null && this.batteryData.count < this.batteryData.maxCount) {
				var usageTS = ServerTimeManager.Instance.ServerToLocalTime(this.batteryData.usageTs);
				var loadinStep = (float)(GameUtil.UnixTime() - usageTS) / this.batteryData.reloadTime;
				var loadedBatteries = Mathf.FloorToInt(Mathf.Max (0f, loadinStep));
				loadedBatteries = Mathf.Min (loadedBatteries, this.batteryData.maxCount - this.batteryData.count);

				this.batteryData.count += loadedBatteries;
				// Once full, the timestamp is set to the current time, so a full stack carries no
				// banked progress.
				if(this.batteryData.count >= this.batteryData.maxCount)
					this.batteryData.usageTs = ServerTimeManager.Instance.LocalToServerTime(GameUtil.UnixTime());
				else
					this.batteryData.usageTs += loadedBatteries * this.batteryData.reloadTime;
			}
		}
		
		public bool IsBatteryLoading {
			get {
				this.normalizeBatteryData();
				return this.batteryData.count < this.batteryData.maxCount;
			}
		}

		public int MaxBatteries {
			get {
				return this.batteryData.maxCount;
			}
		}

		public int BatteryCount {
			get {
				this.normalizeBatteryData();
				return this.batteryData.count;
			}
		}

		public int BatteryCost {
			get {
				return this.batteryData.cost;
			}
		}

		public int SecondTillNextBattery {
			get {
				this.normalizeBatteryData();
				// Seconds left on the current battery: with reloadTime 600 and 300 s since
				// usageTs, this returns 300.
				return this.batteryData.reloadTime - (GameUtil.UnixTime() - ServerTimeManager.Instance.ServerToLocalTime(this.batteryData.usageTs));
			}
		}
		
		private void onWalletDataReceived(IServerResponse _serverResponse)
		{
			var response = _serverResponse as WalletResponse;
			if(response != null) {
				if(currency != response.currency) {
					// currencyIncreased stays set until DiscardCurrencyIncreased clears it.
					if(response.currency > currency)
						currencyIncreased = true;
					currency = response.currency;
					if(CurrencyChanged != null) {
						CurrencyChanged(currency);
					}
				}
				this.batteryData = response.batteries;
				this.secondsPerCredit = response.secondsPerCredit;
				
				if(this.WalletUpdated != null)
					this.WalletUpdated();
			}
		}

		public bool UseBattery()
		{
			return true;
		}

		public void CheatServerCurrency(int _amount)
		{
			var command = new CheatCurrencyCommand(LocalDataManager.Instance.GetUserId(), _amount);
			ServerQueue.Instance.QueueCommand(command, null);
		}

		public int getFastForwardCost(int _seconds)
		{
			if(this.secondsPerCredit == 0)
				return _seconds;
			// Rounds up, so any partial credit is charged: 90 s at 60 s per credit costs 2, and a
			// zero rate returns the seconds unchanged.
			return Mathf.CeilToInt(_seconds / this.secondsPerCredit);
		}
	}
}
