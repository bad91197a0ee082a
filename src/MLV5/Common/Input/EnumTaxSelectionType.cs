namespace TELRIVIA.MLV5.Common.Input
{
    public enum EnumTaxSelectionType
    {
        Variable,
        UserTax
    }
}
