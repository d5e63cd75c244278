namespace Common.Tools
{
    /// <summary>
    /// What the licence check found out about a key.
    /// </summary>
    public class KeyValidationResult
    {
        public KeyValidationResult(bool isKeyValid, bool isMail, string key, bool isKeyBlackListed,
            bool isKeyActivatedOnOtherPc, bool isKeyExpired, bool isKeyActivatedOnThisPc = false, bool canReactivate = false)
        {
            IsKeyValid = isKeyValid;
            IsMail = isMail;
            Key = key;
            IsKeyBlackListed = isKeyBlackListed;
            IsKeyActivatedOnOtherPc = isKeyActivatedOnOtherPc;
            IsKeyExpired = isKeyExpired;
            IsKeyActivatedOnThisPc = isKeyActivatedOnThisPc;
            CanReactivate = canReactivate;
        }

        public bool IsKeyValid { get; }

        /// <summary>
        /// The text typed is an e-mail address, not a key.
        /// </summary>
        public bool IsMail { get; }

        public string Key { get; }

        public bool IsKeyBlackListed { get; }

        public bool IsKeyActivatedOnOtherPc { get; }

        public bool IsKeyExpired { get; }

        public bool IsKeyActivatedOnThisPc { get; }

        /// <summary>
        /// The key may be moved to this computer.
        /// </summary>
        public bool CanReactivate { get; }
    }
}
