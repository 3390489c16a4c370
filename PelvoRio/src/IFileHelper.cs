namespace PelvoRio
{
    /// <summary>
    /// Tells whether the platform ships a file, such as a brand's pin image.
    /// </summary>
    public interface IFileHelper
    {
        bool IsFileExist(string fileName);
    }
}
