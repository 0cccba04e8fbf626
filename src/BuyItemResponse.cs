/*
 * Carries a buy request and its result: after success, the caller reads m_cards and re_buy_price
 * in onDone. The three lists start empty rather than null, so readers can iterate them without a
 * null check.
 */
using System.Collections.Generic;
public class BuyItemResponse : NetResponse
{
    public int item_id;
    public int re_buy_price;

    public int next_price;
    public int next_pt;
    public int next_repeat_cnt;

    public int max_order_number;
    public int max_sale_pt;

    public double starttime;
    public double endtime;

    public List<MBInfoCard> m_cards = new List<MBInfoCard>();
    public List<MBInfoCharacterData> m_chars = new List<MBInfoCharacterData>();
    public List<FMNationSkillServerData> m_skills = new List<FMNationSkillServerData>();

    // The store purchase sent for validation (InApp).
    public int ShopId;
    public int ItemId;
    public string ReceiptData;
    public int Currency;
    public readonly int CURRENCY_TYPE_NONE = 0;
}
