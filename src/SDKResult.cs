/// <summary>
/// Plain string property bags for payment SDK replies. GetAuthCodeResult carries a return code,
/// message, auth code and trade sequence. SDKResult carries the payment outcome, including amount
/// and currency, also as strings.
/// </summary>
public class GetAuthCodeResult
{
    public string ReturnCode { get; set; }
    public string ReturnMsg { get; set; }
    public string AuthCode { get; set; }
    public string TradeSeq { get; set; }
}

public class SDKResult
{
    public string ReturnCode { get; set; }
    public string ReturnMsg { get; set; }
    public string PayResult { get; set; }
    public string FacTradeSeq { get; set; }
    public string PaymentType { get; set; }
    public string Amount { get; set; }
    public string Currency { get; set; }
    public string MyCardTradeNo { get; set; }
    public string MyCardType { get; set; }
    public string PromoCode { get; set; }
    public string SerialId { get; set; }
}
