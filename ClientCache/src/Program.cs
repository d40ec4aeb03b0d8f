/*
 * Relaunches another program: it ends the process whose id it is given, waits, optionally empties
 * the WebCache folder beside its own executable, then starts the third argument.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Threading;

namespace ClientCache
{
    class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            string currentPath = AppDomain.CurrentDomain.BaseDirectory + "\\";
            if (args.Length == 0)
                return;
            // Arguments are positional: a bool for clearing, a process id, then what to start; an
            // id of zero or less skips the kill.
            bool clearHistory = bool.Parse(args[0]);
            int parentId = int.Parse(args[1]);
            Thread.Sleep(100);
            if (parentId>0)
            {
                try
                {
                    Process.GetProcessById(parentId).Kill();
                }
                catch
                {
                }
            }
            Thread.Sleep(600);
            if (clearHistory && Directory.Exists(currentPath + "WebCache"))
                ClearHistory(currentPath + "WebCache", 0, false);
            Process.Start(args[2]);
        }       
        
        
        /// <summary>
        /// Depth counts levels below the starting folder. Files are deleted at every level, keeping
        /// debug.log unless IncludeLog is true. Only folders at depth 2 or more are removed, so for
        /// WebCache/a/b, b goes while WebCache and a stay.
        /// </summary>
        public static void ClearHistory(string Path, int Depth, bool IncludeLog)
        {
            var pathInfo=new System.IO.DirectoryInfo(Path);
            foreach (System.IO.FileInfo file in pathInfo.GetFiles())
            {
                if(IncludeLog || file.Name.ToLower() != "debug.log")
                    try
                    {
                        file.Delete();
                    }
                    catch
                    {
                    }
            }
            foreach (System.IO.DirectoryInfo subPathInfo in pathInfo.GetDirectories())
            {
                ClearHistory(subPathInfo.FullName, Depth + 1, IncludeLog);
            }
            if(Depth>1)
                try
                {
                    pathInfo.Delete();
                }
                catch
                {
                }
        }
    }
}
