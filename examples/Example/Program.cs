using System;
using System.Threading;
using UWPHelper;

namespace Example
{
    /// <summary>
    /// Does the front end's part: loads the lists, prints what UWPInterface hands over, flips the
    /// show-checkbox option and, given an application title, applies its setting.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            UWPInterface uwp = UWPInterface.GetInstance();
            uwp.InitialDataHolder();
            Console.WriteLine(uwp.GetConstant());
            Console.WriteLine(uwp.GetCategoryList());
            Console.WriteLine(uwp.GetAPInstallApList());

            uwp.SetShowCheckbox(!uwp.GetShowCheckbox());
            Console.WriteLine("ShowCheckbox: " + uwp.GetShowCheckbox());

            if (args.Length > 0)
            {
                // The callback may never fire, so the wait has a limit.
                var done = new ManualResetEventSlim();
                uwp.Set(args[0], (title, result) =>
                {
                    Console.WriteLine(title + ": " + result);
                    done.Set();
                });
                if (!done.Wait(TimeSpan.FromMinutes(5)))
                {
                    Console.WriteLine("No result within 5 minutes.");
                }
                Console.WriteLine(uwp.GetResultMsg());
            }
        }
    }
}
