// The phone shell: launches TVShow on the stand-in phone, prints the screen, then runs one command a line
// from standard input, letting the app run until idle and printing the screen after each.
using System;
using System.Windows;
using Microsoft.Phone.Shell;

namespace PhoneShell
{
    public static class Program
    {
        private static readonly TimeSpan IdleLimit = TimeSpan.FromSeconds(30);

        public static int Main(string[] args)
        {
            try
            {
                PhoneHost.Launch(typeof(TVShow.App).Assembly);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("the app did not start: " + ex);
                return 1;
            }
            PhoneHost.RunUntilIdle(IdleLimit);
            Console.Write(PhoneHost.Screen());

            string line;
            while (!PhoneHost.Closed && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                Console.WriteLine("> " + line);
                string error = PhoneHost.Execute(line);
                if (error != null)
                    Console.WriteLine(error);
                if (!PhoneHost.Closed)
                    PhoneHost.RunUntilIdle(IdleLimit);
                Console.Write(PhoneHost.Screen());
            }
            if (!PhoneHost.Closed)
            {
                PhoneHost.Close();
                PhoneHost.RunUntilIdle(TimeSpan.FromSeconds(5));
            }
            return 0;
        }
    }
}
