namespace Common.Tools
{
    /// <summary>
    /// <see cref="IRandom"/> over <see cref="System.Random"/>; calls are serialized because
    /// System.Random is not thread safe.
    /// </summary>
    public class Random : IRandom
    {
        private readonly System.Random _random;
        private readonly object _lock = new object();

        public Random() : this(new System.Random())
        {
        }

        public Random(System.Random random)
        {
            _random = random;
        }

        public int Next(int maxValue)
        {
            lock (_lock)
            {
                return _random.Next(maxValue);
            }
        }
    }
}
