/*
 * Seven on/off switches, held by PrintOperationSettings.ErrorSettings; each is false until it is
 * set.
 */
namespace TELRIVIA.MLV5.Common.Input.Data
{
    public class ErrorSettings : MLDataBase
    {
        public bool IsAddChar { get; set; }
        public bool IsCheckDigit { get; set; }
        public bool IsGraphicConvert { get; set; }
        public bool IsNumericalExpression { get; set; }
        public bool IsPriceCheck { get; set; }
        public bool IsTaxEdit { get; set; }
        public bool IsYenCommaEdit { get; set; }
    }
}
