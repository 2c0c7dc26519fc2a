namespace PluginSample
{
    using System;

    internal static class Program
    {
        /// <summary>
        /// Scans and prints the drives; "backup N" then stamps drive N's backup time and rescans.
        /// </summary>
        internal static void Main(string[] args)
        {
            Chkitem.consolemode = true;
            var plugin = new BasePlugin();
            if (args.Length == 2 && args[0] == "backup")
            {
                int drive = int.Parse(args[1]);
                Console.WriteLine(plugin.SSDBacKup(drive, 1) == 0 ? "Backup of drive {0}: done" : "Backup of drive {0}: failed", drive);
                plugin.refresh_info();
            }
        }
    }
}
