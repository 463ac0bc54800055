// The start: does Unity's part (builds the main scene, runs the player loop, reads typed commands).
public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}
