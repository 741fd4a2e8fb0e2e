/// <summary>Options of the print profile command: the id of the profile to make current.</summary>
internal sealed class PrintProfileOptions
{
    public System.Guid ProfileId { get; set; }

    /// <summary>Reads "id=guid" or a lone guid. False when no valid id is given.</summary>
    public bool Parse(string[] args)
    {
        foreach (string arg in args ?? new string[0])
        {
            int split = arg.IndexOf('=');
            string value = split < 0 ? arg : arg.Substring(split + 1);
            if (split >= 0 && arg.Substring(0, split).Trim().TrimStart('-').ToLowerInvariant() != "id")
            {
                return false;
            }
            if (!System.Guid.TryParse(value.Trim(), out System.Guid id))
            {
                return false;
            }
            ProfileId = id;
            return true;
        }
        return false;
    }

    public string GetUsage() => "id=<print profile guid>";
}
