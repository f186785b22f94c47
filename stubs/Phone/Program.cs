// The phone stand-in's program: starts the app and reads one command a line on standard input,
// until "quit" or the end of input.
using System;
using System.Linq;
using System.Text;

namespace TelmeNo.Phone
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Console.OutputEncoding = Encoding.UTF8;
            using (var phone = new Phone(Console.Out, args.Contains("--offline")))
            {
                phone.Start();
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                {
                    if (line.Trim().Length > 0)
                        phone.Do(line);
                }
            }
        }
    }
}
