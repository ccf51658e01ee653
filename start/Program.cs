// The start example: stands in for the host that loads scene 0. Filled in by the start issue.
public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}
