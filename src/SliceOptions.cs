/// <summary>Options of the slice command: the folder (or file) the job is written to.</summary>
internal sealed class SliceOptions
{
    /// <summary>Output folder or file; empty for the machine's default.</summary>
    public string Folder { get; set; } = string.Empty;

    /// <summary>Reads "folder=path" or a lone path. False for an unknown name.</summary>
    public bool TryParse(string[] args)
    {
        foreach (string arg in args ?? new string[0])
        {
            int split = arg.IndexOf('=');
            if (split < 0)
            {
                Folder = arg.Trim().Trim('"');
                continue;
            }
            string key = arg.Substring(0, split).Trim().TrimStart('-').ToLowerInvariant();
            if (key != "folder")
            {
                return false;
            }
            Folder = arg.Substring(split + 1).Trim().Trim('"');
        }
        return true;
    }

    /// <summary>The options as the command line takes them.</summary>
    public string Format() => "folder=\"" + Folder + "\"";
}
