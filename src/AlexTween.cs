// The project's own tween helper; only its axis numbers are used, as the kind that
// UI107_Celebration.SetSpriteRotate(int, byte, float) takes (1 x, 2 y, 3 z).
public static class AlexTween
{
    public static class eAxis
    {
        public const byte x = 1, y = 2, z = 3;
    }
}
