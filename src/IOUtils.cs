using System.IO;

public static class IOUtils
{
    /// <summary>
    /// Writes the text file, creating its folder when missing.
    /// </summary>
    public static void WriteFile(string path, string content)
    {
        string folder = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(folder))
        {
            Directory.CreateDirectory(folder);
        }
        File.WriteAllText(path, content);
    }
}
