/*
 * Persistent player stats and tuning values, held in one static instance and saved as JSON under
 * the key Stats through SavedData. Load deserializes that data, falling back to defaults when it
 * is missing or unreadable, and subscribes to RemoteSettings updates, which overwrite the pricing
 * and payout tuning and then save. Load then rolls the daily streak and resets the session, game
 * and level counters. Score records, the 12-slot recent-score history, upgrade prices and the
 * choice of free upgrade all work on that instance. Several members act on _instance rather than
 * on the object they are called on.
 */
using System;
using UnityEngine;

namespace JalneRen
{
	public class Stats
	{
		private const string _key="Stats";

		/// <summary>
		/// Starts as a default object; Load and Reset replace it, so references taken earlier do
		/// not see later changes.
		/// </summary>
		private static Stats _instance=new Stats();

		public static int defaultStartPrice = 5;

		public static float defaultMultiplierStart = 1.2f;

		public static float defaultMultiplierEnd = 1.08f;

		public static float defaultMultiplierDecl = 0.01f;

		public static int defaultMaxOfflinePayoutMinutes = 180;

		public static int defaultCoinsPerHour = 175;

		public static float defaultCoinMultiplier = 1.00f;

		public static float defaultCoinMultiplierTime = 12;

		public static bool defaultEnableExtraLivesForAll = false;

		public int gamesPlayed;

		/// <summary>
		/// A fresh instance holds DateTime.MinValue here, so the first daily check sees a gap of
		/// many days and starts the streak at 1.
		/// </summary>
		public DateTime lastPlayedDate;
		
		public bool skipNextSessionReset;

		public int startPrice = defaultStartPrice;

		public float multiplierStart = defaultMultiplierStart;

		public float multiplierEnd = defaultMultiplierEnd;

		public float multiplierDecl = defaultMultiplierDecl;

		public int maxOfflinePayoutMinutes = defaultMaxOfflinePayoutMinutes;

		public int baseCoinsPerHour = defaultCoinsPerHour;

		public float coinMultiplier = defaultCoinMultiplier;

		public float coinMultiplierTime = defaultCoinMultiplierTime;

		public bool enableExtraLivesForAll = defaultEnableExtraLivesForAll;

		public long scoreLevel;

		public long scoreGame;

		public long scoreLast;

		public long scorePrevious;

		public long scoreRecord;

		public long scoreRecordPrevious;

		public long scoreSessionRecord;

		public long scoreSessionRecordPrevious;

		public long scoreDailyRecord;

		public long scoreDailyRecordPrevious;

		public long ballsBlastedTotal;

		public int bulletFrequencyUpgradesBought;

		public int bulletPowerUpgradesBought;

		public int offlineUpgradesBought;

		public int coinsCollectedTotal;

		public int coinsCollectedGame;

		public int coinUpgradesBought;

		public long _coinsBalance;

		public long heartsBalance;

		public long heartsBoughtTotal;

		/// <summary>
		/// Holds the last 12 scores, oldest first. recentScoreIdx counts the filled slots and stops
		/// at 12; after that, UpdateRecords shifts the entries left.
		/// </summary>
		public int[] recentScores = new int[12];
		public int recentScoreIdx;
		
		public int currentLevel=1;
		public int currentLevelAttempts;
		
		public int highestLevelBeaten;
		
		public int ballsNeededInCurrentLevel;
		public int ballsPoppedInCurrentLevel;
		
		public int bossPowerInCurrentLevel;
		public int bossPowerHitsInCurrentLevel;
		
		public int bulletFrequencyUpgradesBoughtAtLevelStart;
		public int bulletPowerUpgradesBoughtAtLevelStart;

		public int consecutiveDays = 1;
		public int consecutiveDaysRecord;
		

		public int nrOfUsedThemes;


		public float playTimeWithNoFreeUpgrade;

		public float maxPlayTimeWithNoFreeUpgrade=300;


		public int currentFreeUpgradeAvailable;

		public float playTimeWithNoFreeChest;
		public float maxPlayTimeWithNoFreeChest=300;
		public bool hasWatchVideoChest = true;
		public bool levelModeEnabed;
		public bool isVip = false;
		
		public Stats()
		{
			//force free treasure on fresh install
			hasWatchVideoChest = true; 
			// Filling the timer to its maximum makes freeChestLastTime 0 from the start.
			playTimeWithNoFreeChest = maxPlayTimeWithNoFreeChest;
		}
		
		
		public long coinsBalance
		{
			get{return _coinsBalance;}
			set{_coinsBalance=value;}
		}
		
		public int mostRecentScore
		{
			get
			{
				// Works both before and after the buffer fills, because the newest score always
				// sits at recentScoreIdx-1; it returns 0 before any score is recorded.
				if (recentScoreIdx>0) return recentScores[recentScoreIdx-1];
				return 0;
			}
		}
		
