/*
 * Holds the player's persistent state as a lazily loaded singleton, stored as JSON under one
 * PlayerPrefs key. Setters and mutators raise events for sound, current bottle, VIP, ads and gems.
 * The per-bottle unlock list is rebuilt or completed from the EBottleType enum on every load.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public class BottleStateData
{
    /// <summary>
    /// Identifies the bottle this entry belongs to. The list lookups match on this value and take
    /// the first match.
    /// </summary>
    public EBottleType bottleType;
    public bool isUnlocked;
    public int adsShowed;

    public BottleStateData()
    {
        isUnlocked = false;
        adsShowed = 0;
    }
}

public class GameData
{
    private static string version = "001";
    /// <summary>
    /// The key becomes the type's full name plus "_save_v001". Changing version makes the loader
    /// ignore saves written under the old key.
    /// </summary>
    private static string blockName = typeof(GameData).FullName + "_save_v" + version;

    public int Gems;
    public DateTime LastDailyActivity = System.DateTime.Now;
    public bool isDailyUpdateNeeded = true;
    public int OfflineLevel = 1;
    public int CurrentLevel;
    public int GamesPlayed;
    public bool FirstTimePurchased;
    public int LastMaxReward;
    public bool PremiumMode;
    public bool ConsentDialogShown;
    public bool AnalyticsConsent;
    public bool AdvertisingConsent;

    public event Action OnSoundStateChanged;
    private bool soundIsOn = true;

    public bool SoundIsOn
    {
        get => soundIsOn;
        set
        {
            soundIsOn = value;
            // Raised on every assignment, even when the value is unchanged.
            OnSoundStateChanged?.Invoke();
        }
    }
    public bool vibroIsOn = true;
    
    public event Action OnCurrentBottleChanged;
    private EBottleType currentBottle;
    public EBottleType CurrentBottle
    {
        get { return currentBottle; }
        set { currentBottle = value; 
            OnCurrentBottleChanged?.Invoke(); }
    }
    
    /// <summary>
    /// Информация о бутылках (открыта или закрыта/количество просмотренной рекламы)
    /// </summary>
    public List<BottleStateData> bottlesStates;    

    static GameData _instance;

    public static GameData Instance
    {
        get
        {
            // The first access loads from PlayerPrefs. Later accesses return the same object until
            // Reset replaces it.
            if (_instance == null)            
                _instance = LoadOrCreate();                            
            return _instance;
        }
    }  
        
    public bool IsSubscriptionPaid { get; set; }
    public bool NoAds { get; set; }
    public bool IsVip { get; set; }
    public bool IsNeedShowShopVip { get; set; }

    private bool vipModeEnabled;
    public bool VipModeEnabled
    {
        get { return vipModeEnabled; }
        set
        {
            vipModeEnabled = value;
            OnVipModeChanged?.Invoke(vipModeEnabled);
        }
    }

    public event Action<int> OnAddGems;
    public event Action<int> OnDeductGems;
    public event Action<int> OnChangeGems;
    public event Action OnDisableAds;
    public event Action<bool> OnChangeVip;
    public event Action<bool> OnVipModeChanged;

    protected GameData()
    {
    }

    private void Init()
    {
        Gems = 0;
        LastDailyActivity = System.DateTime.Now;
        isDailyUpdateNeeded = true;
        OfflineLevel = 1;
        
        // Other fields such as CurrentLevel keep their default values here.
        InitBottlesStates();
    }
    
    private void InitBottlesStates()
    {
        bottlesStates = new List<BottleStateData>();
        // Creates one entry per enum value. Only BottleDefault starts unlocked.
        foreach (var bottleType in Enum.GetValues(typeof(EBottleType)))
        {
            var bottleStateData = new BottleStateData();
            bottleStateData.bottleType = (EBottleType)bottleType;
            if (bottleStateData.bottleType == EBottleType.BottleDefault)
            {
                bottleStateData.isUnlocked = true;
            }
            
            bottlesStates.Add(bottleStateData);
        }
    }
    
    private void CheckBottlesStates()
    {
        if (bottlesStates == null)
        {
            return;
        }
        // Adds entries only for enum values missing from a loaded list, such as a bottle type
        // added after the save was written. Existing entries keep their unlock state and ad count.
        foreach (var bottleType in Enum.GetValues(typeof(EBottleType)))
        {
            var bottleStateData = bottlesStates.Find(x => x.bottleType == (EBottleType)bottleType);
            if (bottleStateData == null)
            {
                bottleStateData = new BottleStateData();
                bottleStateData.bottleType = (EBottleType)bottleType;
                if (bottleStateData.bottleType == EBottleType.BottleDefault)
                {
                    bottleStateData.isUnlocked = true;
                }
                
                bottlesStates.Add(bottleStateData);
            }
        }
    }

    public void Reset()
    {
        // Replaces the static instance with a fresh one and saves it. Code still holding the old
        // object keeps the old values and event subscribers.
        _instance = new GameData();
        _instance.Init();
        _instance.Save();
    }

    public void Save()
    {
        // Json.NET serializes the public fields and properties, including the VIP and ads flags,
        // into one string.
        string save = JsonConvert.SerializeObject( this);
        PlayerPrefs.SetString(blockName, save);
    }

    static void ProcessData(GameData data)
    {
    }

    static GameData LoadOrCreate()
    {
        string save = PlayerPrefs.GetString( blockName, null);
        GameData data;

        if (save != null)
        {
            try
            {
                // An empty stored string deserializes to null, which is handled just below by
                // creating, initializing and saving fresh data.
                data = JsonConvert.DeserializeObject<GameData>(save);
             
                if (data == null)
                {
                    data = new GameData();
                    data.Init();
                    data.Save();
                }
                        
                if (data.bottlesStates == null)
                {
                    data.InitBottlesStates();
                }
                else
                {
                    data.CheckBottlesStates();
                }
            
                ProcessData( data);
                return data;
            }
            catch(Exception e)
            {
                // A parse error is logged, and control falls through to build fresh data, which
                // then overwrites the stored save.
                Debug.LogException(e);
            }
        }

        // This path relies on field initializers instead of Init, and gives Gems 0 and
        // OfflineLevel 1 through them.
        data = new GameData();
        if (data.bottlesStates == null)
        {
            data.InitBottlesStates();
        }
        
        data.Save();
        return data;
    }

    /// <summary>
    /// Возвращает состояние бутылки
    /// </summary>
    public BottleStateData GetBottleStateData(EBottleType bottleType)
    {
        // Returns null when no entry exists for the type.
        var bottleStateData = bottlesStates.Find(x => x.bottleType == bottleType);
        return bottleStateData;
    }
    
    /// <summary>
    /// Возвращает открыта ли бутылка
    /// </summary>
    public bool IsBottleUnlocked(EBottleType bottleType)
    {
        var bottleStateData = bottlesStates.Find(x => x.bottleType == bottleType);
        return bottleStateData != null && bottleStateData.isUnlocked;
    }
    
    /// <summary>
    /// Устанавливает состояние открытости бутылки
    /// </summary>
    public void SetIsUnlockedBottle(EBottleType bottleType, bool isUnlocked)
    {
        var bottleStateData = bottlesStates.Find(x => x.bottleType == bottleType);
        if (bottleStateData != null)
        {
            bottleStateData.isUnlocked = isUnlocked;
        }
        else
        {
            bottleStateData = new BottleStateData();
            bottleStateData.bottleType = bottleType;
            bottleStateData.isUnlocked = isUnlocked;
            // A newly added BottleDefault entry is always unlocked, whatever value is passed. An
            // existing BottleDefault entry takes the passed value.
            if (bottleStateData.bottleType == EBottleType.BottleDefault)
            {
                bottleStateData.isUnlocked = true;
            }
            
            bottlesStates.Add(bottleStateData);
        }
    }
    
    /// <summary>
    /// Открывает/закрывает все бутылки
    /// </summary>    
    public void AllUnlockedBottle(bool isUnlocked)
    {
        // Applies to every entry, BottleDefault included.
        for (int i = 0; i < bottlesStates.Count; i ++)
        {
            bottlesStates[i].isUnlocked = isUnlocked;
        }
    }
    
    /// <summary>
    /// Увеличить количество просмотренной рекламы для открытия бутылки
    /// </summary>    
    public int IncreaseShowedAdsBottle(EBottleType bottleType)
    {
        var bottleStateData = bottlesStates.Find(x => x.bottleType == bottleType);
        if (bottleStateData != null)
        {
            // Returns the new count, so 2 becomes 3. Returns 0 when there is no entry. Nothing is
            // saved here.
            bottleStateData.adsShowed ++;
            return bottleStateData.adsShowed;
        }

        return 0;
    }

    public void DisableAds()
    {
        NoAds = true;
        OnDisableAds?.Invoke();
    }

    public void EnableVip()
    {
        // Returns early if VIP is already on, so the unlocks and events happen once per change.
        // OnDisableAds is raised but NoAds is left as it was.
        if (IsVip)
            return;

        IsVip = true;
        
        SetIsUnlockedBottle(EBottleType.BottlePremium1, true);
        SetIsUnlockedBottle(EBottleType.BottlePremium2, true);
        SetIsUnlockedBottle(EBottleType.BottlePremium3, true);

        OnChangeVip?.Invoke(IsVip);
        OnDisableAds?.Invoke();
    }

    public void DisableVip()
    {
        if (!IsVip)
            return;

        IsVip = false;
        // Setting this property raises OnVipModeChanged(false).
        VipModeEnabled = false;

        // A paid subscription keeps the premium bottles unlocked and sets NoAds. Without one, the
        // premium bottles are locked again, and a premium current bottle falls back to the default
        // through the setter, which raises OnCurrentBottleChanged.
        if (IsSubscriptionPaid)
        {
            NoAds = true;
        }
        else
        {
            SetIsUnlockedBottle(EBottleType.BottlePremium1, false);
            SetIsUnlockedBottle(EBottleType.BottlePremium2, false);
            SetIsUnlockedBottle(EBottleType.BottlePremium3, false);

            if (IsCurrentBottlePremium())
            {
                CurrentBottle = EBottleType.BottleDefault;
            }
        }
        
        AdsController.Instance.ShowBanner();

        OnChangeVip?.Invoke(IsVip);
    }

    public void AddGems(int amountToAdd)
    {
        // Zero or negative amounts are ignored. Adding 5 to 10 saves, then raises OnAddGems(5) and
        // OnChangeGems(15).
        if (amountToAdd <= 0)
            return;

        Gems += amountToAdd;
        Save();
        OnAddGems?.Invoke(amountToAdd);
        OnChangeGems?.Invoke(Gems);
    }

    public bool DeductGems(int amountToDeduct)
    {
        // With 10 gems, deducting 12 returns false and changes nothing, while deducting 4 leaves 6
        // and returns true.
        if (amountToDeduct > Gems)
            return false;

        Gems -= amountToDeduct;
        Save();
        OnDeductGems?.Invoke(amountToDeduct);
        OnChangeGems?.Invoke(Gems);
        return true;
    }

    bool IsCurrentBottlePremium()
    {
        return currentBottle == EBottleType.BottlePremium1 ||
               currentBottle == EBottleType.BottlePremium2 ||
               currentBottle == EBottleType.BottlePremium3;
    }

    public void UpdateLastActivityTime()
    {
        // Records the time only while the flag is set and then clears it, so repeated calls do
        // nothing until IsDailyUpdateNeeded(true) is called again.
        if (isDailyUpdateNeeded)
        {
            LastDailyActivity = DateTime.Now;
            isDailyUpdateNeeded = false;
            Save();
        }
    }

    public void IsDailyUpdateNeeded(bool isNeeded)
    {
        isDailyUpdateNeeded = isNeeded;
        Save();
    }
}
