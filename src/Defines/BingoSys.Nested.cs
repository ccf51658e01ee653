public partial class BingoSys
{
    public const int BINGO_UNIT_NUM = 16;                                       // cells 1..16 of the ring (UI120_Bingo)
}
