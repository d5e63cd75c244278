namespace Common.Tools
{
    /// <summary>
    /// <see cref="IRandom"/> over <see cref="System.Random"/>.
    /// </summary>
    public class Random : IRandom
    {
        private readonly System.Random _random = new System.Random();

        public int Next(int maxValue)
        {
            return _random.Next(maxValue);
        }
    }
}
