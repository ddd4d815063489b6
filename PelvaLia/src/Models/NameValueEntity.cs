namespace PelvaLia.Models
{
    /// <summary>
    /// 名称-值（如刊登类型：-1 Unknown，1 Auction，8 FixedPrice，9 Variation，7 SecondChanceOffer）
    /// </summary>
    public class NameValueEntity
    {
        public string Name { get; set; }

        public int Value { get; set; }
    }
}