		public static Stats instance{get{return _instance;}}

		public int bulletPowerUpgradesPercentage
		{
			get
			{
				// Ten percent per upgrade bought, read from the shared instance: 3 upgrades give
				// 130.
				return (100+_instance.bulletPowerUpgradesBought*10);
			}
		}
		
		
		public int coinsUpgradesPercentage
		{
			get
			{
				return (100+_instance.coinUpgradesBought*10);
			}
		}
		
		public int bulletsPerSecond
		{
			get
			{
				return _instance.bulletFrequencyUpgradesBought+3;
			}
		}
		
		public int levelReached
		{
			get
			{
				return _instance.currentLevel-1;
			}
		}
		
		
		//////
		
		public float freeChestLastTime{get{return maxPlayTimeWithNoFreeChest-playTimeWithNoFreeChest;}}



		/// <summary>
		/// Raised by HandleRemoteUpdate on the current shared instance only.
		/// </summary>
		public event StatsEventHandler StatsUpdated;
		public delegate void StatsEventHandler();


		
		public void Load()
		{
			// A missing save and JSON that fails to deserialize both leave a default object.
			var data = SavedData.Load(_key);
			if (data != null)
			{
				try
				{
					JsonFx.Json.JsonReaderSettings readerSettings = new JsonFx.Json.JsonReaderSettings();
					readerSettings.AddTypeConverter(new DateTimeConverter());
					JsonFx.Json.JsonReader reader = new JsonFx.Json.JsonReader(data.decryptedData, readerSettings);
					// Replaces the shared object; StatsUpdated handlers added to the previous
					// object are not carried over, so they must be attached after Load.
					_instance = reader.Deserialize<Stats>();
				}
				catch (Exception)
				{
					_instance = new Stats();
				}
			}
			else
			{
				_instance = new Stats();
			}
			

			// Each call to Load adds another subscription of this object's handler, which writes
			// to whatever _instance is at that moment.
			RemoteSettings.Updated += HandleRemoteUpdate;

			// Rolls the streak and daily record before the session, game and level resets. Those
			// resets check the date again, but a second check on the same day finds a difference
			// of 0 and changes nothing.
			CheckDailyRecordAndConsecutiveDays();
			_instance.ResetSessionRecord();
			_instance.ResetForNewGame();
			_instance.ResetForNewLevel();
			
			
			//if we are coming in from an update and haven't recorded this update yet, assume we don't have up/down grades
			bool hasUpdated=_instance.gamesPlayed>0 && _instance.bulletFrequencyUpgradesBoughtAtLevelStart==0;
			// Example: a save with 5 games played, 4 frequency upgrades and a level-start count of
			// 0 gets its level-start counts set to the current frequency and power counts, then is
			// saved.
			if (hasUpdated)
			{
				_instance.bulletFrequencyUpgradesBoughtAtLevelStart=_instance.bulletFrequencyUpgradesBought;
				_instance.bulletPowerUpgradesBoughtAtLevelStart=_instance.bulletPowerUpgradesBought;
				_instance.Save();
			}
			
		}

		private void HandleRemoteUpdate()
		{
			// Each value falls back to its default when the key is absent, so an update that omits
			// a key restores that key's default.
			_instance.startPrice = RemoteSettings.GetInt("startPrice", defaultStartPrice);
			_instance.multiplierStart = RemoteSettings.GetFloat("multiplierStart", defaultMultiplierStart);
			_instance.multiplierEnd = RemoteSettings.GetFloat("multiplierEnd", defaultMultiplierEnd);
			_instance.multiplierDecl = RemoteSettings.GetFloat("multiplierDecl", defaultMultiplierDecl);
			_instance.maxOfflinePayoutMinutes = RemoteSettings.GetInt("maxOfflinePayoutMinutes", defaultMaxOfflinePayoutMinutes);
			_instance.baseCoinsPerHour = RemoteSettings.GetInt("baseCoinsPerHour", defaultCoinsPerHour);
			_instance.coinMultiplier = RemoteSettings.GetFloat("coinMultiplier", defaultCoinMultiplier);
			_instance.coinMultiplierTime = RemoteSettings.GetFloat("coinMultiplierTime", defaultCoinMultiplierTime);
			_instance.enableExtraLivesForAll = RemoteSettings.GetBool("enableExtraLivesForAll", defaultEnableExtraLivesForAll);
			// Only switches extra lives on; a remote false leaves Core.extraLivesEnabled
			// unchanged.
			if (_instance.enableExtraLivesForAll && !Core.extraLivesEnabled) {
				Core.extraLivesEnabled = true; //update core for tutorial
			}
			
			_instance.Save(); // Save since we've updated the values
			
			if (_instance.StatsUpdated != null) {
				_instance.StatsUpdated();
			}
		}

