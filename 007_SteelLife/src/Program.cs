namespace SteelLife
{
    static class Program
    {
        /// <summary>
        /// Runs the game until it exits.
        /// </summary>
        static void Main()
        {
            SteelLife.GetInstance().Run();
        }
    }
}
