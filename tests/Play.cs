static class Play
{
    // Runs the input lines in order, as the example reads them, and gives the last status line.
    public static string Run(params string[] lines)
    {
        string status = null;
        foreach (string line in lines)
        {
            status = Program.Run(line);
        }
        return status;
    }
}
