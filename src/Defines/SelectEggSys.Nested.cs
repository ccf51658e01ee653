public partial class SelectEggSys
{
    // sEggListData.EggType, bare case labels: 0 free (a store egg, SetData's "trade"), 1 bought with
    // diamonds unless owned, 2 only when owned (UI114_SelectEgg.SelectEgg).
    public const byte FREE_TYPE = 0;
    public const byte MONEY_TYPE = 1;
    public const byte ESP_TYPE = 2;
}
