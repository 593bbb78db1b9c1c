/*
 * Creates its single instance eagerly in a static readonly field; the private constructor prevents
 * any other instance.
 */
namespace SteelEngine.Core
{
    public sealed class Singleton
    {
        private static readonly Singleton instance = new Singleton();
        
        public static Singleton Instance
        {
            get
            {
                return instance;
            }
        }

        Singleton()
        {
        }
    }
}
