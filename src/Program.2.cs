namespace ZombiePokerDefense
{
#if WINDOWS || XBOX
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (ZTDMain game = new ZTDMain())
            {
                game.Run();
            }
        }
    }
#endif
}
