/*
 * Holds the state of one fam event as read from a Packet. FamEventInfoData reads the header fields
 * in a fixed order, then hands the same packet to FamEvent_RewardInfo, which reads four rank
 * slots. Each slot pairs a male and a female FamEvent_ProductInfo, and each product is an item
 * type, an index and a DAY value. DataToWrite writes the slots back in the same field order the
 * packet constructor reads them, so the two must be changed together.
 */
using System;
using UnityEngine;

public enum FAM_EVENT_STATE
{
    WAITING = 0,
    IN_PROGRESS,
    CALCULATE,
    END,
}

public enum FAM_EVENT_TYPE
{
    CONTRIBUTION = 1,
}

public class FamEvent_ProductInfo
{
    public eItemType itemType { get; set; }
    public uint itemIndex { get; set; }
    public DAY itemDay { get; set; }

    public FamEvent_ProductInfo()
    {
        this.itemType = eItemType.None;
        this.itemIndex = 0;
        this.itemDay = DAY.NONE;
    }

    /// <summary>
    /// Wire-form constructor: the byte arguments are cast straight to the enums with no range
    /// check, so an unlisted byte value becomes an unnamed enum value.
    /// </summary>
    public FamEvent_ProductInfo(byte _type, uint _index, byte _date)
    {
        this.itemType = (eItemType)_type;
        this.itemIndex = _index;
        this.itemDay = (DAY)_date;
    }

    public FamEvent_ProductInfo(eItemType _type, int _index, DAY _date)
    {
        this.itemType = _type;
        this.itemIndex = (uint)_index;
        this.itemDay = _date;
    }
}

public class FamEvent_SlotInfo
{
    public FamEvent_ProductInfo maleInfo { get; private set; }
    public FamEvent_ProductInfo femaleInfo { get; private set; }

    public FamEvent_SlotInfo()
    {
        this.maleInfo = new FamEvent_ProductInfo();
        this.femaleInfo = new FamEvent_ProductInfo();
    }

    public FamEvent_SlotInfo(byte _type_m, uint _index_m, byte _date_m, byte _type_f, uint _index_f, byte _date_f)
    {
        this.maleInfo = new FamEvent_ProductInfo(_type_m, _index_m, _date_m);
        this.femaleInfo = new FamEvent_ProductInfo(_type_f, _index_f, _date_f);
    }

    public FamEvent_SlotInfo(eItemType _type_m, int _index_m, DAY _date_m, eItemType _type_f, int _index_f, DAY _date_f)
    {
        this.maleInfo = new FamEvent_ProductInfo(_type_m, _index_m, _date_m);
        this.femaleInfo = new FamEvent_ProductInfo(_type_f, _index_f, _date_f);
    }
}

public class FamEvent_RewardInfo
{
    public FamEvent_SlotInfo[] rankInfo { get; private set; }

    public FamEvent_RewardInfo()
    {
        // Always exactly four rank slots, and code that indexes rankInfo relies on this length.
        this.rankInfo = new FamEvent_SlotInfo[4];

        for (int i = 0; i < this.rankInfo.Length; ++i )
        {
            this.rankInfo[i] = new FamEvent_SlotInfo();
        }
    }

    public FamEvent_RewardInfo(Packet _pack)
    {
        this.rankInfo = new FamEvent_SlotInfo[4];

        for (int i = 0; i < this.rankInfo.Length; ++i )
        {
            // C# evaluates arguments left to right, so for each slot in rank order the six reads
            // take male type, index and day, then female type, index and day.
            this.rankInfo[i] = new FamEvent_SlotInfo(_pack.ReadAsUInt08(), _pack.ReadAsUInt32(), _pack.ReadAsUInt08(),
                _pack.ReadAsUInt08(), _pack.ReadAsUInt32(), _pack.ReadAsUInt08());
        }
    }

    public void DataToWrite(Packet _pack)
    {
        for (int i = 0; i < this.rankInfo.Length; ++i )
        {
            FamEvent_SlotInfo info = rankInfo[i];

            // Mirrors the read order of the Packet constructor field by field: byte, uint, byte
            // for the male product, then the same for the female one.
            _pack.Write((byte)info.maleInfo.itemType);
            _pack.Write(info.maleInfo.itemIndex);
            _pack.Write((byte)info.maleInfo.itemDay);
            _pack.Write((byte)info.femaleInfo.itemType);
            _pack.Write(info.femaleInfo.itemIndex);
            _pack.Write((byte)info.femaleInfo.itemDay);
        }
    }
}

public class FamEventInfoData
{
    public FAM_EVENT_TYPE eventType;
    public string eventTitle;
    public FAM_EVENT_STATE eventState;
    public DateTime eventStartDate;
    public DateTime eventEndDate;
    public FamEvent_RewardInfo rewardInfo;

    public FamEventInfoData(Packet _pack)
    {
        // Reads in a fixed order: type as a uint, title, state as one byte, start and end as
        // strings converted to DateTime, then the reward block from the rest of the packet.
        this.eventType = (FAM_EVENT_TYPE)_pack.ReadAsUInt32();
        this.eventTitle = _pack.ReadAsString(60);
        this.eventState = (FAM_EVENT_STATE)_pack.ReadAsUInt08();
        this.eventStartDate = TimeManager.ConvertDateTime(_pack.ReadAsString(60));
        this.eventEndDate = TimeManager.ConvertDateTime(_pack.ReadAsString(60));
        this.rewardInfo = new FamEvent_RewardInfo(_pack);

        // Example: an end time of 12:00 and a current time of 12:05 give a span of minus five
        // minutes, so Ticks is negative and a server-reported IN_PROGRESS becomes CALCULATE
        // locally. Any other state is kept as received.
        if (eventState == FAM_EVENT_STATE.IN_PROGRESS)
        {
            // 종료일이 지났으면 계산 중으로 체크한다.
            if ((eventEndDate - TimeManager.GetDateTime()).Ticks < 0)
                eventState = FAM_EVENT_STATE.CALCULATE;
        }
    }
}
