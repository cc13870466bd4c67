namespace SolveTro.Services.BraroLioSMS
{
    /// <summary>
    /// One row of the POS printer reply (ResultPrinter).
    /// </summary>
    public class ObResult
    {
        public string Result { get; set; }
        public string Message { get; set; }
        public string StringBase64Report { get; set; }
    }
}
