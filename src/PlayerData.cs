/*
 * Holds the persistent state of a player session: coins, score, highscore, selected character,
 * environment, customization and powerup, plus the lists of owned items and timed powerup
 * purchases. It saves and restores that state through ISerializable. Score, highscore and coin
 * changes go out both as C# events and as Messenger broadcasts, so UI and effects update from any
 * path that changes them. Timed powerups are stored as PowerupPurchase entries, and the methods
 * that call CheckPowerupsStatuses prune the expired ones. Purchases here only record ownership and
 * log analytics events; spending coins is a separate Buy call.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// Player data. This tracks the state and other info related to the running
/// player session, such as whether there is an active character environment, current coins, current score, etc.
/// </summary>
[Serializable]
public class PlayerData : ISerializable {

    /// <summary>
    /// One timed powerup purchase: its start time as a DateTime binary value, the powerup id, and a
    /// duration in minutes. It counts as active until start plus duration.
    /// </summary>
    [Serializable]
    public class PowerupPurchase {
        /// <summary>
        /// Produced by DateTime.ToBinary in PurchasePowerup and decoded with DateTime.FromBinary in
        /// IsActive, so both ends must keep that encoding.
        /// </summary>
        public long PowerupActiveTime;
        public int PowerupId;
        public int PowerupDuration; // in mins

        public PowerupPurchase(long activeTime, int powerupId, int powerupDuration){
            PowerupActiveTime = activeTime;
            PowerupId = powerupId;
            PowerupDuration = powerupDuration;
        }

        /// <summary>
        /// Adds the duration to the decoded start time and compares the result against
        /// DateTime.Now. For example, a 30 minute powerup bought at time T is active at any moment
        /// before T plus 30 minutes.
        /// </summary>
        public bool IsActive(){
            DateTime dt = DateTime.FromBinary(PowerupActiveTime).AddMinutes(PowerupDuration);
            TimeSpan diff = dt.Subtract(DateTime.Now);
            // A difference of exactly zero counts as expired, so at T plus 30 minutes the powerup
            // is already inactive.
            if (diff.TotalMilliseconds <= 0) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Empty after the public constructor until SetIdentity is called; a loaded save without this
    /// entry gets a fresh GUID instead.
    /// </summary>
    private string m_uniqueId;

    // Tracks current in game coins.
    private int m_coins;
    // Tracks current in game score.
    private int m_score;
    // Tracks current in game highscore.
    private int m_highscore;
    // Tracks skillpoints.
    private int m_skillPoints;
    private int m_currentCharacterId;
    private List<int> m_purchasedCharacters;
    private int m_currentEnvironmentId;
    private List<int> m_purchasedEnvironments;
    /// <summary>
    /// -1 means no powerup selected. The CurrentPowerup getter also reports -1 when the stored id
    /// no longer has an active purchase.
    /// </summary>
    private int m_currentPowerup;
    /// <summary>
    /// Saved under the key purchasedPowerups. It may hold expired entries until
    /// CheckPowerupsStatuses prunes them.
    /// </summary>
    private List<PowerupPurchase> m_activePowerups;
    private int m_currentHairId;
    private int m_currentHairColorId;
    private int m_currentClothId;
    private SexType m_currentSex;
    private string m_currentNameHandle;
    private List<int> m_purchasedHair;
    private List<int> m_purchasedClothes;

    /// <summary>
    /// Defaults for a new player. Every list starts empty, so the Has and Purchase methods can run
    /// without null checks.
    /// </summary>
    public PlayerData(){
        m_uniqueId = string.Empty;
        m_coins = 0;
        m_score = 0;
        m_highscore = 0;
        m_currentCharacterId = 0;
        m_currentEnvironmentId = 0;
        m_currentPowerup = -1;
        m_currentHairId = 0;
        m_currentClothId = 0;
        m_currentSex = SexType.Female;
        m_currentHairColorId = 0;
        m_currentNameHandle = "Player";
        m_purchasedHair = new List<int>();
        m_purchasedClothes = new List<int>();
        m_purchasedCharacters = new List<int>();
        m_purchasedEnvironments = new List<int>();
        m_activePowerups = new List<PowerupPurchase>();
    }

    /// <summary>
    /// The formatter calls this on load. Each field goes through SafelyDeSerializeEntry, so a save
    /// that lacks a key still loads with the same defaults as the public constructor, except
    /// uniqueID, which gets a new GUID.
    /// </summary>
    protected PlayerData(SerializationInfo info, StreamingContext context){
        this.SafelyDeSerializeEntry<string>(info, "uniqueID", out m_uniqueId, Guid.NewGuid().ToString());
        this.SafelyDeSerializeEntry<int>(info, "coins", out m_coins, 0);
        this.SafelyDeSerializeEntry<int>(info, "score", out m_score, 0);
        this.SafelyDeSerializeEntry<int>(info, "highscore", out m_highscore, 0);
        this.SafelyDeSerializeEntry<int>(info, "currentEnvironmentId", out m_currentEnvironmentId, 0);
        this.SafelyDeSerializeEntry<int>(info, "currentCharacterId", out m_currentCharacterId, 0);
        this.SafelyDeSerializeEntry<int>(info, "currentPowerup", out m_currentPowerup, -1);
        this.SafelyDeSerializeEntry<int>(info, "currentHairId", out m_currentHairId, 0);
        this.SafelyDeSerializeEntry<int>(info, "currentHairColorId", out m_currentHairColorId, 0);
        this.SafelyDeSerializeEntry<int>(info, "currentClothId", out m_currentClothId, 0);
        this.SafelyDeSerializeEntry<SexType>(info, "currentSex", out m_currentSex, SexType.Female);
        this.SafelyDeSerializeEntry<string>(info, "currentNameHandle", out m_currentNameHandle, "Player");
        this.SafelyDeSerializeEntry<List<int>>(info, "purchasedHair", out m_purchasedHair, new List<int>());
        this.SafelyDeSerializeEntry<List<int>>(info, "purchasedClothes", out m_purchasedClothes, new List<int>());
        this.SafelyDeSerializeEntry<List<int>>(info, "purchasedCharacters", out m_purchasedCharacters, new List<int>());
        this.SafelyDeSerializeEntry<List<int>>(info, "purchasedEnvironments", out m_purchasedEnvironments, new List<int>());
        // This key must match the one written in GetObjectData; the string differs from the field
        // name.
        this.SafelyDeSerializeEntry<List<PowerupPurchase>>(info, "purchasedPowerups", out m_activePowerups, new List<PowerupPurchase>());
    }

    public string UniqueID {
        get { return m_uniqueId; }
        set { m_uniqueId = value; }
    }

    /// <summary>
    /// Every assignment raises the coin events, even when the value is unchanged.
    /// </summary>
    public int Coins {
        get { return m_coins; }
        set { 
            m_coins = value; 
            RaiseReceivedCoins ();
        }
    }

    public int Score {
        get { return m_score; }
        set { 
            m_score = value; 
            RaiseNewScore ();
        }
    }

    /// <summary>
    /// Assigns without comparing against Score. IncrementScore is the path that raises the
    /// highscore when the score passes it.
    /// </summary>
    public int Highscore {
        get { return m_highscore; }
        set {
            m_highscore = value; 
            RaiseNewHighscore ();
        }
    }

    public int SkillPoints {
        get { return m_skillPoints; }
        set { m_skillPoints = value; }
    }

    public int CurrentCharacterId {
        get { return m_currentCharacterId; }
        set { m_currentCharacterId = value; }
    }

    /// <summary>
    /// Returns the live list, as the other Purchased and ActivePowerups properties do, so a caller
    /// that adds or removes items changes the stored data directly.
    /// </summary>
    public List<int> PurchasedCharacters {
        get { return m_purchasedCharacters; }
    }

    public int CurrentEnvironmentId {
        get { return m_currentEnvironmentId; }
        set { 
            m_currentEnvironmentId = value; 
        }
    }

    public List<int> PurchasedEnvironments {
        get { return m_purchasedEnvironments; }
    }

    /// <summary>
    /// Reports the stored id only while IsPowerupActive finds an unexpired purchase for it;
    /// otherwise it returns -1 and leaves the stored field unchanged.
    /// </summary>
    public int CurrentPowerup {
        get {
            if (IsPowerupActive(m_currentPowerup)) {
                return m_currentPowerup;
            }
            else {
                return -1;
            }
        }
        // Stores the id as given. SelectPowerup is the path that checks the purchase first.
        set { m_currentPowerup = value; }
    }

    public List<PowerupPurchase> ActivePowerups {
        get { return m_activePowerups; }
    }

    public int CurrentHairId {
        get { return m_currentHairId; }
        set { m_currentHairId = value; }
    }

    public int CurrentHairColorId {
        get { return m_currentHairColorId; }
        set { m_currentHairColorId = value; }
    }

    public int CurrentClothId {
        get { return m_currentClothId; }
        set { m_currentClothId = value; }
    }

    public SexType CurrentSex {
        get { return m_currentSex; }
        set { m_currentSex = value; }
    }

    public string CurrentNameHandle {
        get { return m_currentNameHandle; }
        set { m_currentNameHandle = value; }
    }

    public List<int> PurchasedHair {
        get { return m_purchasedHair; }
    }

    public List<int> PurchasedClothes {
        get { return m_purchasedClothes; }    
    }

    public event EventHandler NewScore;
    public event EventHandler NewHighscore;
    public event EventHandler ReceivedCoins;

    /// <summary>
    /// The delegate is copied to a local before the null check, so a handler removed between the
    /// check and the call cannot cause a null invocation. The C# event fires before the Messenger
    /// broadcast.
    /// </summary>
    protected virtual void RaiseNewScore() {
        EventHandler handler = NewScore;
        if (handler != null){
            handler(this, EventArgs.Empty);
        }

        // broadcast event to anything listening of changes in the score.
        MonoSingleton<Messenger>.Instance.Broadcast(MessengerKeys.Player_Update_Score, this);
    }

    protected virtual void RaiseNewHighscore() {
        EventHandler handler = NewHighscore;
        if (handler != null){
            handler(this, EventArgs.Empty);
        }

        // broadcast event to anything listening of changes in the highest score.
        MonoSingleton<Messenger>.Instance.Broadcast(MessengerKeys.Player_Update_Highscore, this);
    }

    /// <summary>
    /// Unlike the score methods, the three Messenger broadcasts go out before the ReceivedCoins
    /// event, and the spring broadcast carries no payload.
    /// </summary>
    protected virtual void RaiseReceivedCoins(){

        // broad cast event to update current coin amount.
        MonoSingleton<Messenger>.Instance.Broadcast(MessengerKeys.Player_Update_Coin, this);

        // broadcast event to the UI to animate the coins of the player.
        MonoSingleton<Messenger>.Instance.Broadcast(MessengerKeys.Player_Anim_Coin, this);

        // broadcast event to the particles of UI to spring the coins to the player stats.
        MonoSingleton<Messenger>.Instance.Broadcast(MessengerKeys.Player_Anim_CoinsSpring);

        EventHandler handler = ReceivedCoins;
        if (handler != null){
            handler(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Ensures serialized entries are defaulted in case an entry isn't contained in the save file or data structure in the desired output.
    /// </summary>
    public void SafelyDeSerializeEntry<T>(SerializationInfo info, string entryName, out T value, T defaultValue){
        // Scans all entries for a name match first, because SerializationInfo.GetValue throws when
        // the name is absent.
        foreach (SerializationEntry item in info)
        {
            if (item.Name == entryName){
                // GetValue is asked for typeof(T), so the stored value must be convertible to T.
                value = (T) info.GetValue(entryName, typeof(T));
                return;
            }
        }

        // Reached only when no entry has the name, so an absent key falls back to the caller's
        // default.
        value = defaultValue;
    }

    /// <summary>
    /// Writes every key that the deserialization constructor reads. A renamed or added key has to
    /// change in both places.
    /// </summary>
    public void GetObjectData (SerializationInfo info, StreamingContext context)
    {
        info.AddValue("uniqueID", m_uniqueId);
        info.AddValue("coins", m_coins);
        info.AddValue("score", m_score);
        info.AddValue("highscore", m_highscore);
        info.AddValue("currentCharacterId", m_currentCharacterId);
        info.AddValue("currentEnvironmentId", m_currentEnvironmentId);
        info.AddValue("currentPowerup", m_currentPowerup);
        info.AddValue("purchasedCharacters", m_purchasedCharacters, typeof(List<int>));
        info.AddValue("purchasedEnvironments", m_purchasedEnvironments, typeof(List<int>));
        info.AddValue("purchasedPowerups", m_activePowerups, typeof(List<PowerupPurchase>));
        info.AddValue("currentHairId", m_currentHairId);
        info.AddValue("currentHairColorId", m_currentHairColorId);
        info.AddValue("currentClothId", m_currentClothId);
        info.AddValue("currentNameHandle", m_currentNameHandle);
        info.AddValue("currentSex", m_currentSex, typeof(SexType));
        info.AddValue("purchasedHair", m_purchasedHair, typeof(List<int>));
        info.AddValue("purchasedClothes", m_purchasedClothes, typeof(List<int>));

        // Pruning runs after the entries are added, so saving also drops expired powerups from the
        // in-memory list.
        CheckPowerupsStatuses();
    }

    /// <summary>
    /// Checks the powerups statuses. If a power up has expired, it will remove it from the list.
    /// </summary>
    private void CheckPowerupsStatuses(){
        // Remove powerups that have expired.
        for (int i=m_activePowerups.Count-1; i >= 0; --i){
            // Walking the list from the end means RemoveAt(i) only shifts entries that were
            // already visited.
            PowerupPurchase proto = m_activePowerups[i];
            if (proto.IsActive() == false){
                m_activePowerups.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Returns a <see cref="System.String"/> that represents the current <see cref="PlayerData"/>.
    /// </summary>
    /// <returns>A <see cref="System.String"/> that represents the current <see cref="PlayerData"/>.</returns>
    public override string ToString(){
        // Reports the counts of owned characters and environments plus coins, score and highscore.
        return string.Format("[CharacterData: Chars Unlocked={0}, Environments Unlocked={1}, Coins={2}, Score={3}, BestScore={4}]",m_purchasedCharacters.Count, m_purchasedEnvironments.Count, Coins, Score, Highscore);
    }

    public void SetIdentity(string identity){
        // A null identity falls back to Unity's SystemInfo.deviceUniqueIdentifier; any other
        // string is stored as given.
        m_uniqueId = identity != null ? identity : SystemInfo.deviceUniqueIdentifier;
    }

    /// <summary>
    /// Adds one point and raises the score updates. Only a strictly greater score replaces the
    /// highscore: with score 9 and highscore 9, the new score 10 makes the highscore 10, while
    /// merely reaching a tie does not.
    /// </summary>
    public void IncrementScore(){
        m_score++;
        RaiseNewScore();

        // check for new score and if one is achieved, reflect this.
        if (m_score > m_highscore){
            // Writing the field rather than the Highscore property keeps RaiseNewHighscore to the
            // single explicit call below.
            m_highscore = m_score;
            RaiseNewHighscore();
        }
    }

    /// <summary>
    /// Broadcasts the perfect jump first, then adds the coins through UpdateCoins, so the coin
    /// events follow it.
    /// </summary>
    public void PerfectJump(int coinAmmount){
        // broadcast event scene light animations.
        MonoSingleton<Messenger>.Instance.Broadcast(MessengerKeys.Player_PerfectJump);
        UpdateCoins(coinAmmount);
    }

    /// <summary>
    /// Sets the id without checking ownership and logs a Unity Analytics custom event that carries
    /// the id.
    /// </summary>
    public void SelectCharacter(int id){
        m_currentCharacterId = id;

        // tie to analytics
        string eventName = "Select Character";
        Dictionary<string, object> eventValues = new Dictionary<string, object>();
        eventValues.Add("id", id);

        UnityEngine.Analytics.Analytics.CustomEvent(eventName, eventValues);
    }

    public void SelectEnvironment(int id){
        m_currentEnvironmentId = id;

        // tie to analytics
        string eventName = "Select Environment";
        Dictionary<string, object> eventValues = new Dictionary<string, object>();
        eventValues.Add("id", id);

        UnityEngine.Analytics.Analytics.CustomEvent(eventName, eventValues);
    }

    /// <summary>
    /// Builds a CustomizationData from the current selections; the cloth id fills SkinAndClothId.
    /// </summary>
    public CustomizationData GetCustomizationData(){
        var data = new CustomizationData();

        data.HairId = m_currentHairId;
        data.HairColorId = m_currentHairColorId;
        data.Sex = m_currentSex;
        data.SkinAndClothId = m_currentClothId;
        // For now no clothes or skin are available.
        data.SkinType = SkinType.White;

        return data;
    }

    /// <summary>
    /// Copies hair, hair color, cloth and sex from data without any ownership check; data.SkinType
    /// is not read.
    /// </summary>
    public void SelectCustomization(CustomizationData data){
        m_currentHairId = data.HairId;
        m_currentClothId = data.SkinAndClothId;
        m_currentSex = data.Sex;
        m_currentHairColorId = data.HairColorId;
    }

    /// <summary>
    /// Expired entries are pruned first. The analytics event is logged whether or not the selection
    /// took effect.
    /// </summary>
    public void SelectPowerup(int id){
        CheckPowerupsStatuses();

        // An id with no active purchase leaves the previous selection in place.
        if (IsPowerupActive(id)){
            m_currentPowerup = id;
        }

        // tie to analytics
        string eventName = "Select Powerup";
        Dictionary<string, object> eventValues = new Dictionary<string, object>();
        eventValues.Add("id", id);
            
        UnityEngine.Analytics.Analytics.CustomEvent(eventName, eventValues);
    }

    /// <summary>
    /// A negative amount spends coins. Player_Anim_Coin is broadcast twice: first with the amount
    /// here, then with this PlayerData from RaiseReceivedCoins, so its listeners receive both
    /// payloads.
    /// </summary>
    public void UpdateCoins(int ammount){
        m_coins += ammount;
        MonoSingleton<Messenger>.Instance.Broadcast(MessengerKeys.Player_Anim_Coin, ammount);
        RaiseReceivedCoins();
    }

    /// <summary>
    /// Determine if the player can purchase something.
    /// </summary>
    /// <param name="price"> Price.</param>
    public bool CanPurchase(int price){
        // True when the price does not exceed the balance. With 50 coins, a price of 50 passes and
        // 51 fails.
        return price <= m_coins;
    }

    /// <summary>
    /// Attempts to purchase the item with the specified price.
    /// </summary>
    /// <returns><c>true</c>, purchased, <c>false</c> otherwise.</returns>
    /// <param name="price">Price.</param>
    public bool Buy(int price){
        // Deducts through UpdateCoins, so a purchase raises the coin events. With 100 coins, a
        // price of 40 leaves 60 and returns true, while 120 returns false and changes nothing.
        if (CanPurchase(price)){
            UpdateCoins(-price);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Gets the powerup purchase information.
    /// </summary>
    /// <returns>The powerup info.</returns>
    /// <param name="powerupId">Powerup identifier.</param>
    public PowerupPurchase GetPowerupInfo(int powerupId){
        // Returns null when no unexpired purchase has this id, because expired entries are pruned
        // before the search.
        CheckPowerupsStatuses();
        PowerupPurchase retVal = null;

        for(int i=0; i < m_activePowerups.Count; ++i){
            if (m_activePowerups[i].PowerupId == powerupId){
                // The loop does not break, so if several entries share the id, the last one is
                // returned.
                retVal = m_activePowerups[i];
            }
        }

        return retVal;
    }

    /// <summary>
    /// Checks only the first entry with this id and does not prune; returns false when no entry
    /// matches.
    /// </summary>
    public bool IsPowerupActive(int powerupId){
        bool isActive = false;

        for(int i=0; i < m_activePowerups.Count; ++i){
            if (m_activePowerups[i].PowerupId == powerupId){
                isActive = m_activePowerups[i].IsActive();
                break;
            }
        }

        return isActive;
    }

    public bool HasPurchasedCloth(int clothId){
        return m_purchasedClothes.Contains(clothId);
    }

    public bool HasPurchasedHair(int hairId){
        return m_purchasedHair.Contains(hairId);
    }

    public bool HasPurchasedCharacter(int characterId){
        return m_purchasedCharacters.Contains(characterId);
    }

    public bool HasPurchasedEnvironment(int environmentId){
        return m_purchasedEnvironments.Contains(environmentId);
    }

    public void PurchasePowerup(int powerupId, int duration){
        // Pruning first drops an expired purchase, so buying that powerup again adds a fresh
        // entry. An active purchase blocks the new one, and nothing is logged.
        CheckPowerupsStatuses();
        // check to make sure the powerup isn't already purchased and active before acquiring another.
        if (IsPowerupActive(powerupId) == false){
            // tie to analytics
            string eventName = "Buy Powerup";
            // The new entry stamps DateTime.Now in binary form, so its window starts at purchase
            // and lasts duration minutes.
            Dictionary<string, object> eventValues = new Dictionary<string, object>();
            eventValues.Add("id", powerupId);
            UnityEngine.Analytics.Analytics.CustomEvent(eventName, eventValues);

            // add in the new powerup.
            m_activePowerups.Add(new PowerupPurchase(Convert.ToInt64(DateTime.Now.ToBinary()), powerupId, duration));
        }
    }

    /// <summary>
    /// Records ownership and logs analytics only on the first purchase of an id; repeated ids are
    /// ignored, and no coins change here.
    /// </summary>
    public void PurchaseCharacter(int characterId){
        if (HasPurchasedCharacter(characterId) == false){
            // tie to analytics
            string eventName = "Buy Character";
            Dictionary<string, object> eventValues = new Dictionary<string, object>();
            eventValues.Add("id", characterId);
            UnityEngine.Analytics.Analytics.CustomEvent(eventName, eventValues);

            // add in the new purchase.
            m_purchasedCharacters.Add(characterId);
        }
    }

    /// <summary>
    /// Follows the same first-purchase-only rule as PurchaseCharacter, applied to environment ids.
    /// </summary>
    public void PurchaseEnvironment(int environmentId){
        if (HasPurchasedEnvironment(environmentId) == false){
            // tie to analytics
            string eventName = "Buy Environment";
            Dictionary<string, object> eventValues = new Dictionary<string, object>();
            eventValues.Add("id", environmentId);
            UnityEngine.Analytics.Analytics.CustomEvent(eventName, eventValues);

            // add in the new purchase.
            m_purchasedEnvironments.Add(environmentId);
        }
    }

    /// <summary>
    /// Adds the hair id and the cloth id independently when each is missing, so an already-owned
    /// one does not block the other. No analytics event is logged.
    /// </summary>
    public void PurchaseCustomization(CustomizationData data){
        if (HasPurchasedHair(data.HairId) == false){
            m_purchasedHair.Add(data.HairId);
        }
        if (HasPurchasedCloth(data.SkinAndClothId) == false){
            m_purchasedClothes.Add(data.SkinAndClothId);
        }
    }
}
