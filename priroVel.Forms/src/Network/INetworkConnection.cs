namespace priroVel.Forms.Network
{
    /// <summary>
    /// Implemented by the platform and fetched through DependencyService.
    /// </summary>
    public interface INetworkConnection
    {
        bool CheckNetworkConnection();
    }
}