		public void Save()
		{
            JsonFx.Json.JsonWriterSettings writerSettings =new JsonFx.Json.JsonWriterSettings();
            writerSettings.AddTypeConverter(new DateTimeConverter());
            
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            
            JsonFx.Json.JsonWriter writer = new JsonFx.Json.JsonWriter(builder, writerSettings); 
            // Always serializes the shared instance, whichever object Save was called on.
            writer.Write(_instance);
            SavedData.Save(builder.ToString (), _key);
		}
		
		
		public void Reset()
		{
			_instance=new Stats();
			
			Save();
		}
		
		public void ResetForNewGame()
		{
			scoreGame=0;
			coinsCollectedGame=0;
			
			// Previous values are copied only when the current one is above 0, so a zero never
			// wipes a remembered score.
			if (scoreLast>0) scorePrevious=scoreLast;
			if (scoreRecord>0) scoreRecordPrevious=scoreRecord;
			if (scoreSessionRecord>0) scoreSessionRecordPrevious=scoreSessionRecord;
			if (scoreDailyRecord>0) scoreDailyRecordPrevious=scoreDailyRecord;
			
			CheckDailyRecordAndConsecutiveDays();
			
			ballsPoppedInCurrentLevel=0;
			
			instance.Save();
		}
		
		public void ResetForNewLevel()
		{
			scoreLevel=0;
			
			CheckDailyRecordAndConsecutiveDays();
			
			ballsPoppedInCurrentLevel=0;
			
			instance.Save();
		}
		
		public void ResetSessionRecord()
		{
			if (!skipNextSessionReset)
			{
				_instance.scoreSessionRecord=0;
				_instance.scoreSessionRecordPrevious=0;
			}
			// The skip flag is used up by one call, so it prevents only the next session reset.
			skipNextSessionReset=false;
		}

		public void CheckDailyRecordAndConsecutiveDays()
		{
			DateTime curDate=DateTime.Today;

			// lastPlayedDate is only ever set to DateTime.Today here, so the gap is a whole number
			// of days. A gap of 1 extends the streak, 0 leaves it unchanged, and 2 or more, or a
			// negative gap, restarts it at 1.
			int daysDifference = (int)(curDate - _instance.lastPlayedDate).TotalDays;
			switch (daysDifference)
			{
			case 1:
				_instance.consecutiveDays++;
				break;
				
			case 0:
				//do nothing
				break;
				
			default:
				_instance.consecutiveDays=1;
				break;
			}
			
			
			if (_instance.consecutiveDays>_instance.consecutiveDaysRecord) _instance.consecutiveDaysRecord=_instance.consecutiveDays;
			
			// A new calendar day clears the daily record and its previous copy. The date is stored
			// afterwards, so later calls on the same day keep them.
			if (curDate.Date!=_instance.lastPlayedDate)
			{
				_instance.scoreDailyRecord=0;
				_instance.scoreDailyRecordPrevious=0;
			}
			
			_instance.lastPlayedDate=curDate;
			
		}
		
		public void UpdateRecords()
		{
			if (scoreLast>scoreRecord) scoreRecord=scoreLast;
			if (scoreLast>scoreDailyRecord) scoreDailyRecord=scoreLast;
			if (scoreLast>scoreSessionRecord) scoreSessionRecord=scoreLast;
			
			// Once 12 scores are stored, the oldest is dropped by shifting every entry left, and
			// the new score goes into the last slot.
			if (recentScoreIdx>=recentScores.Length)
			{
				for (int i=0; i<recentScores.Length-1; i++)
				{
					recentScores[i]=recentScores[i+1];
				}
				
				recentScores[recentScores.Length-1]=(int)scoreLast;
			}
			else
			{
				recentScores[recentScoreIdx++]=(int)scoreLast;
			}
		}

		/// <summary>
		/// The price is 1 when none are bought and 3 when one is. After that it is startPrice times
		/// a multiplier that falls by multiplierDecl at each step but never below multiplierEnd.
		/// With the defaults and 3 bought: 5 × 1.2 = 6, × 1.19 = 7.14, × 1.18 = 8.43, truncated to
		/// 8.
		/// </summary>
		private long CalcPrice(long startPrice, float multiplierStart, float multiplierEnd, float multiplierDecl, int upgradesBought)
		{

			//not upgraded yet
			if (upgradesBought==0) return 1;
			
			//already upragded
			if (upgradesBought==1) return 3;
			
			double price=startPrice;
			float multi=multiplierStart;

			for (int i=0; i<upgradesBought; i++)
			{
				price*=multi;
				
				multi-=multiplierDecl;
				multi=Mathf.Max(multi, multiplierEnd);
			}

			return (long)price;
		}

