public partial class SelectEggSys
{
    // sEggListData.EggType, bare case labels.
    public const byte FREE_TYPE = 1, MONEY_TYPE = 2, ESP_TYPE = 3;
}
