/*
 * Models inbox messages: a shared base holds the header fields and the undecoded JSON body in
 * RawData, and each subclass reports its own message type. RewardMessage decodes RawData into
 * RewardMessageData with Newtonsoft.Json on first access and caches it, and its properties read
 * from and write to that cached object.
 */
using System.Collections.Generic;

public abstract class InboxMessage
{
    public string Id;
    public long SendTime;
    public bool IsRead;
    public string Sender;
    public string Receiver;
    public string Title;
    public string Summary;
    public string RawData;
    public string ImagePath;
    public string ImageUrl;

    public abstract InboxMessageType MessageType { get; }
}
public class RewardMessage : InboxMessage
{
    private RewardMessageData _data;
    
    public override InboxMessageType MessageType
    {
        get { return InboxMessageType.RewardMessage; }
    }

    public RewardMessageData Data
    {
        // Once decoded the object is kept, so a later change to RawData is not seen, and writes
        // through RewardObtained stay in the cached object rather than in RawData.
        get { return _data ?? (_data = Newtonsoft.Json.JsonConvert.DeserializeObject<RewardMessageData>(RawData)); }
    }

    public bool RewardObtained
    {
        get { return Data.RewardObtained; }
        set { Data.RewardObtained = value; }
    }

    public int HardCurrency
    {
        // Free and paid amounts are reported as one total, e.g. 10 free plus 5 paid gives 15.
        get { return Data.HardCurrency + Data.HardCurrencyPaid; }
    }

    public int SoftCurrency
    {
        get { return Data.SoftCurrency + Data.SoftCurrencyPaid; }
    }

    public List<string> ChestIds
    {
        get { return Data.ChestIds; }
    }

    public Dictionary<string, int> Cards
    {
        get { return Data.Cards; }
    }

    public class RewardMessageData
    {
        public bool RewardObtained;
        public int HardCurrency;
        public int HardCurrencyPaid;
        public int SoftCurrency;
        public int SoftCurrencyPaid;
        public List<string> ChestIds;
        public Dictionary<string, int> Cards;
    }
}

public class InfoMessage : InboxMessage
{
    public override InboxMessageType MessageType
    {
        get { return InboxMessageType.InfoMessage; }
    }
}