		public long CalcCurrentBulletFrequencePrice(bool needFree=true)
		{
			// A pending free offer is coded as 1 for frequency, 2 for power, 3 for coins and 4 for
			// offline; passing needFree as false ignores it and returns the real price.
			if(needFree && currentFreeUpgradeAvailable == 1) return 0;

			return CalcPrice(startPrice, multiplierStart, multiplierEnd, multiplierDecl, bulletFrequencyUpgradesBought);
		}

		public long CalcCurrentBulletPowerPrice(bool needFree=true)
		{
			if(needFree && currentFreeUpgradeAvailable == 2) return 0;

			return CalcPrice(startPrice, multiplierStart, multiplierEnd, multiplierDecl, bulletPowerUpgradesBought);
		}

		public long CalcCurrentCoinUpgradePrice(bool needFree=true)
		{
			if(needFree && currentFreeUpgradeAvailable == 3) return 0;

			return CalcPrice(startPrice, multiplierStart, multiplierEnd, multiplierDecl, coinUpgradesBought);
		}

		public long CalcCurrentOfflineUpgradePrice(bool needFree=true)
		{
			if(needFree && currentFreeUpgradeAvailable == 4) return 0;

			return CalcPrice(startPrice, multiplierStart, multiplierEnd, multiplierDecl, offlineUpgradesBought);
		}

		public long CalcCurrentCannonPrice()
		{
			long result = 50;
			// 50 is doubled once per unlocked cannon beyond the first and capped at 10000: 3
			// unlocked give 200, 8 give 6400, and 9 would give 12800, so 10000 is returned.
			for (int i=0; i<CannonData.instance.CountUnlockedCannons ()-1; i++) {
				result*=2;
			}

			return Math.Min(result, 10000);
		}

		
		public void CheckForFreeUpgrade()
		{
			// Premium players never keep an offer, and a pending offer is withdrawn whenever no
			// rewarded video is available.
			if(VoodooSauce.IsPremium()) 
			{
				currentFreeUpgradeAvailable = 0;
			}
			else
			if (currentFreeUpgradeAvailable!=0)
			{
				if (!VoodooSauce.IsRewardedVideoAvailable())
				{
					currentFreeUpgradeAvailable = 0;
				}
			}
			else
			if (playTimeWithNoFreeUpgrade>=maxPlayTimeWithNoFreeUpgrade && VoodooSauce.IsRewardedVideoAvailable())
			{
				// Starting at -1 means the first category under the cap is always taken; a later
				// one replaces it only with strictly more purchases, so ties go to the earlier
				// category. All four are compared against Core.maxBulletFrequencyUpgrades. If
				// every category has reached that cap, no offer is set, but the timer still
				// resets.
				int mostBought=-1;

				if (bulletFrequencyUpgradesBought < Core.maxBulletFrequencyUpgrades && mostBought<bulletFrequencyUpgradesBought) 
				{
					currentFreeUpgradeAvailable = 1;
					mostBought=bulletFrequencyUpgradesBought;
				}

				if (bulletPowerUpgradesBought < Core.maxBulletFrequencyUpgrades && mostBought<bulletPowerUpgradesBought)
				{
					currentFreeUpgradeAvailable = 2;
					mostBought=bulletPowerUpgradesBought;
				}

				if (coinUpgradesBought < Core.maxBulletFrequencyUpgrades && mostBought<coinUpgradesBought)
				{
					currentFreeUpgradeAvailable = 3;
					mostBought=coinUpgradesBought;
				}

				if (offlineUpgradesBought < Core.maxBulletFrequencyUpgrades && mostBought<offlineUpgradesBought)
				{
					currentFreeUpgradeAvailable = 4;
					mostBought=offlineUpgradesBought;
				}

				playTimeWithNoFreeUpgrade=0;

				// The next threshold is drawn between 180 and 180 plus twice the total upgrades,
				// capped at 1800: 10 upgrades give a range of 180 to 200.
				float extraUpgradesMinutes=(bulletFrequencyUpgradesBought+bulletPowerUpgradesBought+coinUpgradesBought+offlineUpgradesBought)*2;
				
				float minTime=180+extraUpgradesMinutes;
				
				if (minTime>1800) minTime=1800;
				
				maxPlayTimeWithNoFreeUpgrade=NMRandom.Range(180, minTime);
			}
		}
		
		public void CheckForFreeChest()
		{
			MainUI.Instance.RefreshFreeChestState();
		}
		
		public bool IsBossLevel()
		{					
			// Every fifth level is a boss level when bosses are enabled: 5, 10, 15 and so on.
			return Core.bossesEnabled && _instance.currentLevel%5==0;
		}


	}

}
