namespace Common.Features
{
    /// <summary>
    /// A feature that is on or off depending on business conditions.
    /// </summary>
    public interface IBusinessFeature
    {
        bool IsApplicable();
    }
}
